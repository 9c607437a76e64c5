// Stand-in for BestHTTP's HTTPMethods (the asset-store HTTP client can't be had here).
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
