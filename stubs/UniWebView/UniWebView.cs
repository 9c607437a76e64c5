// Stand-in for UniWebView 2's UniWebView (the native web-view plugin can't be had here): Load fetches
// nothing and reports the page as loaded; Show and Hide are logged. ReceiveMessage (a message from the
// page) and Close (the user closing the view) reach the handlers the way the native view sends them.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public string url;
    public bool loadOnStart;
    public bool autoShowWhenLoadComplete;

    public event LoadCompleteDelegate OnLoadComplete;

    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public event ReceivedMessageDelegate OnReceivedMessage;

    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    /// <summary>
    /// Reports the page as loaded at the start of the next frame (and shows it when
    /// autoShowWhenLoadComplete is set).
    /// </summary>
    public void Load()
    {
        Debug.Log("UniWebView.Load " + url);
        UnityHost.Post(() =>
        {
            if (this == null) return;
            if (OnLoadComplete != null) OnLoadComplete(this, true, null);
            if (autoShowWhenLoadComplete) Show();
        });
    }

    public void Show()
    {
        var orientation = Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait;
        var insets = InsetsForScreenOreitation != null ? InsetsForScreenOreitation(this, orientation) : null;
        Debug.Log("UniWebView.Show " + url + (insets != null ? " insets " + insets : string.Empty));
    }

    public void Hide()
    {
        Debug.Log("UniWebView.Hide " + url);
    }

    public void EvaluatingJavaScript(string javaScript)
    {
        Debug.Log("UniWebView.EvaluatingJavaScript " + javaScript);
    }

    public void SetSpinnerLabelText(string text)
    {
    }

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    /// <summary>
    /// The page sent a message, a "uniwebview://path?query" address.
    /// </summary>
    public void ReceiveMessage(string rawMessage)
    {
        if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
    }

    /// <summary>
    /// The user closed the view: when OnWebViewShouldClose agrees (or there is no handler), it hides
    /// and goes away.
    /// </summary>
    public void Close()
    {
        var close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
        if (!close || this == null) return;
        Hide();
        Destroy(this);
    }

    private void Start()
    {
        if (loadOnStart) Load();
    }
}
