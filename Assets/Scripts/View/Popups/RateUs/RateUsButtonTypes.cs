namespace Assets.Scripts.View.Popups.RateUs
{
    /// <summary>
    /// What a rate-us button does; each RateUsButtonsClick carries one and RateUsPopup switches on
    /// it.
    /// </summary>
    public enum RateUsButtonTypes
    {
        Yes,
        No,
        Rate,
        NotNow,
        Never,
        SendMail,
        Close
    }
}
