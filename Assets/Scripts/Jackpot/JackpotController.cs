/*
 * Holds the per-slot jackpot data and polls the news feed for jackpot wins by other players. After
 * LoginSucceeded, a named coroutine requests the feed every NewsFeedUpdateInterval seconds. For
 * each win in a reply, the matching jackpot value's startDate is moved forward to the win date and
 * the item is queued on JackpotWinnerNotification. The lookup methods search JackpotDataList by
 * slot id, where -1 means the slot currently being played, and the bar and view classes use them
 * to decide visibility and compute amounts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.NewsFeed;
using Assets.Scripts.Model.DTO;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Jackpot {
    public class JackpotController : MonoBehaviour {
        public JackpotBarController JackpotInGame;
        public JackpotBarController JackpotLobbyBar;
        public JackpotBarController JackpotWofBar;

        public JackpotWinnerNotification JackpotWinnerNotification;

        public List<JackpotDataDTO> JackpotDataList;

        public int NewsFeedUpdateInterval = 10;

        public AudioClip JackpotRewardClaimAudio;
        public AudioClip JackpotWinAudioClip;
        public AudioClip NextWheelAudioClip;
        public AudioClip WheelAudioClip;
        public AudioClip WheelSlideAudioClip;
        public AudioClip JackpotMusicAudioClip;

        private readonly PanLog _log = new PanLog(nameof(JackpotController), DebugLevels.Log);

        public bool IsJackpotActive { get; set; }
        private GameController _gameController => GameController.Instance;

        private void Awake() {
            _gameController.LoginSucceeded += OnLoginSucceeded;
            // The notification loop starts here, independently of login, and shows nothing until
            // feed items are queued.
            JackpotWinnerNotification.StartWinnerNotificationCoroutine();
        }

        private void OnLoginSucceeded(string uId) {
            // Started by name so that the error path in OnGetNewsFeedItemsRequestFinished can stop
            // it with StopCoroutine using the same name.
            StartCoroutine(nameof(GetWinnersCoroutine));
        }

        private IEnumerator GetWinnersCoroutine() {
            while (true) {
                // The loop does not wait for the reply, so the next request goes out after the
                // interval even if the previous answer has not arrived.
                NewsFeedRequestHelper.GetNewsFeedItems(OnGetNewsFeedItemsRequestFinished);
                yield return new WaitForSeconds(NewsFeedUpdateInterval);
            }
        }

        /// <summary>
        /// Returns the first entry whose slotId matches, or null when the list is null or has no
        /// entry for that slot.
        /// </summary>
        public JackpotDataDTO GetJackpotData(int slotId = -1) {
            if (slotId == -1) {
                slotId = _gameController.CurrentSlotGame.SlotMachine.Id;
            }
            JackpotDataDTO jackpotData = null;

            if (JackpotDataList == null) return null;
            for (int i = 0; i < JackpotDataList.Count; i++) {
                if (JackpotDataList[i].slotId != slotId) continue;
                jackpotData = JackpotDataList[i];
                break;
            }

            return jackpotData;
        }

        public JackpotValueDTO GetJackpotValues(JackpotTypes jackpotType, int slotId = -1) {
            if (slotId == -1) {
                slotId = _gameController.CurrentSlotGame.SlotMachine.Id;
            }
            List<JackpotValueDTO> jackpotValues = GetJackpotData(slotId).values.ToList();
            // The enum is compared with the DTO's byte jackpotType field; null is returned when
            // the slot has no value of that type.
            return jackpotValues.Find(jv => jv.jackpotType == (byte) jackpotType);
        }

        // Returns the min jackpot bet amount of the slot with the given ID
        public int GetMinJackpotBet(int slotId) {
            return JackpotDataList.Find(jd => jd.slotId == slotId).minBet;
        }

        // Checks if jackpot is active for the current slot
        public bool CheckIsJackpotActive(int slotId = -1) {
            if (slotId == -1) {
                slotId = _gameController.CurrentSlotGame.SlotMachine.Id;
            }
            JackpotDataDTO jackpot = null;

            for (int i = 0; i < JackpotDataList.Count; i++) {
                if (JackpotDataList[i].slotId != slotId) continue;
                jackpot = JackpotDataList[i];
                break;
            }

            // A slot without an entry counts as having no active jackpot.
            if (jackpot == null) {
                return false;
            }

            return jackpot.isJackpotActive;
        }

        private void OnGetNewsFeedItemsRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {
            // No answer, or any status other than 200, stops polling for good. It restarts only
            // when LoginSucceeded fires again.
            if (response == null || response.StatusCode != 200) {
                _log.Error("OnGetNewsFeedItemsRequestFinished -> Status: " + (response == null ? 0 : response.StatusCode),
                    string.Empty
                );
                StopCoroutine(nameof(GetWinnersCoroutine));
                return;
            }

            NewsFeedDataListDTO newsFeedDataList =
                JsonMapper.ToObject<NewsFeedDataListDTO>(new JsonReader(response.DataAsText));

            if (newsFeedDataList == null || newsFeedDataList.newsFeedItems == null ||
                newsFeedDataList.newsFeedItems.Length == 0) {
                return;
            }

            // Win items need JackpotDataList to update start dates, so the whole reply is dropped
            // while it is still null.
            if (JackpotDataList == null) {
                _log.Error(
                    "Jackpot data is not received yet! Execution order fault! Fix this!",
                    string.Empty
                );
                return;
            }
            var items = new List<NewsFeedDataDTO>(newsFeedDataList.newsFeedItems);
            foreach (NewsFeedDataDTO item in items) {
                switch ((NewsFeedTypes) item.newsFeedType) {
                    case NewsFeedTypes.Common:
                        break;
                    case NewsFeedTypes.Jackpot: {

                        //LitJson saves the content with escaped quotes, so the backslashes are removed before parsing.
                        string content = item.newsFeedContent.Replace(@"\", "");

                        JackpotNewsFeedDataDTO newsFeedContentDto =
                            JsonMapper.ToObject<JackpotNewsFeedDataDTO>(new JsonReader(content));
                        
                        if (!String.IsNullOrEmpty(newsFeedContentDto.userId) && newsFeedContentDto.userId == _gameController.ActiveUser.UserID) {
                            // This jackpot notification is for the user. Do not show the notification.
                            continue;
                        }
                                
                        if (newsFeedContentDto.jackpotType != JackpotTypes.Free) {
                            JackpotDataDTO tempJackpotData = GetJackpotData(newsFeedContentDto.slotId);
                            // values is indexed by the jackpot type's byte value minus one; for
                            // example, a type whose byte is 2 updates values[1]. startDate only
                            // moves forward, so an older or repeated win never rewinds it.
                            // JackpotView keeps a reference to this same JackpotValueDTO, so its
                            // displayed amount restarts from startValue, counting from the win
                            // date.
                            if (tempJackpotData.values[(byte) newsFeedContentDto.jackpotType-1].startDate < newsFeedContentDto.winDate) {
                                tempJackpotData.values[(byte) newsFeedContentDto.jackpotType-1].startDate = newsFeedContentDto.winDate;
                            }
                        }

                        // Items are appended without checking for earlier copies, so the same win
                        // returned by two polls is queued twice.
                        JackpotWinnerNotification.NewsFeedContentList.Add(newsFeedContentDto);
                        break;
                    }
                }
            }
        }
    }
}
