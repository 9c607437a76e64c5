using UnityEngine;

namespace Assets.Dranolio.PanLog
{
    /// <summary>
    /// Named logger that prints through Debug.Log*. Writes and warnings below the logger's level, or
    /// while debug mode is off, are dropped; errors always print.
    /// </summary>
    public class PanLog
    {
        /// <summary>
        /// Shared by every PanLog; ClientEnvironmentController sets it from its inspector flag.
        /// </summary>
        public static bool IsDebugModeOn = true;

        private readonly string _name;

        private readonly DebugLevels _level;

        public PanLog(string name, DebugLevels level = DebugLevels.Log)
        {
            _name = name;
            _level = level;
        }

        public void Write(string message, string method = "")
        {
            if (IsDebugModeOn && _level <= DebugLevels.Log)
            {
                Debug.Log(Format(message, method));
            }
        }

        public void Warning(string message, string method = "")
        {
            if (IsDebugModeOn && _level <= DebugLevels.Warning)
            {
                Debug.LogWarning(Format(message, method));
            }
        }

        public void Error(string message, string method = "")
        {
            Debug.LogError(Format(message, method));
        }

        private string Format(string message, string method)
        {
            return string.IsNullOrEmpty(method)
                ? string.Format("[{0}] {1}", _name, message)
                : string.Format("[{0}.{1}] {2}", _name, method, message);
        }
    }
}
