/*
 * Shows the bad-connection panel unless the no-internet overlay is already active in the
 * hierarchy; Hide turns the panel off unconditionally.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.View.Popups {
  public class BadConnectionOverlay : MonoBehaviour {
    public GameObject BadConnectionPanel;

    public void Show() {
      if(GameController.Instance.NoInternetOverlay.gameObject.activeInHierarchy) return;
      BadConnectionPanel.SetActive(true);
    }

    public void Hide() {
      BadConnectionPanel.SetActive(false);
    }
  }
}
