/*
 * Connects the game to OneSignal push notifications through static state. InitOneSignal configures
 * the SDK and subscribes to three reward events, each of which schedules a templated notification
 * for this device after a delay. RegisterForPushNotifications asks for permission once, then
 * receives the player id and token, which are kept in ObscuredPrefs and posted to the game server.
 * Scheduling reads the stored PushUserId, so nothing is scheduled while that id is empty. Opening
 * a notification that carries a retention value records it in RetentionDays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Helpers;
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;
using DeepLinkNS;
using Facebook.Unity;
using OneSignalPush.MiniJSON;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public static class OneSignalController
    {
        /// <summary>
        /// Kept in ObscuredPrefs, so the last id given to IdsAvailable lasts across sessions; it
        /// reads as an empty string until one arrives.
        /// </summary>
        public static string PushUserId
        {
            get { return ObscuredPrefs.GetString("PushUserId", string.Empty); }
            set { ObscuredPrefs.SetString("PushUserId", value); }
        }

        public static string PushToken
        {
            get { return ObscuredPrefs.GetString("PushToken", string.Empty); }
            set { ObscuredPrefs.SetString("PushToken", value); }
        }

        /// <summary>
        /// Days value taken from the "retention" field of the last opened notification; it stays 0
        /// until such a notification is opened in this process.
        /// </summary>
        public static int RetentionDays;

        public enum PushTemplate
        {
            DailyReward = 0,
            HourlyReward = 1,
            SubscriptionReward = 2
        }

        /// <summary>
        /// Maps each template to the id sent as template_id; a template missing here makes the
        /// template overload of SchedulePushNotification return without sending.
        /// </summary>
        private static readonly Dictionary<PushTemplate, string> PushTemplates = new Dictionary<PushTemplate, string>
        {
            { PushTemplate.DailyReward, "DAILY_REWARD_TEMPLATE_ID" },
            { PushTemplate.HourlyReward, "HOURLY_REWARD_TEMPLATE_ID" },
            { PushTemplate.SubscriptionReward, "SUBSCRIPTION_REWARD_TEMPLATE_ID" }
        };

        private static readonly PanLog _log = new PanLog("OneSignalController", DebugLevels.Log);

        /// <summary>
        /// Each call adds the handlers to the three reward events again, and one reward would then
        /// schedule one notification per call, so call this once.
        /// </summary>
        public static void InitOneSignal()
        {
            _log.Write("OneSignalController > Init");

            // With auto prompt off, the permission request happens only in
            // RegisterForPushNotifications; with InFocusDisplaying set to None, notifications that
            // arrive while the app is in front are not shown, though HandleNotificationReceived
            // still logs them.
            OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER")
                .Settings(new Dictionary<string, bool> { { "kOSSettingsAutoPrompt", false }, { "kOSSettingsInAppLaunchURL", true } })
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
                .EndInit();

            BonusRewardController.RewardReceived += BonusRewardController_RewardReceived;
            Wof.Wof_TapsController.WofPrizeClaimed += Wof_TapsController_WofPrizeClaimed;
            View.SubscriptionItem.SubscriptionRewardCollected += SubscriptionItem_SubscriptionRewardCollected;
            _log.Write("OneSignalController > Init completed");
        }

        private static void Wof_TapsController_WofPrizeClaimed()
        {
            SchedulePushNotification(PushTemplate.DailyReward, TimeSpan.FromHours(24));
        }

        /// <summary>
        /// The delay is the hourly bonus interval in seconds, read from BonusRewardController; for
        /// example, 3600 schedules the notification one hour ahead.
        /// </summary>
        private static void BonusRewardController_RewardReceived( RewardRequestDTO reward )
        {
            SchedulePushNotification(PushTemplate.HourlyReward, TimeSpan.FromSeconds(GameController.Instance.BonusRewardController.HourlyBonusTimeInterval));
        }

        private static void SubscriptionItem_SubscriptionRewardCollected()
        {
            SchedulePushNotification(PushTemplate.SubscriptionReward, TimeSpan.FromHours(24));
        }

        // Gets called when a notification is received.
        private static void HandleNotificationReceived( OSNotification notification )
        {
            _log.Write("NotificationReceived");

            OSNotificationPayload payload = notification.payload;
            string message = payload.body;

            _log.Write("GameControllerExample:HandleNotificationReceived: " + message);
            _log.Write("displayType: " + notification.displayType);
        }

        // Gets called when the player opens the notification.
        private static void HandleNotificationOpened( OSNotificationOpenedResult result )
        {
            _log.Write("NotificationOpened");

            OSNotificationPayload payload = result.notification.payload;
            Dictionary<string, object> additionalData = payload.additionalData;
            string message = payload.body;
            string actionId = result.action.actionID;

            _log.Write("HandleNotificationOpened: " + message);

            // The value goes through ToString and then int.Parse, so a string "3" and a numeric 3
            // both give RetentionDays 3.
            if( additionalData != null && additionalData.ContainsKey("retention") )
            {
                var retention = int.Parse(additionalData["retention"].ToString());
                _log.Warning("Came from RETENTION push notification. Retention Level: " + retention + " days");

                RetentionDays = retention;
            }

            // Every branch only logs: "__DEFAULT__" marks a tap with no button, and no case starts
            // a game action.
            if( actionId != null )
            {
                switch( actionId )
                {
                    case "__DEFAULT__":
                        _log.Write("No button clicked");
                        break;
                    case "hourly_collect":
                        _log.Write("Collect hourly reward");
                        break;
                    default:
                        _log.Write("Pressed ButtonId: " + actionId);
                        break;
                }
            }
        }

        /// <summary>
        /// The pushRegistered flag limits the SDK registration call to the first run, while
        /// IdsAvailable is requested on every call so the stored id and token are refreshed each
        /// time.
        /// </summary>
        public static void RegisterForPushNotifications()
        {
            if( !ObscuredPrefs.GetBool("pushRegistered", false) )
            {
                _log.Write("Register for push");
                OneSignal.RegisterForPushNotifications();

                ObscuredPrefs.SetBool("pushRegistered", true);
            }

            OneSignal.IdsAvailable(IdsAvailable);
        }

        private static void IdsAvailable( string userID, string pushToken )
        {
            _log.Write("IdsAvailable: userID:" + userID + ", pushToken:" + pushToken);

            // Both values are stored before the check, so an empty token is still saved and a
            // non-empty id alone is enough for scheduling; the server update needs both.
            PushUserId = userID;
            PushToken = pushToken;

            if( string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(pushToken) )
            {
                _log.Warning("Push info is INCOMPLETE! Do Not sent to server");
                return;
            }

            SetUserPushInfo(userID, pushToken);
        }

        public static void SetUserPushInfo( string id, string token )
        {
            // The result callback only logs the outcome, so a failed update is not retried here.
            PanHTTPRequest request = new PanHTTPRequest(new Uri(ConnectionController.SetUserPushInfo), HTTPMethods.Post, OnSetUserPushInfoRequestFinished);
            request.AddField("pushId", id);
            request.AddField("pushToken", token);
            request.SendRequest(PanRequestTypes.Critical);
        }

        private static void OnSetUserPushInfoRequestFinished( HTTPRequest originalrequest, HTTPResponse response )
        {
            // Any status other than 200, including other 2xx codes, is logged as a failure.
            if( response.StatusCode != 200 )
            {
                _log.Write("SetUserPushInfo failed! Status: " + response.StatusCode + ", Response: " + response.DataAsText);
                return;
            }

            _log.Write("SetUserPushInfo success!");
        }

        /// <summary>
        /// The choice is also written to PlayerPrefs as 1 or 0, so GetSubscription can report it
        /// without asking the SDK.
        /// </summary>
        public static void SetSubscription( bool subs )
        {
            OneSignal.SetSubscription(subs);
            PlayerPrefs.SetInt("NotificationSubs", subs ? 1 : 0);
        }

        public static bool GetSubscription()
        {
            // Defaults to 1, so a player who never changed the setting counts as subscribed.
            return PlayerPrefs.GetInt("NotificationSubs", 1) == 1;
        }

        public static void SchedulePushNotification( string message, TimeSpan delay )
        {
            _log.Write("Schedule notification");

            // With no stored player id there is no device to address, so the call returns without
            // logging why.
            if( String.IsNullOrEmpty(PushUserId) ) return;

            var notification = new Dictionary<string, object>();
            notification["contents"] = new Dictionary<string, string>
            {
                { "en", message },
            };
            notification["include_player_ids"] = new List<string>
            {
                PushUserId
            };
            // The send time is UTC now plus the delay, written with the "U" universal full
            // date/time format, in English whatever the device's language. For example, now 10:00
            // UTC with a 24-hour delay gives 10:00 UTC the next day.
            notification["send_after"] = DateTime.Now.ToUniversalTime().AddSeconds(delay.TotalSeconds).ToString("U", CultureInfo.InvariantCulture);

            SendPushNotification(notification);
        }

        /// <summary>
        /// Uses the same addressing and send-time rule as the message overload, but the body comes
        /// from the OneSignal template whose id is in PushTemplates instead of a "contents" text.
        /// </summary>
        public static void SchedulePushNotification( PushTemplate template, TimeSpan delay )
        {
            _log.Write("Schedule notification2");

            if( String.IsNullOrEmpty(PushUserId) || !PushTemplates.ContainsKey(template) ) return;

            var notification = new Dictionary<string, object>
            {
                {"template_id", PushTemplates[template]},
                {"include_player_ids", new List<string> {PushUserId}},
                {"send_after", DateTime.Now.ToUniversalTime().AddSeconds(delay.TotalSeconds).ToString("U", CultureInfo.InvariantCulture)}
            };

            SendPushNotification(notification);
        }

        /// <summary>
        /// The dictionary's keys become the notification fields; both callbacks only log, so
        /// callers cannot learn whether scheduling worked.
        /// </summary>
        private static void SendPushNotification( Dictionary<string, object> notification )
        {
            OneSignal.PostNotification(notification, delegate( Dictionary<string, object> responseSuccess )
            {
                _log.Write("Push is scheduled");
            }, delegate( Dictionary<string, object> responseFailure )
            {
                _log.Write("Push CAN NOT be scheduled");
            });
        }
    }
}
