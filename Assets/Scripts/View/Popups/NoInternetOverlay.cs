/*
 * Full-screen no-connection warning with a retry button. Show fills fixed texts, stores an
 * optional close callback and activates the overlay, hiding the bad-connection overlay first. Hide
 * deactivates the overlay and runs the stored callback. The retry path depends on whether the
 * lobby has loaded, and WaitForConnectionLostCoroutine is true only during the two-second retry
 * wait.
 */
using System.Collections;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class NoInternetOverlay : MonoBehaviour
    {
        public Text HeaderText;
        public Text ContentText;
        public Text ButtonText;
        public bool WaitForConnectionLostCoroutine;

        public System.Action CloseCallback { get; set; }

        /// <summary>
        /// Ignored when the overlay registered on GameController is already active, so a second
        /// call cannot replace the stored callback.
        /// </summary>
        public void Show(System.Action closeCallback = null)
        {
            if (GameController.Instance.NoInternetOverlay.gameObject.activeInHierarchy)
            {
                return;
            }

            if (GameController.Instance.BadConnectionOverlay.gameObject.activeInHierarchy)
            {
                GameController.Instance.BadConnectionOverlay.Hide();
            }

            HeaderText.text = "Warning";
            ContentText.text = "There is no internet connection.\nPlease check your device settings.";
            ButtonText.text = "Try Again";
            CloseCallback = closeCallback;
            gameObject.SetActive(true);
        }

        public void TryAgainButtonClick()
        {
            // Before the lobby has loaded, the overlay is hidden for 2 s to retry; afterwards it
            // closes only once the device is online (local-area network or mobile data).
            if (!GameController.Instance.LobbyController.IsLobbyLoaded)
            {
                CoroutineController.Instance.StartChildCoroutine(ConnectionLostOverlayCoroutine());
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GameController.Instance.NoInternetOverlay.Hide();
            }
        }

        /// <summary>
        /// Hides this overlay, which runs its callback, raises the wait flag for two seconds, then
        /// hides the bad-connection overlay.
        /// </summary>
        private IEnumerator ConnectionLostOverlayCoroutine()
        {
            GameController.Instance.NoInternetOverlay.Hide();
            WaitForConnectionLostCoroutine = true;
            yield return new WaitForSeconds(2);
            WaitForConnectionLostCoroutine = false;
            StopCoroutine(ConnectionLostOverlayCoroutine());

            GameController.Instance.BadConnectionOverlay.Hide();
        }

        /// <summary>
        /// Does nothing unless the GameController's overlay is active, so the callback runs only
        /// when the overlay is actually hidden, not on repeated calls.
        /// </summary>
        public void Hide()
        {
            if (!GameController.Instance.NoInternetOverlay.gameObject.activeInHierarchy)
            {
                return;
            }

            gameObject.SetActive(false);
            if (CloseCallback != null)
            {
                CloseCallback.Invoke();
            }
        }
    }
}
