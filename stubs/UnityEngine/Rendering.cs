// Stand-in for Unity's renderers and camera as plain data (the engine can't be had here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingLayerID { get; set; }
    }
}
