// Stand-in for the Eazy Sound Manager's Hellmade.Sound namespace (the asset-store package can't be had
// here). The scripts only import it, so it holds nothing they could call.
namespace Hellmade.Sound
{
    internal static class ImportedOnly
    {
    }
}
