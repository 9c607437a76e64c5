/*
 * Shows a newly unlocked slot machine with its animation, an optional share and a nine-second
 * countdown that closes the popup by itself. Open picks the slot's skeleton from the non-VIP lobby
 * list by id, then starts AutoClose on the shared CoroutineController. AutoClose reads the
 * deadline field that Open sets. In the lobby only the back button shows; elsewhere the OK and
 * later buttons show.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Facebook.Unity;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine.UI;
using SlotExtraLibrary.Helpers;
using UnityEngine;
using View;

namespace Assets.Scripts.View.Popups
{
    public class SlotMachineUnlockPopup : PopupView
    {
        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        public SkeletonAnimation SlotUnlockedSkeletonAnimation;
        public Text LaterButtonText;
        public Text BackButtonText;
        public Toggle ShareToggle;
        private DateTime _popupWillBeClosedOn;
        [SerializeField]
        private Button OKButton;
        [SerializeField]
        private Button LaterButton;
        [SerializeField]
        private Button BackButton;

        protected override void Open(NavParams args)
        {
            // The args must be SlotMachineUnlockParams; any other NavParams makes this cast throw.
            var parameters = (SlotMachineUnlockParams)args;
            CloseCallback = args.CloseCallback;
            OpenCallback = args.OpenCallback;
            SlotExtraUtils.GetSlotMachineSkeletonAnimation(SlotUnlockedSkeletonAnimation, _gameController.LobbyScroll.LobbyNonVipItemList, parameters.SlotId);
            base.Open(args);
            // Initialize runs after base.Open and after the skeleton data was assigned above.
            SlotUnlockedSkeletonAnimation.Initialize(true);

            if (ShareToggle.isOn && GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID))
            {
                // The slot id must be in the non-VIP lobby list as a Slot item, since Find's
                // result is used directly. Replace removes every "Slot" in the name, so
                // "FruitSlot" is shared as "Fruit".
                var slotName = _gameController.LobbyScroll.LobbyNonVipItemList.Find(item => item.Type == LobbyItemType.Slot && item.ItemInfo.Id == parameters.SlotId).ItemInfo.Name;
                GameController.Instance.SocialController.StartFacebookShareAction(OpenGraphTypes.UnlockedSlot, new string[] { slotName.Replace("Slot", string.Empty) });
            }

            // A second open within nine seconds moves this shared deadline, so a coroutine left
            // from the earlier open follows the new deadline too.
            _popupWillBeClosedOn = DateTime.Now.AddSeconds(9);
            CoroutineController.Instance.StartChildCoroutine(AutoClose());

            OKButton.gameObject.SetActive(!parameters.InLobby);
            LaterButton.gameObject.SetActive(!parameters.InLobby);
            BackButton.gameObject.SetActive(parameters.InLobby);
        }

        private void AchievementCallback(IGraphResult result)
        {
            if (result != null)
                Debug.Log(result);
        }
        
        private IEnumerator AutoClose()
        {
            while (_popupWillBeClosedOn.Subtract(DateTime.Now).TotalSeconds > 0)
            {
                // Remaining seconds are rounded to the nearest whole number, so the first pass
                // shows "LATER (9)" and later passes count down about one per second.
                LaterButtonText.text = string.Format("LATER ({0})", Mathf.RoundToInt((float)_popupWillBeClosedOn.Subtract(DateTime.Now).TotalSeconds));
                BackButtonText.text = string.Format("OK ({0})", Mathf.RoundToInt((float)_popupWillBeClosedOn.Subtract(DateTime.Now).TotalSeconds));
                yield return new WaitForSeconds(1);
            }
            // Reaching the deadline closes the popup without a click, unless it was closed already.
            if (gameObject.activeSelf) CloseButtonClick();
        }

        public void GotoLobbyButtonClick()
        {
            ClosePopup();
            GameController.Instance.TopMenuController.LobbyButtonClick();
        }

        public void CloseButtonClick()
        {
            ClosePopup();
        }
    }
}
