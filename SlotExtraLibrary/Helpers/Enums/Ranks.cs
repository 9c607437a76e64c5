/*
 * Byte-backed enum of eleven ranks valued 0 to 10, from Bronze to RoyalDiamond.
 */
namespace SlotExtraLibrary.Helpers.Enums
{
    public enum Ranks : byte
    {
        Bronze = 0,
        Silver = 1,
        Gold = 2,
        Platinum = 3,
        Emerald = 4,
        Sapphire = 5,
        Ruby = 6,
        Pearl = 7,
        Topaz = 8,
        Diamond = 9,
        RoyalDiamond = 10
    }
}
