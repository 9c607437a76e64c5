/*
 * Keeps the client's leaderboard: schedules prize fetches at each reset, loads the board from the
 * server, merges top and neighbour entries, works out rank movement and fetches profile pictures.
 * Awake hooks GeneralDataReceived, whose handler finds the next reset after now and schedules
 * OnLeaderboardResetted. That method then reschedules itself every period, clears the lists and
 * requests the user's prize. RePopulateLeaderboard sends the board request, and its response
 * handler sets PoolPrize, calls PopulateLeaderboardUserDataList and raises
 * OnLeaderboardResponseReceived with whether any entry arrived. PopulateLeaderboardUserDataList
 * compares the new data against the previous LeaderboardUserDataList before replacing it, so
 * SetRankDifferences has to run before that swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using BestHTTP;
using JetBrains.Annotations;
using LitJson;
using static Assets.Scripts.SlotExtraUtils;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class LeaderboardController : MonoBehaviour
    {
        public event Action<bool> OnLeaderboardResponseReceived;
        private GameController _gameController { get { return GameController.Instance; } }
        public static event Action OnLeaderboardOpened;
        public static event Action OnLeaderboardClosed;
        /// <summary>
        /// The board that is shown; it also serves as the previous board when the next fetch works
        /// out rank changes.
        /// </summary>
        [HideInInspector] public List<LeaderboardUserData> LeaderboardUserDataList = new List<LeaderboardUserData>();
        /// <summary>
        /// Merged result of the latest response; after each population it is the same list instance
        /// as LeaderboardUserDataList.
        /// </summary>
        [HideInInspector] public List<LeaderboardUserData> FetchedLeaderboardUserDataList = new List<LeaderboardUserData>();
        /// <summary>
        /// Textures keyed by PlatformUserID; IDs already present are not requested again.
        /// </summary>
        [HideInInspector] public Dictionary<string, Texture2D> UserProfileImageDictionary = new Dictionary<string, Texture2D>();
        [HideInInspector] public long PoolPrize;
        [HideInInspector] public DateTime NextLeaderboardResetDate;
        [HideInInspector] public int LeaderboardResetInDays;
        [HideInInspector] public bool FirstTextBatchReceived;
        [HideInInspector] public bool IsLeaderboardReadyForFetching;
        /// <summary>
        /// Delay added after each reset before the prize is requested.
        /// </summary>
        private readonly int _prizeFetchDelayInSeconds = 30;
        /// <summary>
        /// Counts the one-second polls in FetchFacebookPictures; polling stops when it reaches 30.
        /// </summary>
        private int _picRetryCount;
        [HideInInspector] public LeaderboardUserData ActiveLeaderboardUserData;
        private readonly PanLog _log = new PanLog(nameof(LeaderboardController), DebugLevels.Log);

        void Awake()
        {
            _gameController.GeneralDataReceived += OnGeneralDataReceived;
        }

        private void OnGeneralDataReceived()
        {
            // Moves the stored reset date forward one whole period at a time until it lies after
            // now. Example: a reset two days ago with a 7-day period moves to five days ahead.
            TimeSpan timeUntilReset = NextLeaderboardResetDate - GameController.SlotDateTimeNow;
            while (timeUntilReset.TotalSeconds <= 0)
            {
                NextLeaderboardResetDate = NextLeaderboardResetDate.AddDays(LeaderboardResetInDays);
                timeUntilReset = NextLeaderboardResetDate - GameController.SlotDateTimeNow;
            }

            _gameController.DoAfterGivenTime((float)timeUntilReset.TotalSeconds + _prizeFetchDelayInSeconds, OnLeaderboardResetted);
        }

        private void OnLeaderboardResetted()
        {
            // Advancing one period and rescheduling makes this repeat every period. Clearing both
            // lists means the next board has no previous ranks to compare against.
            NextLeaderboardResetDate = NextLeaderboardResetDate.AddDays(LeaderboardResetInDays);
            TimeSpan timeDifference = NextLeaderboardResetDate - GameController.SlotDateTimeNow;
            LeaderboardUserDataList.Clear();
            FetchedLeaderboardUserDataList.Clear();
            _gameController.DoAfterGivenTime((float)timeDifference.TotalSeconds + _prizeFetchDelayInSeconds, OnLeaderboardResetted);
            GetUserPrizeFromServer();
        }

        private void GetUserPrizeFromServer()
        {
            PanHTTPRequest pHttpRequest = new PanHTTPRequest(new Uri(ConnectionController.GetLBPrize), HTTPMethods.Post, GetUserPrizeFromServerResponse);
            pHttpRequest.SendRequest(PanRequestTypes.Critical);
        }

        private void GetUserPrizeFromServerResponse([NotNull] HTTPRequest originalRequest, [NotNull] HTTPResponse response)
        {
            // On status 200, parses LeaderboardPrizeDTO and stores lbPrize on the active user; any
            // other status is only logged.
            if (response.StatusCode == 200)
            {
                JsonReader jsonReader = new JsonReader(response.DataAsText);
                LeaderboardPrizeDTO leaderboardPrizeDto = JsonMapper.ToObject<LeaderboardPrizeDTO>(jsonReader);
                _gameController.ActiveUser.LBPrize = leaderboardPrizeDto.lbPrize;
            }
            else
            {
                _log.Error("Problem at fetching leaderboard prize!!!");
            }
        }

        public void ToggleLeaderboard()
        {
            Nav.Popup.Register(new LeaderboardOverrideParams { NextResetTime = NextLeaderboardResetDate });
        }

        public void AddUserToLeaderboard(OnRequestFinishedDelegate actionToInvoke = null)
        {
            PanHTTPRequest pHttpRequest = new PanHTTPRequest(new Uri(ConnectionController.AddUserToLeaderboard), HTTPMethods.Post, actionToInvoke);
            pHttpRequest.SendRequest(PanRequestTypes.Critical);
        }

        [CanBeNull]
        public LeaderboardUserData GetUserData(string userId)
        {
            // Returns null when the user has no entry on the shown board.
            return LeaderboardUserDataList.FirstOrDefault(x => x.UserID == userId);
        }

        /// <summary>
        /// Requests 200x200 pictures for each entry whose platform ID has no texture yet. It then
        /// polls once a second until every such entry has an image or 30 polls have passed, and
        /// unsubscribes. The images arrive through OnProfileImageFetched.
        /// </summary>
        private IEnumerator FetchFacebookPictures()
        {
            FacebookController fbController = _gameController.FacebookController;
            fbController.MultipleUserImageFetched += OnProfileImageFetched;
            for (int i = 0; i < LeaderboardUserDataList.Count; i++)
            {
                if (!string.IsNullOrEmpty(LeaderboardUserDataList[i].PlatformUserID) && !UserProfileImageDictionary.ContainsKey(LeaderboardUserDataList[i].PlatformUserID))
                {
                    fbController.RequestProfileImageForUserId(LeaderboardUserDataList[i].PlatformUserID, 200, 200, true);
                }
            }

            bool picsReceived = false;
            while (!picsReceived)
            {
                picsReceived = LeaderboardUserDataList.All(x => (string.IsNullOrEmpty(x.PlatformUserID) || UserProfileImageDictionary.ContainsKey(x.PlatformUserID)));
                _picRetryCount++;
                if (_picRetryCount == 30)
                {
                    picsReceived = true;
                    _picRetryCount = 0;
                }
                yield return new WaitForSeconds(1);
            }
            _log.Write("Pics received");
            fbController.MultipleUserImageFetched -= OnProfileImageFetched;
        }

        private void OnProfileImageFetched(Texture2D profileImage, string userID)
        {
            // Drops images for users who are not on the current board; an image for a known user
            // replaces any earlier one.
            if (LeaderboardUserDataList.All(x => x.PlatformUserID != userID))
            {
                return;
            }

            if (UserProfileImageDictionary.ContainsKey(userID))
            {
                UserProfileImageDictionary[userID] = profileImage;
            }
            else
            {
                UserProfileImageDictionary.Add(userID, profileImage);
            }
        }

        public void RePopulateLeaderboard()
        {
            GetLeaderboardFromServer(OnLeaderboardRequestFinished);
        }

        private void GetLeaderboardFromServer(OnRequestFinishedDelegate actionToInvoke = null)
        {
            PanHTTPRequest onlineRequest = new PanHTTPRequest(new Uri(ConnectionController.GetLeaderboardUrl), HTTPMethods.Post, actionToInvoke);
            onlineRequest.SendRequest(PanRequestTypes.Critical);
        }

        private void OnLeaderboardRequestFinished([NotNull] HTTPRequest originalrequest, [NotNull] HTTPResponse response)
        {
            if (response.StatusCode == 200)
            {
                IsLeaderboardReadyForFetching = true;
                LeaderboardResponseDTO responseDto = JsonMapper.ToObject<LeaderboardResponseDTO>(response.DataAsText);
                PoolPrize = responseDto.prize;
                PopulateLeaderboardUserDataList(responseDto.lbTop, responseDto.lbNeighbour);
                // True only when at least one entry came back, so listeners can tell an empty
                // board from a failed request.
                var result = LeaderboardUserDataList.Count > 0;
                OnLeaderboardResponseReceived?.Invoke(result);
                _log.Write("Leaderboard fetched!", nameof(OnLeaderboardRequestFinished));
            }
            else
            {
                IsLeaderboardReadyForFetching = false;
                OnLeaderboardResponseReceived?.Invoke(false);
                _log.Error("Problem at fetching leaderboard!", nameof(OnLeaderboardRequestFinished));
            }
        }

        /// <summary>
        /// Top entries take their rank from their position, starting at 1; neighbour entries keep
        /// the rank their DTO carries.
        /// </summary>
        public void PopulateLeaderboardUserDataList([CanBeNull] LeaderboardMemberDTO[] lbTop, [CanBeNull] LeaderboardMemberWithRankDTO[] lbNeighbour)
        {
            var tempTopList = new List<LeaderboardUserData>();
            var tempNeighbourList = new List<LeaderboardUserData>();
            if (lbTop != null)
            {
                for (var i = 0; i < lbTop.Length; i++)
                {
                    LeaderboardUserData leaderboardUserData = lbTop[i].ConvertToLeaderboardUserData();
                    leaderboardUserData.Rank = i + 1;
                    tempTopList.Add(leaderboardUserData);
                }
            }

            if (lbNeighbour != null)
            {
                foreach (var leaderboardMemberWithRankDto in lbNeighbour)
                {
                    tempNeighbourList.Add(leaderboardMemberWithRankDto.ConvertToLeaderboardUserData());
                }
            }


            InlineComparer<LeaderboardUserData> userIdComparer = new InlineComparer<LeaderboardUserData>((i1, i2) => i1.UserID == i2.UserID, i => i.UserID.GetHashCode());
            // Union by UserID keeps the first occurrence, so a user in both lists keeps the top
            // entry and its rank; the order is the top list, then neighbours not already present.
            FetchedLeaderboardUserDataList = tempTopList.Union(tempNeighbourList, userIdComparer).ToList();
            // Runs before the next line replaces LeaderboardUserDataList, so it compares the
            // fetched data against the previous board and still sees the previous
            // ActiveLeaderboardUserData.
            SetRankDifferences();
            LeaderboardUserDataList = FetchedLeaderboardUserDataList;
            // Started after the swap, so the polling reads the new board.
            CoroutineController.Instance.StartChildCoroutine(FetchFacebookPictures());
            ActiveLeaderboardUserData = GetUserData(GameController.Instance.ActiveUser.UserID);
            // Stored in PlayerPrefs only when the active user's rank moved, so a zero difference
            // leaves the last saved value.
            if (ActiveLeaderboardUserData != null && ActiveLeaderboardUserData.RankDifference != 0)
                PlayerPrefs.SetInt("PlayerRankingDif", ActiveLeaderboardUserData.RankDifference);
            
            // In case server returns userId same as active userId both in top and neighbour list
            if (ActiveLeaderboardUserData != null)
            {
                // The active entry shows the local user name instead of the name from the server.
                ActiveLeaderboardUserData.UserName = GameController.Instance.ActiveUser.UserName;
                // This relies on a duplicate of the active user ending up as the last entry. Only
                // that tail entry is removed, never the user's own (first) entry.
                var lastSimilar = LeaderboardUserDataList.LastOrDefault();
                if (lastSimilar != null && lastSimilar != ActiveLeaderboardUserData && lastSimilar.UserID == ActiveLeaderboardUserData.UserID)
                {
                    LeaderboardUserDataList.Remove(lastSimilar);
                }
            }
        }

        /// <summary>
        /// Example: a user at rank 5 before and rank 3 now gets +2, while one who stays at 3 keeps
        /// the earlier difference. Users who were not on the previous board get the board size
        /// minus their rank plus one, so rank 18 on a 20-entry board gets 3.
        /// </summary>
        private void SetRankDifferences()
        {
            // If this is not first time of fetching leaderboard 
            if (LeaderboardUserDataList.Count != 0)
            {
                foreach (var previousUserData in LeaderboardUserDataList)
                {
                    // Finding user in fetched data
                    var userData = FetchedLeaderboardUserDataList.FirstOrDefault(x => previousUserData.UserID == x.UserID);
                    // Users who left the board have no fetched entry and are skipped.
                    if (userData == null) continue;

                    var sameUserInFetchedData = FetchedLeaderboardUserDataList.FirstOrDefault(x => userData.UserID == x.UserID);

                    if (previousUserData.Rank - userData.Rank != 0)
                    {
                        if (sameUserInFetchedData != null) sameUserInFetchedData.RankDifference = previousUserData.Rank - userData.Rank;
                    }
                    else
                    {
                        if (sameUserInFetchedData != null) sameUserInFetchedData.RankDifference = previousUserData.RankDifference;
                    }
                }

                // Setting ranking difference in bottom of leaderboard
                InlineComparer<LeaderboardUserData> userIdComparer = new InlineComparer<LeaderboardUserData>((i1, i2) => i1.UserID == i2.UserID, i => i.UserID.GetHashCode());
                // Entries whose UserID was not on the previous board.
                List<LeaderboardUserData> diffInNewDataAtBottom = FetchedLeaderboardUserDataList.Except(LeaderboardUserDataList, userIdComparer).ToList();
                foreach (var userDataInDiff in diffInNewDataAtBottom)
                {
                    // If its active user set its difference from top
                    if (userDataInDiff.UserID == _gameController.ActiveUser.UserID && ActiveLeaderboardUserData != null)
                    {
                        // The previous rank is read from the stored entry, because the active user
                        // can drop out of the shown list and return with a new rank. Without one (the
                        // user wasn't on the previous board) the user rises as any new user below.
                        var activeUserRankDifference = ActiveLeaderboardUserData.Rank - userDataInDiff.Rank;
                        if (activeUserRankDifference != 0)
                        {
                            userDataInDiff.RankDifference = activeUserRankDifference;
                        }
                        else
                        {
                            userDataInDiff.RankDifference = ActiveLeaderboardUserData.RankDifference;
                        }
                        continue;
                    }

                    // New users are shown as rising from just below the bottom of the board.
                    userDataInDiff.RankDifference = FetchedLeaderboardUserDataList.Count - userDataInDiff.Rank + 1;
                }
            }
        }

        public void ClaimPoolPrize(OnRequestFinishedDelegate actionToInvoke = null)
        {
            // Sends the claim as a critical POST; the caller's callback handles the response.
            PanHTTPRequest onlineRequest = new PanHTTPRequest(new Uri(ConnectionController.ClaimLBPrize), HTTPMethods.Post, actionToInvoke);
            onlineRequest.SendRequest(PanRequestTypes.Critical);
        }
    }
}
