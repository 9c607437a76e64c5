// Stand-in for the Adjust SDK's Adjust (the Adjust SDK can't be had here): each call is logged. No
// attribution and no Google ad id are known on this device, so those answer null.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
            Debug.Log("Adjust.start " + adjustConfig.Environment + " " + adjustConfig.AppToken + " log level " + adjustConfig.LogLevel);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust.trackEvent " + adjustEvent.EventToken);
        }

        public static void addSessionCallbackParameter(string key, string value)
        {
            Debug.Log("Adjust.addSessionCallbackParameter " + key + "=" + value);
        }

        public static AdjustAttribution getAttribution()
        {
            Debug.Log("Adjust.getAttribution");
            return null;
        }

        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            Debug.Log("Adjust.getGoogleAdId");
            onDeviceIdsRead(null);
        }
    }
}
