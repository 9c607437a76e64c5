namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// The kinds of moment SocialController can share.
    /// </summary>
    public enum OpenGraphTypes
    {
        LevelUp,
        BigWin,
        UnlockedSlot,
        Jackpot,
        BonusGame,
        Gamble,
        WOF
    }
}
