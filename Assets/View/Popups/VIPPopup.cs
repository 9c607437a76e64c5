/*
 * Shows the shared VIP window inside this popup. Open moves VipController's window into
 * VIPContainer, resets its scale and shows its header and background. It then subscribes Close to
 * the static VIPController.PopupClose so the controller can dismiss the popup. Close unsubscribes
 * and hides AboutSubs before the base close.
 */
using Assets;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace View.Popups
{
    public class VIPPopup : PopupView
    {
        public RectTransform VIPContainer;
        public GameObject     AboutSubs;

        protected override void Open(NavParams args)
        {
            if (!GameController.Instance.ShouldShowVIP) PopupCloseButton = null;
            GameController.Instance.VipController.MoveVIPWindow(VIPContainer);
            GameController.Instance.VipController.transform.localScale = Vector3.one;
            GameController.Instance.VipController.Header.SetActive(true);
            GameController.Instance.VipController.Background.SetActive(true);

            CloseCallback = args.CloseCallback;

            base.Open(args);

            VIPController.PopupClose += Close;
        }

        protected override void Close()
        {
            VIPController.PopupClose -= Close;

            if (AboutSubs.activeSelf) AboutSubs.SetActive(false);

            base.Close();
        }
    }
}
