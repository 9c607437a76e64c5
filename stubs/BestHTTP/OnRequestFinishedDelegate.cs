// Stand-in for BestHTTP's OnRequestFinishedDelegate (the asset-store HTTP client can't be had here).
namespace BestHTTP
{
    /// <summary>
    /// Called on the main thread when a request ends; response is null when no answer came
    /// (connection refused, timeout, ...).
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
