/*
 * Asks the player about push notifications. Yes registers with OneSignal and logs the resulting
 * push user ID; No skips both. Either answer closes the popup, stores a value under
 * NotificationPopupWillShown and raises NotificationPermissionAsked with the choice.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class NotificationPopup : PopupView
    {
        private static readonly PanLog _log = new PanLog("NotificationPopup");

        public Image SlotImage;

        /// <summary>
        /// Static, so listeners receive the answer from any instance: true for Yes, false for No.
        /// </summary>
        public static event Action<bool> NotificationPermissionAsked;

        protected override void Open(NavParams args)
        {
            CloseCallback = args.CloseCallback;
            OpenCallback = args.OpenCallback;

            base.Open(args);
        }

        public void YesButtonClick()
        {
            OneSignalController.RegisterForPushNotifications();
            ClosePopup();
            // Stores 0 after Yes; NoButtonClick stores 1 under the same key.
            PlayerPrefs.SetInt("NotificationPopupWillShown", 0);
            if (NotificationPermissionAsked != null)
            {
                NotificationPermissionAsked?.Invoke(true);
            }

            _log.Write("OneSignal: User ID: " + OneSignalController.PushUserId);
        }

        public void NoButtonClick()
        {
            ClosePopup();
            PlayerPrefs.SetInt("NotificationPopupWillShown", 1);
            if (NotificationPermissionAsked != null)
            {
                NotificationPermissionAsked?.Invoke(false);
            }
        }
    }
}
