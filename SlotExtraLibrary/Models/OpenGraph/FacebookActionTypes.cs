/*
 * Int-backed enum of action verbs valued 0 to 4, such as Reach or Spend.
 */
namespace SlotExtraLibrary.Models.OpenGraph
{
    public enum FacebookActionTypes : int
    {
        Reach = 0,
        Unlock = 1,
        Play = 2,
        Win = 3,
        Spend = 4
    }
}
