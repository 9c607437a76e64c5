/*
 * Asks the user how to join the current account with Facebook, in one direction or the other, for
 * the platform user ID given on open. Opening shows the in-game loading and sets the header. Each
 * choice calls the Facebook controller with that ID, marks success, shows the loading again and
 * closes. Any close, by either choice or otherwise, reloads the lobby list when it has already
 * been loaded.
 */
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups.FacebookOverride
{
    public class FacebookOverridePopup : PopupView
    {
        #region Fields

        public Text HeaderText;

        public bool IsOverrided;

        private string _platformUserID;

        private readonly PanLog _log = new PanLog(typeof(FacebookOverridePopup).Name, DebugLevels.Log);

        #endregion

        // ReSharper disable once EmptyConstructor
        public FacebookOverridePopup() { }

        /// <summary>
        /// An empty or null PlatformUserID is logged as an error, but the popup still opens, and
        /// the buttons pass that value on as given.
        /// </summary>
        protected override void Open(NavParams args)
        {
            IsSuccess = false;
            var parameters = (FacebookOverrideParams)args;
            _platformUserID = parameters.PlatformUserID;
            if (string.IsNullOrEmpty(_platformUserID))
            {
                // Logged at error level; the open carries on unchanged.
                _log.Error("PlatformUserID is NULL!");
            }

            _log.Warning("ShowInGameLoading", "Open");
            LoadingController.Instance.ShowInGameLoading();

            base.Open(args);

            HeaderText.text = "CONVERT ACCOUNT";
        }

        protected override void Close()
        {
            // The lobby list, once loaded, is rebuilt on every close, whichever button closed the popup,
            // because the account behind the lobby may have changed.
            if (GameController.Instance.LobbyScroll.IsLoaded)
            {
                GameController.Instance.LobbyScroll.PreRefresh();
                GameController.Instance.LobbyScroll.RefreshList();
            }

            base.Close();
        }

        public void OnOverrideAccountToFacebookButtonClicked()
        {
            // The override is started before the popup closes. IsSuccess is set before ClosePopup
            // so that the close sees a successful result.
            GameController.Instance.FacebookController.OverrideAccountToFacebook(_platformUserID);
            IsSuccess = true;

            _log.Warning("ShowInGameLoading", "OnOverrideAccountToFacebookButtonClicked");
            LoadingController.Instance.ShowInGameLoading();

            ClosePopup();
        }

        public void OnOverrideFacebookToAccountButtonClicked()
        {
            // Same order as the other choice, only with the opposite direction of the override.
            GameController.Instance.FacebookController.OverrideFacebookToAccount(_platformUserID);
            IsSuccess = true;

            _log.Warning("ShowInGameLoading", "OnOverrideFacebookToAccountButtonClicked");
            LoadingController.Instance.ShowInGameLoading();

            ClosePopup();
        }
    }
}
