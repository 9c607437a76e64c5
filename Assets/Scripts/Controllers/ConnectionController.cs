/*
 * Builds every server endpoint URL the client calls by appending a fixed route to the base address
 * chosen by ClientEnvironmentController. Every member is a static read-only property that reads
 * ClientEnvironmentController.Instance.ServerUrl again on each access. Results therefore follow
 * the current environment and any later SetReleaseServerUrl call. Nothing is cached and the class
 * holds no instance state, so no ConnectionController has to exist in a scene, but the environment
 * controller's Awake must have run first.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ConnectionController : MonoBehaviour
    {
        #region General

        /// <summary>
        /// Throws NullReferenceException while ClientEnvironmentController.Instance is unset, and
        /// yields an empty string for an environment with no mapped URL, in which case every
        /// property below returns just its route.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                return ClientEnvironmentController.Instance.ServerUrl;
            }
        }

        /// <summary>
        /// Despite the Get prefix this only returns an address and sends no request.
        /// </summary>
        public static string GetServerVersionInfo
        {
            get
            {
                // string.Format just joins base and route with no separator handling, and the
                // route's leading slash supplies it: a base B gives B/getServerVersionInfo, while
                // a base ending in a slash would give a double slash.
                return string.Format("{0}{1}", ServerUrl, "/getServerVersionInfo");
            }
        }

        /// <summary>
        /// Routes under /account/ appear both here and in the Account Operations region; the prefix
        /// is part of each route string, not added by a shared helper.
        /// </summary>
        public static string RegisterUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/registerUser");
            }
        }

        public static string LoginUrl
        {
            get
            {
                // Each access formats and allocates a new string.
                return string.Format("{0}{1}", ServerUrl, "/loginUser");
            }
        }
        public static string ResetUserSessionUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/resetUserSession");
            }
        }

        public static string GeneralInfoURL
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getGeneralInfo");
            }
        }

        public static string VersionUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getClientVersion");
            }
        }

        public static string SlotItemPrefabUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getSlotItemPrefab");
            }
        }

        public static string SlotPackagePrefabUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getSlotPackagePrefab");
            }
        }

        public static string PurchasePiggyBankUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/purchasePiggyBank");
            }
        }

        public static string GetPurchaseEffectUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getPurchaseEffect");
            }
        }

        /// <summary>
        /// The hourly and daily bonus check routes sit at the root, while the debug refresh routes
        /// further down are under /debug/.
        /// </summary>
        public static string CheckHourlyBonusRewardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/checkHourlyBonusReward");
            }
        }

        public static string CheckDailyBonusRewardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/checkDailyBonusReward");
            }
        }
        #endregion

        #region Slot operations

        /// <summary>
        /// Both slot routes use the same base as every other property, so entering a slot and
        /// spinning target one server unless the environment or release URL changes between calls.
        /// </summary>
        public static string EnterSlotUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/enterSlot");
            }
        }

        public static string SpinUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/spin");
            }
        }
        #endregion

        #region MiniGame Operations

        public static string MiniGameUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/minigame");
            }
        }
        /// <summary>
        /// Lacks the Url suffix used by most properties here but is built the same way.
        /// </summary>
        public static string MiniGameEnd
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/minigameEnd");
            }
        }
        #endregion

        #region Gamble Operations

        public static string Gamble2xUrl
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/gamble2x");
            }
        }

        public static string Gamble4xUrl
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/gamble4x");
            }
        }

        #endregion

        #region Whell of Fortune

        /// <summary>
        /// The wheel routes, like all routes here, carry no query string or parameters.
        /// </summary>
        public static string GetWofPrizes
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getWofPrizes");
            }
        }

        public static string ClaimWofPrize
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/claimWofPrize");
            }
        }
        #endregion

        #region Facebook

        public static string UpdateFbPostponeDate
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/updateLastFbPostponeDate");
            }
        }

        #endregion

        #region Leaderboard

        /// <summary>
        /// ClaimLBPrize keeps upper-case LB in its route while GetLBPrize uses /getLbPrize; routes
        /// are passed through exactly as written.
        /// </summary>
        public static string ClaimLBPrize
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/claimLBPrize");
            }
        }

        public static string GetLBPrize
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/getLbPrize");
            }
        }
        #endregion

        #region Account Operations

        public static string CheckUserExistUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/checkUserExist");
            }
        }

        public static string UpdateUserUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/updateUser");
            }
        }

        /// <summary>
        /// SetUserPushInfo and SetAttribution are getters that return addresses despite their verb
        /// names.
        /// </summary>
        public static string SetUserPushInfo {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/setUserPushInfo");
            }
        }  

        public static string SetAttribution {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/setUserAttribution");
            }
        }

        public static string ClaimSubscriptionRewardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/claimSubscriptionReward");
            }
        }

        public static string ClaimRetentionRewardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/claimRetentionReward");
            }
        }

        /// <summary>
        /// The route segment claimRefReward differs from the property name, so match server
        /// handlers by the route string.
        /// </summary>
        public static string ClaimReferralRewardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/claimRefReward");
            }
        }

        public static string GetUserProfileUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/getUserProfile");
            }
        }

        public static string DeletePlatformUserId
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/account/deletePlatformUserId");
            }
        }

        #endregion

        #region Leaderboard Operations

        /// <summary>
        /// This region is separate from the Leaderboard prize routes above; it uses the
        /// /leaderboard/ prefix while those sit at the root.
        /// </summary>
        public static string GetLeaderboardUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/leaderboard/getLeaderboard");
            }
        }

        public static string AddUserToLeaderboard
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/leaderboard/addUserLeaderboard");
            }
        }
        #endregion

        #region Social

        /// <summary>
        /// All social routes share the /social/ prefix and the same base URL.
        /// </summary>
        public static string ConvertAccountToFacebookUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/social/convertAccountToFacebook");
            }
        }

        public static string OverrideAccountToFacebookUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/social/overrideAccountToFacebook");
            }
        }

        public static string OverrideFacebookToAccountUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/social/overrideFacebookToAccount");
            }
        }

        public static string FBActionSharedUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/social/fbActionShared");
            }
        }

        /// <summary>
        /// Built from ServerUrl, unlike the fixed OpenGraph constants in
        /// ClientEnvironmentController, so it changes with the environment.
        /// </summary>
        public static string FBOpenGraphUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/social/opengraph");
            }
        }

        #endregion

        #region News Feed 

        /// <summary>
        /// The only route under /newsFeed/.
        /// </summary>
        public static string GetNewsFeedUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/newsFeed/getNewsFeed");
            }
        }

        #endregion

        #region Monetization

        /// <summary>
        /// Payment routes are built from ServerUrl, unlike PaymentOpenGraphServerUrl in
        /// ClientEnvironmentController, which is a constant and ignores ClientEnvironment.
        /// </summary>
        public static string PurchaseUrl
        {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/payment/purchase");
            }
        }

        public static string VerifySubscriptionUrl {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/payment/validateSubscription");
            }
        }

        #endregion

        #region Quest

        /// <summary>
        /// Quest routes share the /quest/ prefix; claim, claimUnclaimed, refreshChain and
        /// refreshQuest are separate endpoints.
        /// </summary>
        public static string ClaimQuestReward
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/quest/claim");
            }
        }

        public static string RefreshChain
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/quest/refreshChain");
            }
        }

        public static string ClaimUnclaimedQuestReward
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/quest/claimUnclaimed");
            }
        }

        public static string RefreshQuestProgress
        {
            get 
            {
                return string.Format("{0}{1}", ServerUrl, "/quest/refreshQuest");
            }
        }

        #endregion

        #region Debug Tools

        /// <summary>
        /// Every route from here to the end of the class sits under /debug/, including the nested
        /// Set Modes and Refresh Services regions, and each is built against whatever base
        /// ServerUrl returns, with no environment check in this class.
        /// </summary>
        public static string RepopulateLeaderboard {

            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/repopulateLeaderboard");
            }
        }

        public static string DebugDeleteAccount {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/deleteAccount");
            }
        }

        public static string DebugGetUserRuleInfo {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/getUserRuleInfo");
            }
        }

        public static string DebugSetUserLevel {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserLevel");
            }
        }

        /// <summary>
        /// The property name says coins but the route is /debug/setUserBudget; the route string is
        /// what reaches the server.
        /// </summary>
        public static string DebugSetUserCoins {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserBudget");
            }
        }

        public static string DebugSetUserLuck {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserLuck");
            }
        }

        public static string DebugSetUserStatusPoints {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserStatusPoints");
            }
        }

        public static string DebugSetDailyReward {
            get
            {
                // Like setSubscriptionDates, this route omits the setUser prefix that the other
                // setters use.
                return string.Format("{0}{1}", ServerUrl, "/debug/setDailyReward");
            }
        }

        public static string DebugSetConsecutiveLoginDayUrl {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserConsecutiveLoginDay");
            }
        }

        public static string DebugSetSubscriptionDatesUrl {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setSubscriptionDates");
            }
        }

        #region Set Modes

        /// <summary>
        /// The mode routes follow one pattern, /debug/setUser...Mode, differing only in the mode
        /// name.
        /// </summary>
        public static string DebugSetFreeSpinMode {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserFreeSpinMode");
            }
        }

        public static string DebugSetBonusMode {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserBonusMode");
            }
        }

        public static string DebugSetJackpotMode {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserJackpotMode");
            }
        }

        public static string DebugSetFiveOfKindMode {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/setUserFiveOfKindMode");
            }
        }
        #endregion

        #region Refresh Services

        /// <summary>
        /// These refresh routes live under /debug/, not beside the hourly bonus and wheel routes
        /// above.
        /// </summary>
        public static string RefreshHourlyBonus {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/refreshHourlyBonus");
            }
        }

        /// <summary>
        /// Pairs with GetWofPrizes and ClaimWofPrize, and all three resolve from the same base.
        /// </summary>
        public static string RefreshWof {
            get
            {
                return string.Format("{0}{1}", ServerUrl, "/debug/refreshWof");
            }
        }
            
        #endregion

        #endregion
    }
}
