namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// Kind of a quest task. It travels on the wire as its number, so the values are explicit and
    /// the game server uses the same ones.
    /// </summary>
    public enum TaskType
    {
        Spin = 0,
        WinFromSpin = 1,
        WinJackpot = 2,
        EarnCoins = 3,
        SpendCoins = 4,
        CollectHourlyRewards = 5,
        UnlockSlot = 6,
        ReachLevel = 7,
        Gamble = 8
    }
}
