/*
 * Int-backed enum of two request kinds: sending a coin or an invitation.
 */
namespace SlotExtraLibrary.Models.OpenGraph
{
    public enum FacebookRequestTypes : int
    {
        SendACoin = 0,
        SendInvitation = 1
    }
}
