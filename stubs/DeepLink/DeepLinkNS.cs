// Stand-in for the deep-link plugin's DeepLinkNS namespace (the native plugin can't be had here). The
// scripts only import it, so it holds nothing they could call.
namespace DeepLinkNS
{
    internal static class ImportedOnly
    {
    }
}
