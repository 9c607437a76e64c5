using System;

namespace Assets.Scripts
{
    /// <summary>
    /// One bit of WindowSemaphore for each kind of window; NotEngagedWithAnyAction masks them all.
    /// </summary>
    [Flags]
    public enum WindowSemaphoreFlags
    {
        Popup = 1,
        Splash = 2,
        Jackpot = 4,
        BonusGame = 8,
        FreeSpin = 16,
        NotEngagedWithAnyAction = Popup | Splash | Jackpot | BonusGame | FreeSpin
    }
}
