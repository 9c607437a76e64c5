// Stand-in for the Adjust SDK's AdjustEnvironment (the Adjust SDK can't be had here).
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
