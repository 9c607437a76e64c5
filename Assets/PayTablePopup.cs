/*
 * Opens the pay table as a popup, copying both open and close callbacks from the navigation
 * parameters before the base open runs.
 */
using Assets.Dranolio.PanNavigation.Models;

public class PayTablePopup : PopupView
{
    protected override void Open(NavParams args)
    {
        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;
        base.Open(args);
    }
}
