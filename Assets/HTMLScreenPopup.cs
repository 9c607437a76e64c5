/*
 * Shows a popup over the HTML screen and closes both together. The close method shuts the top
 * popup first, then tells the HTML screen it was closed and deactivates it.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;

public class HTMLScreenPopup : PopupView
{
    #region MonoBehaviour

    // ReSharper disable once EmptyConstructor
    public HTMLScreenPopup() { }

    #endregion

    protected override void Open(NavParams args)
    {
        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;
        base.Open(args);
    }

    public void CloseHtmlScreenDialog()
    {
        Nav.Popup.Close();
        GameController.Instance.HtmlScreen.CloseButtonClicked();
        GameController.Instance.HtmlScreen.gameObject.SetActive(false);
    }
}
