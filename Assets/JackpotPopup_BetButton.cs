/*
 * Raises one static event, shared by every bet button, carrying the clicked button's ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JackpotPopup_BetButton : MonoBehaviour
{
    public int ButtonID;

    public Text BetText;

    public static Action<int> BetButtonClickedEvent;

    public void BetButtonClick()
    {
        if (BetButtonClickedEvent != null)
        {
            BetButtonClickedEvent(ButtonID);
        }
    }

    public void SetBetAmount(long betAmount)
    {
        // "n0" gives group separators and no decimals, so 1234567 becomes "1,234,567" under an
        // English culture.
        BetText.text = betAmount.ToString("n0");
    }
}
