/*
 * Forwards a click on this object's UI Button as a shared static event carrying ButtonType; Start
 * needs a Button component on the same object.
 */
using System;
using Assets.Scripts.View.Popups.RateUs;
using UnityEngine;
using UnityEngine.UI;

public class RateUsButtonsClick : MonoBehaviour
{
    public RateUsButtonTypes ButtonType;
    public static Action<RateUsButtonTypes> ButtonClickedEvent;

    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(ButtonClick);
    }

    private void ButtonClick()
    {
        if (ButtonClickedEvent != null)
        {
            ButtonClickedEvent(ButtonType);
        }
    }
}
