using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class CameraExtensions
    {
        /// <summary>
        /// Stops the camera from drawing the given layer.
        /// </summary>
        public static void LayerCullingHide(this Camera camera, int layer)
        {
            camera.cullingMask &= ~(1 << layer);
        }
    }
}
