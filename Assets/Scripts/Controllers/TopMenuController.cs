/*
 * Drives the top settings menu. When enabled, it shows an input blocker, shows the lobby and pay
 * table buttons only while a slot game is running, moves the background to match and plays a
 * settings sound. Most button handlers play the shared button sound, close the menu through
 * CloseMenu, then act. The lobby button tears down the current slot, unloads its bundle and loads
 * the "Remover" scene, whose load event reloads the lobby. The toggles push sound, music and
 * notification choices into their controllers, while rate-us and contact open popups through
 * Nav.Popup.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
 
namespace Assets.Scripts.Controllers
{
    public class TopMenuController : MonoBehaviour
    {
        public RectTransform Background;
        public RectTransform LobbyButton;
        public RectTransform PayTableButton;
        public RectTransform RateUsButton;
        public RectTransform ContactUsButton;
        public RectTransform InputBlocker;

        public Toggle SoundToggle;
        public Toggle MusicToggle;
        public Toggle NotificationToggle;

        public RectTransform SoundToggleRectTransform;
        public RectTransform MusicToggleRectTransform;
        public RectTransform NotificationToggleRectTransform;

        public AudioClip SettingsAudioClip;

        private readonly PanLog _log = new PanLog("TopMenuController", DebugLevels.Log);

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        void Start()
        {
            // Seeds the notification toggle from the stored subscription state, reaching it
            // through GameController's reference to this menu.
            GameController.Instance.TopMenuController.NotificationToggle.isOn = OneSignalController.GetSubscription();
        }
 
        private void OnEnable()
        {
            InputBlocker.gameObject.SetActive(true);
            // The lobby and pay table buttons only make sense inside a slot, so both follow
            // IsInGame.
            LobbyButton.gameObject.SetActive(GameController.Instance.IsInGame);
            PayTableButton.gameObject.SetActive(GameController.Instance.IsInGame);

            if (_gameController.IsInGame)
            {
                // The in-game background sits 90 units lower on y than the lobby one.
                Background.anchoredPosition = new Vector2(-152f, -230f);
            }
            else
            {
                Background.anchoredPosition = new Vector2(-152f, -140f);
            }
 
            // Sound
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, SettingsAudioClip, false, volume: 1);
        }  

        /// <summary>
        /// The order matters: close the menu, show loading, hide and destroy the slot, unload its
        /// bundle and unused assets, then load the "Remover" scene.
        /// </summary>
        public void LobbyButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            CloseMenu();

            _log.Warning("Lobby button clicked.", "");
            LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenLobby);
            _gameController.CurrentSlotGame.gameObject.SetActive(false);

            DateTime timestamp;

            // Each timestamp pair logs how many milliseconds the Find and the Destroy calls took.
            timestamp = DateTime.Now;
            GameObject slot = GameObject.Find("Slot");
            _log.Write("Find duration: " + DateTime.Now.Subtract(timestamp).TotalMilliseconds, "");

            timestamp = DateTime.Now;
            Destroy(slot);
            _log.Write("Destroy duration: " + DateTime.Now.Subtract(timestamp).TotalMilliseconds, "");

            // The bundle is addressed by the slot machine's name in lower case.
            SlotLoader.Instance.UnloadSlotAB(_gameController.CurrentSceneSlotGame.Slot.SlotMachine.Name.ToLower());
            
            Resources.UnloadUnusedAssets(); 
             
            // Subscribes before starting the load so that SceneLoaded sees the "Remover" scene
            // arrive.
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.LoadSceneAsync("Remover");
        } 

        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Unsubscribes first so that later scene loads do not reload the lobby again.
            SceneManager.sceneLoaded -= SceneLoaded;
            // Logs true when no LobbyController is present.
            _log.Write("LobbyController: " + (_gameController.LobbyController == null), "");

            if (_gameController.LobbyController != null)
            {
                _gameController.LobbyController.LoadLobby();
            }

            // Loading is hidden even when no lobby controller was found.
            LoadingController.Instance.HideLoading(true); 
        }
         
        public void PayTableButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            CloseMenu();
            _gameController.PayTableController.ShowPayTable();
        }

        public void SoundToggleButtonClick()
        {
            // Maps the toggle's state straight onto the audio controller's sound status.
            AudioController.Instance.SoundStatus = (SoundToggle.isOn ? SoundStatus.On : SoundStatus.Off);
            AudioController.Instance.GeneralButtonAudioSource.Play();
        }

        public void MusicToggleButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();

            AudioController.Instance.MusicStatus = (MusicToggle.isOn ? MusicStatus.On : MusicStatus.Off);
        }
        public void NotificationToggleButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            OneSignalController.SetSubscription(NotificationToggle.isOn);

            // Slides the toggle visual to x 120 when on and to x 40 when off, keeping its y.
            NotificationToggleRectTransform.localPosition = new Vector3((NotificationToggle.isOn) ? 120f : 40f, NotificationToggleRectTransform.localPosition.y);
        }

        /*******Rate Us********/

        public void RateUsButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            CloseMenu();

            NavParams navParams = new NavParams(ContentType.RateUs, NavigationType.Active);
            // Slot win display resumes whenever a slot is running, whatever the result. The popup
            // is closed only for a true result.
            navParams.CloseCallback = (result) =>
                {
                    if (_gameController.IsInGame)
                    {
                        _gameController.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
                    }

                    if(!result)
                        return;

                    Nav.Popup.Close();
                };

            Nav.Popup.Register(navParams);
        }
        /*******Rate Us********/

        /*******Contact Us********/
        public void ContactButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            CloseMenu();
            // A null or empty stored email leads to the email form, and any other value goes
            // straight to the support portal.
            if (string.IsNullOrEmpty(_gameController.ActiveUser.UserEmail))
            {
                Nav.Popup.Register(ContentType.SendEmailForm);
            }
            else
            {
                OpenExternalSupportPortal();
            }
        }

        public void OpenExternalSupportPortal()
        {
            _gameController.HtmlScreen.gameObject.SetActive(true);

            // The open callback shows the popup's close button, and the close callback closes the
            // HTML screen and hides that button again.
            var navParam = new NavParams(NavigationType.Active)
            {
                ContentType = ContentType.HTMLScreen,
                OpenCallback = () =>
                {
                    Nav.Popup.GetDefinition<HTMLScreenPopup>().PopupCloseButton.gameObject.SetActive(true);
                },
                CloseCallback = (status) =>
                {
                    GameController.Instance.HtmlScreen.CloseButtonClicked();
                    Nav.Popup.GetDefinition<HTMLScreenPopup>().PopupCloseButton.gameObject.SetActive(false);
                },
            };

            // The popup is registered before the screen is shown and its support web view is
            // created.
            Nav.Popup.Register(navParam);
            GameController.Instance.HtmlScreen.HTMLScreenShow();
            GameController.Instance.HtmlScreen.CreateWebView(HTMLScreen.HTMLScreenType.Support, false);
        }
        /*******Contact Us********/
        public void OnInputBlockerClicked()
        {
            // A tap outside the menu closes it with backToSlot set, so the slot resumes its win
            // display.
            CloseMenu(true);
        }

        /// <summary>
        /// Turning off this object means OnEnable runs again, re-showing the blocker, the next time
        /// the menu opens.
        /// </summary>
        public void CloseMenu(bool backToSlot = false)
        {
            InputBlocker.gameObject.SetActive(false);
            gameObject.SetActive(false);

            if (_gameController.IsInGame && backToSlot)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
            }
        }

        public void BeSocialButtonClick()
        {
            // Passes null to the Facebook login call.
            _gameController.FacebookController.LoginFacebookWithUserInteraction(null);
        }
    }
}
