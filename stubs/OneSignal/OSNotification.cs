// Stand-in for OneSignal's notification types (the OneSignal SDK can't be had here).
using System.Collections.Generic;

public class OSNotification
{
    public enum DisplayType
    {
        Notification,
        InAppAlert,
        None
    }

    public DisplayType displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationAction
{
    public string actionID;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}
