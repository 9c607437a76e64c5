// Stand-in for OneSignal's OneSignal 2.x API (the OneSignal SDK can't be had here): each call is
// logged; IdsAvailable answers a test player id and push token, and posted notifications are accepted.
// Answers run on the main thread at the start of the next frame. No notification ever arrives.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public const string TestUserId = "00000000-0000-4000-8000-000000000001";
    public const string TestPushToken = "TEST-PUSH-TOKEN";

    private static int _lastId;

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);

    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class UnityBuilder
    {
        internal string AppId;

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        /// <summary>
        /// The handler is dropped, so it is never called; the real SDK keeps it and calls it for
        /// arriving notifications.
        /// </summary>
        public UnityBuilder HandleNotificationReceived(NotificationReceived received)
        {
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened opened)
        {
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public void EndInit()
        {
            Debug.Log("OneSignal.EndInit " + AppId);
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Debug.Log("OneSignal.StartInit " + appID);
        return new UnityBuilder { AppId = appID };
    }

    public static void RegisterForPushNotifications()
    {
        Debug.Log("OneSignal.RegisterForPushNotifications");
    }

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        Debug.Log("OneSignal.IdsAvailable");
        UnityHost.Post(() => inIdsAvailableDelegate(TestUserId, TestPushToken));
    }

    public static void SetSubscription(bool enable)
    {
        Debug.Log("OneSignal.SetSubscription " + enable);
    }

    /// <summary>
    /// Nothing is sent and the failure callback is never called; the real SDK posts to OneSignal's
    /// service and reports errors through that callback.
    /// </summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
    {
        Debug.Log("OneSignal.PostNotification " + string.Join(", ", data.Keys));
        var response = new Dictionary<string, object> { { "id", "notification-" + (++_lastId) }, { "recipients", 1 } };
        if (inOnPostNotificationSuccess != null) UnityHost.Post(() => inOnPostNotificationSuccess(response));
    }
}
