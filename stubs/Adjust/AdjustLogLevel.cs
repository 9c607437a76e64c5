// Stand-in for the Adjust SDK's AdjustLogLevel (the Adjust SDK can't be had here).
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose,
        Error
    }
}
