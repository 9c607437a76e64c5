// Stand-in for UniWebView 2's UniWebViewHelper (the native web-view plugin can't be had here).
using UnityEngine;

public static class UniWebViewHelper
{
    public static int screenWidth
    {
        get { return Screen.width; }
    }

    public static int screenHeight
    {
        get { return Screen.height; }
    }
}
