/*
 * Hosts a UniWebView page inside a Unity UI panel, with a top bar and close button placed above
 * it. CreateWebView adds the web view component and picks its content by screen type. It then
 * hooks four web view callbacks, loads and shows the page, and raises HTMLScreenCreated. The close
 * button, the web view's own close request, a "Buy" message and LogOut all end in
 * WebView_OnWebViewShouldClose. That method unhooks those callbacks, destroys the component,
 * raises HTMLScreenClosed and deactivates this object. The margin fields are recomputed from the
 * screen size on enable, on creation and whenever the web view asks for insets.
 */
using System;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class HTMLScreen : MonoBehaviour
{
    public enum HTMLScreenType
    {
        Campaign,
        Support
    }

    /// <summary>
    /// Top and side margins in screen pixels, written by UpdateWebViewMargins and
    /// InsetsForScreenOreitation and exposed through GetTopBarMargin and GetTopBarSideMargin.
    /// </summary>
    private float _webViewTopMargin;
    private float _webViewSideMargin;
    /// <summary>
    /// True from CreateWebView until the screen is closed; finishing the load does not clear it.
    /// </summary>
    private bool _isLoading;
    private bool _enableShowCampaignToggle = true;
    /// <summary>
    /// These divisors scale the margins and insets from screen width or height;
    /// InsetsForScreenOreitation has a worked example.
    /// </summary>
    private float _sideMarginWidthDivisor = 48f;
    private float _topMarginWidthDivisor = 64f;
    private float _topInsetHeightDivisor = 12f;
    private float _topBarCloseButtonSpriteWidth = 60f;
    /// <summary>
    /// The Campaign page's initialize call receives this value's difference from DateTime.Now, in
    /// seconds.
    /// </summary>
    private DateTime _campaignDateTime;
    /// <summary>
    /// Lets ShowWebView and the closed event refer to the type the current web view was created
    /// for.
    /// </summary>
    private HTMLScreenType _currentHtmlScreenType;
    public Transform BackgroundPanel;
    public Transform CloseButton;
    public Transform TopBar;
    public Image TopBarBackgroundSprite;
    public RectTransform TopBarWidget;
    public Toggle DoNotShowAgainToggle;
    public RectTransform HTMLScreenView;

    private UniWebView _webView;

    public event Action<HTMLScreenType> HTMLScreenCreated;

    public event Action<HTMLScreenType> HTMLScreenClosed;

    public float GetTopBarMargin
    {
        get { return _webViewTopMargin; }
        set { _webViewTopMargin = value; }
    }

    public float GetTopBarSideMargin
    {
        get { return _webViewSideMargin; }
        set { _webViewSideMargin = value; }
    }

    public bool IsLoading
    {
        get { return _isLoading; }
        set { _isLoading = value; }
    }

    public bool EnableShowCampaignToggle
    {
        get { return _enableShowCampaignToggle; }
        set { _enableShowCampaignToggle = value; }
    }

    public UniWebView WebView
    {
        get { return _webView; }
        set { _webView = value; }
    }

    #region MonoBehaviour Methods

    private void Awake()
    {
        _campaignDateTime = new DateTime();
    }

    private void OnEnable()
    {
        // The listener added on each enable is removed again in OnDisable.
        CloseButton.GetComponent<Button>().onClick.AddListener(CloseButtonClicked);
        TopBar.gameObject.transform.localPosition =
            new Vector3(0, 245f - TopBarBackgroundSprite.flexibleHeight / 2f);
        UpdateWebViewMargins();
    }

    private void OnDisable()
    {
        CloseButton.GetComponent<Button>().onClick.RemoveListener(CloseButtonClicked);
    }

    #endregion

    public void HTMLScreenShow()
    {
        HTMLScreenView.gameObject.SetActive(true);
    }

    public void HTMLScreenHide()
    {
        HTMLScreenView.gameObject.SetActive(false);
    }

    public void CloseButtonClicked()
    {
        // The handler works on the _webView field rather than its argument, and it already
        // deactivates this whole object, so HTMLScreenHide afterwards only switches off the view
        // child.
        WebView_OnWebViewShouldClose(WebView);

        HTMLScreenHide();
        
    }

    /// <summary>
    /// Also registered as the web view's should-close callback. The unhook block is skipped when
    /// the field is null, but the destroy, reset, event and deactivation steps always run.
    /// </summary>
    public bool WebView_OnWebViewShouldClose(UniWebView webView)
    {
        if (_webView != null)
        {
            _webView.Hide();
            // Removes each callback CreateWebView added, so the destroyed component no longer
            // calls into this screen.
            _webView.OnWebViewShouldClose -= WebView_OnWebViewShouldClose;
            _webView.OnLoadComplete -= WebView_OnLoadComplete;
            _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
            _webView.OnReceivedMessage -= OnReceivedMessage;
        }

        Debug.LogError("WebView_OnWebViewShouldClose1");   			
        Destroy(_webView);
        _webView = null;

        IsLoading = false;
        FireHTMLScreenClosed(_currentHtmlScreenType);
        TopBar.gameObject.SetActive(false);
        gameObject.SetActive(false);

        return true;
    }

    private void WebView_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (!success)
        {
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage webViewMessage)
    {
        // Only a message whose path is exactly "Buy" (case-sensitive) closes the screen; any other
        // message is ignored.
        if (string.Equals(webViewMessage.path, "Buy"))
        {
            WebView_OnWebViewShouldClose(WebView);
        }
    }

    /// <summary>
    /// Example for a 1920x1080 screen: contentWidth = (int)(1080*1.33) = 1436, and sideGap =
    /// (int)((1920-1436)*0.5) = 242. The top margin is 1920/64 = 30, and the side margin is 242 +
    /// 1920/48 = 282. The insets are therefore top 1080/12 + 30 = 120, left and right 282, and
    /// bottom 30.
    /// </summary>
    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        var screenWidth = UniWebViewHelper.screenWidth;
        var screenHeight = UniWebViewHelper.screenHeight;
        var contentWidth = (int) (screenHeight * 1.33f);
        var sideGap = (int) ((screenWidth - contentWidth) * 0.5f);
        _webViewTopMargin = (int) (screenWidth / _topMarginWidthDivisor);
        _webViewSideMargin = (int) (sideGap + screenWidth / _sideMarginWidthDivisor);

        return new UniWebViewEdgeInsets(
            (int) (screenHeight / _topInsetHeightDivisor + _webViewTopMargin),
            (int) (sideGap + screenWidth / _sideMarginWidthDivisor),
            (int) (screenWidth / _topMarginWidthDivisor),
            (int) (sideGap + screenWidth / _sideMarginWidthDivisor)
        );
    }

    public void CreateWebView(HTMLScreenType screenType, bool showDoNotShowAgainToggle = false)
    {
        if(showDoNotShowAgainToggle) { DoNotShowAgainToggle.gameObject.SetActive(true); }
        else { DoNotShowAgainToggle.gameObject.SetActive(false); }
        _currentHtmlScreenType = screenType;
        // Each call adds a new component and overwrites the field, so any previous web view should
        // already have been closed.
        _webView = gameObject.AddComponent<UniWebView>();

        if (screenType == HTMLScreenType.Campaign)
        {
            // Campaign pages get no URL here. Instead the page is started by JavaScript, with the
            // seconds value and a locale string.
            _webView.EvaluatingJavaScript("initialize(" +
                                          _campaignDateTime.Subtract(DateTime.Now).TotalSeconds + ",'en-US')");
        }
        else if (screenType == HTMLScreenType.Support)
        {
            // The support URL carries the active user's ID and the device unique ID as query
            // parameters.
            _webView.url = "https://support-host.example/service/openZenDesk?userId=" +
                           GameController.Instance.ActiveUser.UserID + "&deviceUniqueId=" + GameController.GetDeviceUniqueID();
        }
        
        _webView.loadOnStart = true;
        _webView.autoShowWhenLoadComplete = true;
        _webView.OnWebViewShouldClose += WebView_OnWebViewShouldClose;
        _webView.OnLoadComplete += WebView_OnLoadComplete;
        _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        _webView.OnReceivedMessage += OnReceivedMessage;
        _webView.SetSpinnerLabelText("Loading...");
        _webView.SetShowSpinnerWhenLoading(true);
        IsLoading = true;
        _webView.Load();
        // FireHTMLScreenCreated runs right after Load and Show are called, not when loading
        // completes.
        _webView.Show();
        FireHTMLScreenCreated(_currentHtmlScreenType);
        // On a 1920x1080 screen, (int)(1920/64) = 30 and 720*30/1080 = 20, so y = 245 -
        // flexibleHeight/2 - 20. TopBarWidget gets the same offset.
        TopBar.gameObject.transform.localPosition =
            new Vector3(0,
                245f - TopBarBackgroundSprite.flexibleHeight / 2f -
                720 * (int) (UniWebViewHelper.screenWidth / _topMarginWidthDivisor) /
                UniWebViewHelper.screenHeight);
        TopBarWidget.gameObject.transform.localPosition =
            new Vector3(0,
            245f - TopBarBackgroundSprite.flexibleHeight / 2f -
            720 * (int)(UniWebViewHelper.screenWidth / _topMarginWidthDivisor) /
            UniWebViewHelper.screenHeight);
        UpdateWebViewMargins();
        TopBar.gameObject.SetActive(true);                  //Wait init Webview to enable close button
    }

    public void ShowWebView(HTMLScreenType htmlScreenType)
    {
        // Does nothing after closing, or when the request names a type other than the one the
        // current web view was created for.
        if (WebView == null || htmlScreenType != _currentHtmlScreenType)
        {
            return;
        }
        WebView.Show();
    }

    public void LogOut()
    {
        WebView_OnWebViewShouldClose(WebView);
        WebView = null;
    }

    public void FireHTMLScreenCreated(HTMLScreenType htmlScreenType)
    {
        if (HTMLScreenCreated != null) HTMLScreenCreated(htmlScreenType);
    }

    public void FireHTMLScreenClosed(HTMLScreenType htmlScreenType)
    {
        if (HTMLScreenClosed != null) HTMLScreenClosed(htmlScreenType);
    }

    /// <summary>
    /// Uses the same formulas as InsetsForScreenOreitation, so the margin getters hold values
    /// before the web view first asks for insets.
    /// </summary>
    public void UpdateWebViewMargins()
    {
        var screenWidth = UniWebViewHelper.screenWidth;
        var screenHeight = UniWebViewHelper.screenHeight;
        var contentWidth = (int) (screenHeight * 1.33f);
        var sideGap = (int) ((screenWidth - contentWidth) * 0.5f);
        _webViewTopMargin = (int) (screenWidth / _topMarginWidthDivisor);
        _webViewSideMargin = (int) (sideGap + screenWidth / _sideMarginWidthDivisor);
    }
}
