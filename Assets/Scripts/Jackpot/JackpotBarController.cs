/*
 * Shows, hides and toggles a sliding jackpot bar whose three views are greyed out while the slot's
 * total bet is below the jackpot minimum. ShowJackpotPanel does nothing unless the current slot's
 * jackpot is active. While the bar is shown it listens for total-bet changes, and HideJackpotPanel
 * stops that listening. A hide made through the toggle sets _userWantsHidden, so later
 * ShowJackpotPanel calls bring back only the toggle button.
 */
using Assets.Scripts.Controllers;
using BE;
using UnityEngine;

namespace Assets.Scripts.Jackpot {

    public class JackpotBarController : MonoBehaviour {
        public RectTransform Container;
        public JackpotView MinorJackpot;
        public JackpotView MajorJackpot;
        public JackpotView GrandJackpot;
        public RectTransform JackpotPanelToggleButton;

        private bool _isJackpotPanelVisible;
        /// <summary>
        /// Set only by JackpotPanelToggle; while true, ShowJackpotPanel keeps the container hidden
        /// but still reactivates the toggle button.
        /// </summary>
        private bool _userWantsHidden;

        public void ShowJackpotPanel() {
            if (!GameController.Instance.JackpotController.CheckIsJackpotActive()) {
                return;
            }

            JackpotPanelToggleButton.gameObject.SetActive(true);
            gameObject.SetActive(true);

            if (_userWantsHidden) {
                return;
            }

            // A hide still sliding out would deactivate the container when it ends.
            LeanTween.cancel(Container.gameObject);
            Container.gameObject.SetActive(true);
            _isJackpotPanelVisible = true;
            LeanTween.moveY(Container, -55f, 0.5f).setEase(LeanTweenType.easeOutBack);
            UpdateEligibilityToJackpot();
            
            SceneSlotGame.TotalBetIsChangedEvent += SceneSlotGameOnTotalBetIsChangedEvent;
        }

        public void HideJackpotPanel(bool hideToggle = true, float animDuration = 0.3f) {
            // The container is deactivated only when the slide to y 10 finishes, but
            // _isJackpotPanelVisible turns false at once, so a toggle during the slide treats the
            // bar as hidden.
            LeanTween.moveY(Container, 10f, animDuration).setEase(LeanTweenType.easeInBack).setOnComplete(() => { 
                Container.gameObject.SetActive(false);
            });
            _isJackpotPanelVisible = false;

            if (hideToggle) {
                JackpotPanelToggleButton.gameObject.SetActive(false);
            }
            
            SceneSlotGame.TotalBetIsChangedEvent -= SceneSlotGameOnTotalBetIsChangedEvent;
        }

        public void JackpotPanelToggle() {
            if (_isJackpotPanelVisible) {
                HideJackpotPanel(false);
                _userWantsHidden = true;
            } else {
                // Cleared before the call because ShowJackpotPanel returns early while it is set.
                _userWantsHidden = false;
                ShowJackpotPanel();
            }
        }

        private void SceneSlotGameOnTotalBetIsChangedEvent(long totalBet) {
            UpdateEligibilityToJackpot();
        }
        
        public void UpdateEligibilityToJackpot() {
            if (GameController.Instance.JackpotController.GetJackpotData() == null)
                return;
           
            int minBet = GameController.Instance.JackpotController.GetJackpotData().minBet;
            long currentBet = GameController.Instance.CurrentSceneSlotGame.Slot.TotalBet;

            // Example: with minBet 500 and a total bet of 400, all three disabled backgrounds are
            // shown; at a bet of 500 they are hidden.
            MinorJackpot.DisabledBackground.gameObject.SetActive(currentBet < minBet);
            MajorJackpot.DisabledBackground.gameObject.SetActive(currentBet < minBet);
            GrandJackpot.DisabledBackground.gameObject.SetActive(currentBet < minBet);
        }
    }
}
