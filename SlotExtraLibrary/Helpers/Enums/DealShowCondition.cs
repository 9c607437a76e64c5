/*
 * Byte-backed enum of triggers for showing a deal, with None as zero.
 */
namespace SlotExtraLibrary.Helpers.Enums
{
    public enum DealShowCondition : byte
    {
        None = 0,
        Register = 1,
        Login = 2,
        LevelUp = 3
    }
}
