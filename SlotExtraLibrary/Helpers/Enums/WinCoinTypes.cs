/*
 * Byte-backed enum of sources of won coins, with lowercase names valued 0 to 4.
 */
namespace SlotExtraLibrary.Helpers.Enums
{
    public enum WinCoinTypes : byte
    {
        gamble          = 0,
        bet             = 1,
        piggybank       = 2,
        wof             = 3,
        mini_game       = 4
    }
}
