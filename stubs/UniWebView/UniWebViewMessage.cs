// Stand-in for UniWebView 2's UniWebViewMessage (the native web-view plugin can't be had here): a
// message the page sends as a "uniwebview://path?query" address.
using System;

public struct UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage)
        : this()
    {
        this.rawMessage = rawMessage;
        var schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        var rest = schemeEnd < 0 ? rawMessage : rawMessage.Substring(schemeEnd + 3);
        var query = rest.IndexOf('?');
        path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query)).TrimEnd('/');
    }

    public string rawMessage { get; private set; }

    public string path { get; private set; }
}
