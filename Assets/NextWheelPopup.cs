/*
 * Popup that copies the open and close callbacks from its navigation parameters, then opens
 * normally.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class NextWheelPopup : PopupView
{
    protected override void Open(NavParams args)
    {
        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;

        base.Open(args);
    }
}
