/*
 * Shows a configurable message popup with a header, body text and up to two buttons, each with a
 * click action taken from the open parameters. Open copies texts, actions, an optional header
 * colour and the callbacks from GeneralInfoParams onto the view, partly before and partly after
 * the base open. Listeners are added in OnEnable and removed in OnDisable, so each enabled period
 * holds one listener per button. A click plays the shared button sound and then runs the stored
 * action; the popup does not close itself on a click.
 */
using System;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GeneralInfoPopup : PopupView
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

    public string DirectionUrl { get; set; }

    public bool IsCloseable;

    // ReSharper disable once EmptyConstructor
    public GeneralInfoPopup() { }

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
        // args must be a GeneralInfoParams; for any other NavParams type this cast throws.
        var parameters = (GeneralInfoParams)args;
        IsCloseable = parameters.IsCloseable;
        SetCloseButtonVisibility(false);

        // The header keeps its current colour unless the parameters ask for a change.
        if (parameters.ChangeHeaderTextColor)
            HeaderText.color = parameters.HeaderTextColor;

        // Button2 is hidden when it has no action; the check further down shows its parent only
        // when Button2Text is set as well.
        if (parameters.Button2Action != null)
        {
            SetCloseButtonVisibility(false);
            Button2Text.text = parameters.Button2Text;
            Button2Action = parameters.Button2Action;
        }
        else
            Button2.gameObject.SetActive(false);

        // Button1 is always given a text and an action here, even when Button1Action is null.
        Button1Text.text = parameters.Button1Text;
        Button1Action = parameters.Button1Action;

        if (string.IsNullOrEmpty(parameters.Button2Text) || parameters.Button2Action == null)
            Button2Text.transform.parent.gameObject.SetActive(false);
        else
            Button2Text.transform.parent.gameObject.SetActive(true);

        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;

        base.Open(args);

        // The header and body texts are written only after base.Open has run.
        HeaderText.text = parameters.Header;
        MainText.text = parameters.MainText;
        ButtonText.text = parameters.Button2Text;
    }

    /// <summary>
    /// The click sound plays before the action, so it starts even when the action closes the popup.
    /// </summary>
    private void Button1Click()
    {
        AudioController.Instance.GeneralButtonAudioSource.Play();

        Button1Action.Invoke();
    }

    private void Button2Click()
    {
        AudioController.Instance.GeneralButtonAudioSource.Play();

        Button2Action.Invoke();
    }
}
