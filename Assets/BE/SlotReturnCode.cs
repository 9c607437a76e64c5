namespace BE
{
    /// <summary>
    /// What SpinController.Spin answers. Success and Ok are one value under two names, so a
    /// caller testing either one takes the success branch.
    /// </summary>
    public enum SlotReturnCode
    {
        Success,
        Ok = Success,
        InSpin,
        NoGold
    }
}
