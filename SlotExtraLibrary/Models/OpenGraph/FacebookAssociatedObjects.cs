/*
 * Int-backed enum of lowercase object names that an action can refer to.
 */
namespace SlotExtraLibrary.Models.OpenGraph
{
    public enum FacebookAssociatedObjects : int
    {
        level = 0,
        slot_machine = 1,
        mini_game = 2,
        coin = 3
    }
}
