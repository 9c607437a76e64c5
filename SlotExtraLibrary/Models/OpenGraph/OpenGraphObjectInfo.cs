/*
 * Pairs a FacebookActionTypes verb with the FacebookAssociatedObjects value it acts on.
 */
namespace SlotExtraLibrary.Models.OpenGraph
{
    public class OpenGraphObjectInfo
    {
        public FacebookActionTypes FacebookActionType { get; set; }
        public FacebookAssociatedObjects FacebookAssociatedObject { get; set; }
    }
}
