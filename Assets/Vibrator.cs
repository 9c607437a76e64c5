using Assets.Dranolio.PanLog;
using UnityEngine;

public sealed class Vibrator
{
    enum OS
    {
        PC,
        iOS,
        Android
    }

    // The Java objects exist only on Android; elsewhere they stay null.
    public static AndroidJavaClass unityPlayer = CheckOS() == OS.Android ? new AndroidJavaClass("com.unity3d.player.UnityPlayer") : null;
    public static AndroidJavaObject currentActivity = unityPlayer?.GetStatic<AndroidJavaObject>("currentActivity");
    public static AndroidJavaObject vibrator = currentActivity?.Call<AndroidJavaObject>("getSystemService", "vibrator");

    readonly PanLog _log = new PanLog(typeof(Vibrator).Name, DebugLevels.Log);

    public enum Intensity
    {
        Soft,
        Normal,
        Hard,
        None
    }

    public void Vibrate(Intensity intensity, long duration)
    {
        switch (CheckOS())
        {
            case OS.PC:
                {
                    _log.Write($"Vibrated {intensity.ToString()} in {duration} miliseconds!", string.Empty);
                    break;
                }
            case OS.iOS:
                {
                    if (Plugins.iOS.TapticManager.IsSupport())
                    {
                        switch (intensity)
                        {
                            case Intensity.Soft:
                                {
                                    Plugins.iOS.TapticManager.Impact(Plugins.iOS.ImpactFeedback.Light);
                                    break;
                                }
                            case Intensity.Normal:
                                {
                                    Plugins.iOS.TapticManager.Impact(Plugins.iOS.ImpactFeedback.Medium);
                                    break;
                                }
                            case Intensity.Hard:
                                {
                                    Plugins.iOS.TapticManager.Impact(Plugins.iOS.ImpactFeedback.Heavy);
                                    break;
                                }
                            case Intensity.None:
                                {
                                    break;
                                }
                            default:
                                {
                                    Plugins.iOS.TapticManager.Impact(Plugins.iOS.ImpactFeedback.Light);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        if (intensity != Intensity.None)
                        {
                            Handheld.Vibrate();
                        }
                    }

                    break;
                }
            case OS.Android:
                {
                    vibrator.Call("vibrate", duration);
                    break;
                }
            default:
                {
                    Handheld.Vibrate();
                    break;
                }
        }
    }

    static OS CheckOS()
    {
#if UNITY_EDITOR
        return OS.PC;
#elif UNITY_IOS
            return OS.iOS;
#elif UNITY_ANDROID
        return OS.Android;
#else
        return OS.PC;
#endif
    }
}
