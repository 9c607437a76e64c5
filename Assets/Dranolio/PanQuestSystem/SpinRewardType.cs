namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Spin outcome a WinFromSpin task counts. It travels on the wire as its number, so the values
    /// are explicit and the game server uses the same ones.
    /// </summary>
    public enum SpinRewardType
    {
        BigWin = 0,
        MegaWin = 1,
        HugeWin = 2,
        ExxtraWin = 3,
        Bonus = 4,
        FiveInRow = 5,
        FreeSpins = 6
    }
}
