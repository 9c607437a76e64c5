/*
 * Byte-backed enum of places a deal may appear, with Anywhere as zero.
 */
namespace SlotExtraLibrary.Helpers.Enums
{
    public enum DealShowLocations : byte
    {
        Anywhere = 0,
        Lobby = 1,
        Game = 2,
        Store = 3
    }
}
