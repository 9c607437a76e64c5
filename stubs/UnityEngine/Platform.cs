// Stand-in for Unity's device and platform APIs (the engine can't be had here): no touch screen, no vibration,
// no Android; calls are logged where a person would notice them.
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Ended = 3,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>No touch screen and no mouse: no touches, the pointer rests at the origin.</summary>
    public static class Input
    {
        public static int touchCount => 0;

        public static Vector3 mousePosition => Vector3.zero;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    /// <summary>There is no Java VM: objects are inert, calls do nothing and answer default values (an inert
    /// object where an object is asked for).</summary>
    public class AndroidJavaObject
    {
        protected AndroidJavaObject()
        {
        }

        static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);

        public T GetStatic<T>(string fieldName) => Default<T>();

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args) => Default<T>();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }

    public class WWW
    {
        [Obsolete("Use UnityWebRequest.EscapeURL instead.")]
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}
