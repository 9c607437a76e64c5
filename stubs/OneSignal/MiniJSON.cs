// Stand-in for OneSignal's OneSignalPush.MiniJSON namespace (the OneSignal SDK can't be had here). The
// scripts only import it, so it holds nothing they could call.
namespace OneSignalPush.MiniJSON
{
    internal static class ImportedOnly
    {
    }
}
