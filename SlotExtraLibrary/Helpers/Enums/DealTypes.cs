/*
 * Byte-backed enum of deal kinds, with Common as the zero default.
 */
namespace SlotExtraLibrary.Helpers.Enums
{
    public enum DealTypes : byte
    {
        Common = 0,
        LevelUp = 1,
        Date = 2,
        Login = 3
    }
}
