/*
 * Data holder for a request name, its description and an action paired with the object it acts on.
 */
namespace SlotExtraLibrary.Models.OpenGraph
{
    public class FacebookRequestOpenGraph
    {
        public string RequestName { get; set; }

        public string RequestDesc { get; set; }

        public OpenGraphObjectInfo FacebookAction { get; set; }
    }
}
