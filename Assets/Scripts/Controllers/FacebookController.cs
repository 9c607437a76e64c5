using System;
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using Assets.Scripts.View.Popups.ProfileDialogScripts;
using BestHTTP;
using Facebook.Unity;
using SlotExtraLibrary.Helpers.ErrorCodes;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Ties the Facebook log-in to the game account: links a guest account to the Facebook user,
    /// or lets the player pick an account when the Facebook user already owns one. Also fetches
    /// profile pictures and reports shares to the server.
    /// </summary>
    public class FacebookController
    {
        #region DELEGATES

        public static event Action<bool> ConvertAccountToFacebookCompleted;
        public static event Action<bool> OverrideAccountToFacebookCompleted;
        public static event Action<bool> OverrideFacebookToAccountCompleted;

        public event Action<Texture2D> CurrentUserImageFetched;
        public event Action<Texture2D, string> SingleUserImageFetched;
        public event Action<Texture2D, string> MultipleUserImageFetched;

        #endregion

        #region FIELDS

        private Action<bool> _loginCallback;
        /// <summary>
        /// The Facebook user whose picture was fetched last, so each lobby opening does not fetch
        /// it again.
        /// </summary>
        private string _imageUserId;
        private readonly PanLog _log = new PanLog(typeof(FacebookController).Name, DebugLevels.Log);

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        #endregion

        #region INITIALIZATION

        public FacebookController()
        {
            SocialController.Initialize().FacebookShareCompleted += SocialControllerOnFacebookShareCompleted;
            LobbyController.LobbyOpened += LobbyControllerOnLobbyOpened;
            PanFB.UserLoggedOut += () => { _imageUserId = null; };
        }

        #endregion

        #region LOGIN OPERATIONS

        /// <summary>
        /// The callback runs once the account is linked (or already was), or with false when the
        /// log-in or the link fails. When the Facebook user owns another account the override
        /// popup opens first, and the callback waits for the player's choice there.
        /// </summary>
        public void LoginFacebookWithUserInteraction(Action<bool> callback = null)
        {
            _loginCallback = callback;
            PanFB.LoggedInCompleted -= PanFbOnLoggedInCompleted;
            PanFB.LoggedInCompleted += PanFbOnLoggedInCompleted;
            _gameController.SocialController.LoginWithFacebook();
        }

        private void PanFbOnLoggedInCompleted(bool isSuccessful)
        {
            PanFB.LoggedInCompleted -= PanFbOnLoggedInCompleted;
            if (!isSuccessful)
            {
                FireLoginCallback(false);
                return;
            }

            var socialController = _gameController.SocialController;
            socialController.IsFacebookUser = true;
            if (socialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID))
            {
                RequestCurrentUserProfileImage();
                FireLoginCallback(true);
                return;
            }
            ConvertAccountToFacebook(socialController.FacebookUserID);
        }

        private void ConvertAccountToFacebook(string platformUserId)
        {
            SendFacebookRequest(ConnectionController.ConvertAccountToFacebookUrl, platformUserId, (isSuccess, userDto) =>
            {
                // The Facebook user already owns another account: the player picks which one stays.
                if (!isSuccess && userDto != null && userDto.ServerReturnCode == ErrorCodes.AlreadyConnectedWithFacebook)
                {
                    Nav.Popup.Register(new FacebookOverrideParams { PlatformUserID = platformUserId });
                    return;
                }

                if (isSuccess)
                    ApplyLinkedUser(userDto);
                if (ConvertAccountToFacebookCompleted != null) ConvertAccountToFacebookCompleted(isSuccess);
                FireLoginCallback(isSuccess);
            });
        }

        /// <summary>
        /// Plays on with the account the Facebook user owns; this device's guest account is left.
        /// </summary>
        public void OverrideAccountToFacebook(string platformUserId)
        {
            SendFacebookRequest(ConnectionController.OverrideAccountToFacebookUrl, platformUserId, (isSuccess, userDto) =>
            {
                if (isSuccess)
                {
                    _gameController.ActiveUser.SetUserData(userDto);
                    PlayerPrefs.SetString("UserID", userDto.id);
                    PlayerPrefs.SetInt(GameController.LastRankKey, (int)_gameController.ActiveUser.Rank);
                    _gameController.SetGold(userDto.budget);
                    RequestCurrentUserProfileImage();
                    // As after a link: the log-in is told again, now as the linked account.
                    _gameController.SocialController.PanFB.FireLoggedInCompleted(true);
                }
                LoadingController.Instance.HideInGameLoading();
                if (OverrideAccountToFacebookCompleted != null) OverrideAccountToFacebookCompleted(isSuccess);
                FireLoginCallback(isSuccess);
            });
        }

        /// <summary>
        /// Keeps this account and moves the Facebook link over to it from the other account.
        /// </summary>
        public void OverrideFacebookToAccount(string platformUserId)
        {
            SendFacebookRequest(ConnectionController.OverrideFacebookToAccountUrl, platformUserId, (isSuccess, userDto) =>
            {
                if (isSuccess)
                    ApplyLinkedUser(userDto);
                LoadingController.Instance.HideInGameLoading();
                if (OverrideFacebookToAccountCompleted != null) OverrideFacebookToAccountCompleted(isSuccess);
                FireLoginCallback(isSuccess);
            });
        }

        public void InviteFriends()
        {
            _gameController.SocialController.InviteFriends(result =>
            {
                _log.Write("InviteFriends result: " + (result == null ? "none" : result.RawResult));
            });
        }

        #endregion

        #region PROFILE IMAGES

        /// <summary>
        /// A failed request raises nothing, so listeners only ever receive real pictures.
        /// </summary>
        public void RequestProfileImageForUserId(string platformUserId, int width, int height, bool multiple = false)
        {
            RequestPicture(platformUserId, width, height, texture =>
            {
                if (multiple)
                {
                    if (MultipleUserImageFetched != null) MultipleUserImageFetched(texture, platformUserId);
                }
                else if (SingleUserImageFetched != null)
                {
                    SingleUserImageFetched(texture, platformUserId);
                }
            });
        }

        private void RequestCurrentUserProfileImage()
        {
            var facebookUserId = _gameController.SocialController.FacebookUserID;
            RequestPicture("me", 200, 200, texture =>
            {
                _imageUserId = facebookUserId;
                _gameController.WofController.FbProfileImageTexture = texture;
                Nav.Popup.GetDefinition<ProfilePopup>().ProfileView.FbProfileTexture = texture;
                if (CurrentUserImageFetched != null) CurrentUserImageFetched(texture);
            });
        }

        private void RequestPicture(string graphUserId, int width, int height, Action<Texture2D> onFetched)
        {
            var query = string.Format("/{0}/picture?type=square&width={1}&height={2}", graphUserId, width, height);
            FB.API(query, HttpMethod.GET, result =>
            {
                if (result == null || !string.IsNullOrEmpty(result.Error) || result.Texture == null)
                {
                    _log.Error("Picture request failed: " + query, "RequestPicture");
                    return;
                }
                onFetched(result.Texture);
            });
        }

        private void LobbyControllerOnLobbyOpened()
        {
            var socialController = _gameController.SocialController;
            if (socialController.FacebookUserID == _imageUserId || !socialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID))
                return;
            RequestCurrentUserProfileImage();
        }

        #endregion

        #region HELPER METHODS

        /// <summary>
        /// Posts the Facebook user, token, name and email. Success is a 200 carrying the account's
        /// UserDTO; a refusal carries just its ServerReturnCode, and a reply without a JSON body
        /// gives a null UserDTO.
        /// </summary>
        private void SendFacebookRequest(string url, string platformUserId, Action<bool, UserDTO> onResponse)
        {
            var socialController = _gameController.SocialController;
            var request = new PanHTTPRequest(new Uri(url), HTTPMethods.Post, (originalRequest, response) =>
            {
                _log.Write(url + " StatusCode: " + (response == null ? 0 : response.StatusCode));
                var body = response == null ? null : response.DataAsText;
                var userDto = body != null && body.TrimStart().StartsWith("{")
                    ? _gameController.UserController.DeserializeUserDTO(body)
                    : null;
                onResponse(userDto != null && response.StatusCode == 200 && userDto.ServerReturnCode == ErrorCodes.Done, userDto);
            });
            request.AddField("platformUserId", platformUserId ?? string.Empty);
            request.AddField("accessToken", socialController.AccessToken == null ? string.Empty : socialController.AccessToken.TokenString);
            request.AddField("userName", socialController.Profile == null ? string.Empty : socialController.Profile.Name ?? string.Empty);
            request.AddField("userEmail", socialController.Profile == null ? string.Empty : socialController.Profile.Email ?? string.Empty);
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Takes over the link and the coins the server granted for it; the rest of the player's
        /// state is unchanged by a link. The log-in is told again, now that it is linked.
        /// </summary>
        private void ApplyLinkedUser(UserDTO userDto)
        {
            _gameController.ActiveUser.PlatformUserID = userDto.platformUserID;
            _gameController.ActiveUser.UserName = userDto.userName;
            _gameController.ActiveUser.ConvertedToFacebook = userDto.convertedToFacebook;
            _gameController.SetGold(userDto.budget);
            RequestCurrentUserProfileImage();
            _gameController.SocialController.PanFB.FireLoggedInCompleted(true);
        }

        private void FireLoginCallback(bool isSuccessful)
        {
            var callback = _loginCallback;
            _loginCallback = null;
            if (callback != null) callback(isSuccessful);
        }

        private void SocialControllerOnFacebookShareCompleted(bool isSuccessful, string requestId, FacebookShareTypes facebookShareType)
        {
            if (!isSuccessful)
                return;

            var request = new PanHTTPRequest(new Uri(ConnectionController.FBActionSharedUrl), HTTPMethods.Post, (originalRequest, response) =>
            {
                _log.Write("FBActionShared StatusCode: " + (response == null ? 0 : response.StatusCode));
            });
            request.AddField("postId", requestId);
            request.AddField("shareType", facebookShareType.ToString());
            request.SendRequest(PanRequestTypes.Critical);
        }

        #endregion
    }
}
