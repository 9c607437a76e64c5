// Stand-in for Unity's renderers and camera as plain data (the engine can't be had here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public Material sharedMaterial
        {
            get => material;
            set => material = value;
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingLayerID { get; set; }

        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
}
