/// <summary>
/// The splash animations SplashController shows.
/// </summary>
public enum SplashType
{
    None,
    WinSplash,
    FiveInRow,
    FreeSpin,
    FreeSpinEnd,
    BonusGameStart,
    BonusGameEnd,
    Jackpot
}
