// Stand-in for the iOS Taptic plugin's TapticManager (the native plugin can't be had here): there is no
// Taptic engine, and each call is logged.
using UnityEngine;

namespace Plugins.iOS
{
    public enum ImpactFeedback
    {
        Light,
        Medium,
        Heavy
    }

    public static class TapticManager
    {
        public static bool IsSupport()
        {
            Debug.Log("TapticManager.IsSupport");
            return false;
        }

        public static void Impact(ImpactFeedback feedback)
        {
            Debug.Log("TapticManager.Impact " + feedback);
        }
    }
}
