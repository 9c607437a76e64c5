// Stand-in for the Adjust SDK's AdjustEvent (the Adjust SDK can't be had here).
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        internal string EventToken { get; private set; }
    }
}
