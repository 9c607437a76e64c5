/*
 * Keeps the main menu Facebook button showing either its login image or its invite image, and
 * makes a click perform the matching action. The choice depends on whether the social controller
 * accepts the active user's platform ID. It is re-evaluated each time the object is enabled and
 * after any successful login, account override or account conversion event.
 */
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ButtonHelpers.MainMenu
{
    public class Button_MainMenu_Facebook : MonoBehaviour
    {
        #region Members

        public Button FacebookButton;
        public Image LoginImage;
        public Image InviteImage;

        private readonly PanLog _log = new PanLog("Button_MainMenu_Facebook");

        #endregion

        #region Monobehavior Functions

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        void Start ()
        {
            // All four completion events share one handler, which acts only on success.
            PanFB.LoggedInCompleted += OnFacebookOperationCompleted;
            FacebookController.OverrideAccountToFacebookCompleted += OnFacebookOperationCompleted;
            FacebookController.OverrideFacebookToAccountCompleted += OnFacebookOperationCompleted;
            FacebookController.ConvertAccountToFacebookCompleted += OnFacebookOperationCompleted;
        }

        void OnEnable()
        {
            ArrangeAppropriateFacebookButton();
        }

        #endregion

        #region Event Handlers

        private void OnFacebookOperationCompleted(bool isSuccessful)
        {
            // A failed operation leaves the button as it was.
            if (!isSuccessful)
                return;
             
            ArrangeAppropriateFacebookButton();
        }

        #endregion

        #region Helper Functions

        //Login matches app login
        //go to invite screen

        //if not logged just to Login Screen


        public void ArrangeAppropriateFacebookButton()
        {
            // Swapping targetGraphic makes the button's colour transitions apply to whichever
            // image is visible.
            if (_gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID)) 
            {
                LoginImage.gameObject.SetActive(false);
                FacebookButton.targetGraphic = InviteImage;
                InviteImage.gameObject.SetActive(true);
            }
            else
            {
                InviteImage.gameObject.SetActive(false);
                FacebookButton.targetGraphic = LoginImage;
                LoginImage.gameObject.SetActive(true);
            }
        }

        #endregion

        #region UI Events

        public void OnButtonClicked()
        {
            // The click sound is played here through AudioController.Instance before either action
            // runs.
            AudioController.Instance.GeneralButtonAudioSource.Play();

            // This is the same check as in ArrangeAppropriateFacebookButton, so the action matches
            // the image shown: invite for a recognised user, otherwise an interactive login.
            if (_gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID))
            {  
                _gameController.FacebookController.InviteFriends();
            }
            else
            {
                _gameController.FacebookController.LoginFacebookWithUserInteraction();
            }
        }

        #endregion
    }
}
