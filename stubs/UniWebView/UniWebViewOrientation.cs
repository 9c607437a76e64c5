// Stand-in for UniWebView 2's UniWebViewOrientation (the native web-view plugin can't be had here).
public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}
