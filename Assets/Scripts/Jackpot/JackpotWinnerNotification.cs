/*
 * Shows queued jackpot wins one at a time as a sliding banner with the winner's name, amount, slot
 * name and profile picture. JackpotController fills NewsFeedContentList. A loop started through
 * CoroutineController checks the list every CheckNotificationInterval seconds and shows the head
 * item once enough time has passed and no splash, mini game or popup is in the way. The head item
 * stays in the list while shown and is removed by HideJackpotWinner, which DoAfterGivenTime
 * schedules.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Jackpot {
	public class JackpotWinnerNotification : MonoBehaviour {
        public Image DefaultAvatar;
        public Image FbImage;
        private Texture2D _fbProfileImageTexture;
        private string _fbPlatformUserID;

        public Text WinnerNameText;
	    public Text InfoText;
        public Text WinnerRewardAmount;
	    public AudioClip NotificationAudioClip;
        private System.DateTime _lastShown;
        public List<JackpotNewsFeedDataDTO> NewsFeedContentList = new List<JackpotNewsFeedDataDTO>();

        public int ShowNotificationInterval = 10;
        public int CheckNotificationInterval = 3;
        private GameController _gameController => GameController.Instance;

        // Use this for initialization
        public void Start () {
		
			// Setting it here makes the first banner wait ShowNotificationInterval seconds after
			// Start.
			_lastShown = System.DateTime.Now;
		
		}

	    public void StartWinnerNotificationCoroutine() {
	        CoroutineController.Instance.StartChildCoroutine(WinnerNotificationCoroutine());
	    }

        IEnumerator WinnerNotificationCoroutine()
        {
            while (true)
            {
                if (NewsFeedContentList != null && NewsFeedContentList.Count > 0)
                {
                    // The condition is tested only on each check, so a banner appears at the first
                    // check after the interval has passed; with 10 and 3, that can be up to 3
                    // seconds later than 10.
                    if ((System.DateTime.Now.Subtract(_lastShown)).TotalSeconds > ShowNotificationInterval && !_gameController.SplashController.IsActive)
                    {
                        // When no slot scene is loaded, no mini game can be running, so the banner
                        // may show.
                        if (_gameController.CurrentSceneSlotGame == null || !_gameController.CurrentSceneSlotGame.MiniGame.IsMiniGameActive)
                        {
                            if (Nav.Popup.ActivePopupView == null)
                            {
                                ShowJackpotWinner();
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(CheckNotificationInterval);
            }
        }

        public void HideJackpotWinner()
        {            
            LeanTween.moveY(gameObject.GetComponent<RectTransform>(), 200f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(()=>
            {
                gameObject.SetActive(false);
            });

            if (NewsFeedContentList.Count > 0)
            {
                // Removes the item just shown, which ShowJackpotWinner read from index 0 without
                // removing.
                NewsFeedContentList.Remove(NewsFeedContentList[0]);
            }
        }

        private void ShowJackpotWinner()
        {
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, NotificationAudioClip);
            _lastShown = System.DateTime.Now;
            
            JackpotNewsFeedDataDTO newsFeedContent = NewsFeedContentList[0];

            WinnerNameText.text = newsFeedContent.userName;
            WinnerRewardAmount.text = newsFeedContent.winAmount.ToString("n0");

            string infoText = string.Empty;

            // For each slot package, this takes the item whose Id matches the win's slotId, or
            // null; the first non-null result supplies the name.
            List<SlotItemInfo> slotInfoList = LobbyController.Instance.SlotPackageInfos.Select(slotPackage => slotPackage.SlotItemInfos.ToList().Find(slotItem => slotItem.Id == newsFeedContent.slotId)).ToList();
        
            SlotItemInfo jackpotSlotObject = slotInfoList.FirstOrDefault(slotItem => slotItem != null);

            if (jackpotSlotObject != null) {
                // Example: a slot named "ForestSlot" gives "Won the JACKPOT on Forest".
                string slotName = jackpotSlotObject.Name.Replace("Slot", string.Empty);
                infoText = $"Won the JACKPOT on {slotName}";
            } else {
                infoText = "Won the JACKPOT";
            }

            InfoText.text = infoText;
            
            // The picture arrives later through OnProfileImageFetched; a null id switches to the
            // default avatar at once.
            GetWinnerProfileImage(newsFeedContent.platformUserId);
            
            gameObject.SetActive(true);
            LeanTween.moveY(gameObject.GetComponent<RectTransform>(), 30f, 1f).setEase(LeanTweenType.easeOutBack);
            // Schedules the hide and the queue removal; until that runs, the same head item is the
            // one a new check would show.
            GameController.Instance.DoAfterGivenTime(5, HideJackpotWinner);

        }


        private void GetWinnerProfileImage(string userId)
        {
            if (userId == null) {
                FbImage.gameObject.SetActive(false);
                DefaultAvatar.gameObject.SetActive(true);
                return;
            }
            _fbPlatformUserID = userId;
            FacebookController fb = _gameController.FacebookController;
            fb.SingleUserImageFetched += OnProfileImageFetched;
            fb.RequestProfileImageForUserId(userId, 200, 200);
        }

        private void OnProfileImageFetched(Texture2D profileImage, string userID)
        {
            // Only the reply for the most recently requested winner is applied, so a late image
            // for an earlier banner is ignored; the handler unsubscribes after any reply.
            if (userID == _fbPlatformUserID)
            {
                _fbProfileImageTexture = profileImage;
                DefaultAvatar.gameObject.SetActive(false);
                FbImage.gameObject.SetActive(true);
                FbImage.sprite = SlotExtraUtils.ConvertToSprite(_fbProfileImageTexture);
            }
            _gameController.FacebookController.SingleUserImageFetched -= OnProfileImageFetched;
        }
    }

}
