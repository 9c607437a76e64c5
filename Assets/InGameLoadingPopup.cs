/*
 * Shows an in-game loading popup, copying only the open and close callbacks before the base open.
 */
using Assets.Dranolio.PanNavigation.Models;

public class InGameLoadingPopup : PopupView
{
    #region MonoBehaviour

    // ReSharper disable once EmptyConstructor
    public InGameLoadingPopup() { }

    #endregion

    protected override void Open(NavParams args)
    {
        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;
        base.Open(args);
    }
}
