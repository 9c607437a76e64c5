namespace Assets.Scripts.Jackpot.JackpotWof
{
    /// <summary>
    /// The three jackpot wheels. The number is also the index of the wheel's jackpot in a slot's
    /// jackpot values (Minor, Major, Grand), so the order is fixed.
    /// </summary>
    public enum JackpotWofTypes
    {
        MinorWof = 0,
        MajorWof = 1,
        GrandWof = 2
    }
}
