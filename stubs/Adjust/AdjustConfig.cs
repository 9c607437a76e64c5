// Stand-in for the Adjust SDK's AdjustConfig (the Adjust SDK can't be had here).
using System;

namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        internal string AppToken { get; private set; }

        internal AdjustEnvironment Environment { get; private set; }

        internal AdjustLogLevel LogLevel { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            LogLevel = logLevel;
        }

        /// <summary>
        /// Keeps nothing, so the delegate never runs; the Adjust SDK calls it when attribution
        /// changes.
        /// </summary>
        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneObjectName)
        {
        }

        public void setDeferredDeeplinkDelegate(Action<string> deferredDeeplinkDelegate, string sceneObjectName)
        {
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
        }
    }
}
