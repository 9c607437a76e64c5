/*
 * Shows a header, body text and up to two action buttons, each running a caller-supplied Action
 * after the click sound. Click listeners are added on enable and removed on disable, so each
 * enabled period has one listener per button. Open copies button texts and actions from
 * ScrollInfoParams before base.Open and sets the header and body text after it.
 */
using Assets.Dranolio.PanNavigation.Models;
using System;
using UnityEngine.UI;

public class ScrollInfoPopup : PopupView
{
    public Text HeaderText;
    public Text MainText;
    public Text ButtonText;
    public Button Button1;
    public Button Button2;
    public Text Button1Text;
    public Text Button2Text;
    public Action Button1Action;
    public Action Button2Action;
    public bool IsCloseable;
    public string DirectionUrl { get; set; }

    private void OnEnable()
    {
        Button1.onClick.AddListener(Button1Click);
        Button2.onClick.AddListener(Button2Click);
    }

    private void OnDisable()
    {
        Button1.onClick.RemoveListener(Button1Click);
        Button2.onClick.RemoveListener(Button2Click);
    }

    protected override void Open(NavParams args)
    {
        // The args must be ScrollInfoParams or this cast throws.
        var parameters = (ScrollInfoParams)args;
        IsCloseable = parameters.IsCloseable;
        SetCloseButtonVisibility(false);

        if (parameters.ChangeHeaderTextColor)
        {
            HeaderText.color = parameters.HeaderTextColor;
        }

        if (parameters.Button2Action != null)
        {
            SetCloseButtonVisibility(false);
            Button2Text.text = parameters.Button2Text;
            Button2Action = parameters.Button2Action;
        }
        else
        {
            // Without a second action this button is hidden, and Button2Action keeps whatever it
            // held from an earlier open.
            Button2.gameObject.SetActive(false);
        }

        Button1Text.text = parameters.Button1Text;
        // Button1Click calls this action without a null check, so the params must supply one
        // whenever the first button can be clicked.
        Button1Action = parameters.Button1Action;

        // The second button shows only with both its text and its action.
        if (string.IsNullOrEmpty(parameters.Button2Text) || parameters.Button2Action == null)
        {
            Button2Text.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Button2Text.transform.parent.gameObject.SetActive(true);
        }
        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;
        base.Open(args);

        HeaderText.text = parameters.Header;
        MainText.text = parameters.MainText;
        ButtonText.text = parameters.Button2Text;
    }

    private void Button1Click()
    {
        AudioController.Instance.GeneralButtonAudioSource.Play();
        Button1Action();
    }

    private void Button2Click()
    {
        AudioController.Instance.GeneralButtonAudioSource.Play();
        Button2Action();
    }
}
