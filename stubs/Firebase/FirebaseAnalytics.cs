// Stand-in for Firebase Analytics' FirebaseAnalytics (the Firebase SDK can't be had here): each call is
// logged.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventLevelUp = "level_up";
        public const string EventPresentOffer = "present_offer";
        public const string EventSelectContent = "select_content";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventViewItem = "view_item";
        public const string ParameterContentType = "content_type";
        public const string ParameterCurrency = "currency";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterItemId = "item_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterQuantity = "quantity";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        /// <summary>
        /// Only writes to the Unity log and sends nothing, unlike Firebase, which records the event
        /// for upload to Analytics.
        /// </summary>
        public static void LogEvent(string name)
        {
            Debug.Log("FirebaseAnalytics.LogEvent " + name);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " " + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " " + string.Join(", ", (object[])parameters));
        }

        /// <summary>
        /// The id is not kept either, while Firebase attaches it to later events.
        /// </summary>
        public static void SetUserId(string userId)
        {
            Debug.Log("FirebaseAnalytics.SetUserId " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("FirebaseAnalytics.SetUserProperty " + name + "=" + property);
        }
    }
}
