// Stand-in for BestHTTP's BestHTTP.Extensions namespace (the asset-store HTTP client can't be had
// here). The scripts only import it, so it holds nothing they could call.
namespace BestHTTP.Extensions
{
    internal static class ImportedOnly
    {
    }
}
