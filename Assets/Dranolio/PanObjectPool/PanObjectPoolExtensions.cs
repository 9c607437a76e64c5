/*
 * Extension forms of the static PanObjectPoolManager calls, so callers write prefab.Spawn(parent)
 * or go.Recycle(); each passes its arguments straight to the manager.
 */
using UnityEngine;

namespace Assets.Dranolio.PanObjectPool
{
    /// <summary>
    /// PanObjectPoolManager calls written on the prefab or the spawned object.
    /// </summary>
    public static class PanObjectPoolExtensions
    {
        /// <summary>
        /// With no parent given, the copy is set under null and so lands at the scene root.
        /// </summary>
        public static GameObject Spawn(this GameObject prefab, Transform parent = null)
        {
            return PanObjectPoolManager.Spawn(prefab, parent);
        }

        public static void Recycle(this GameObject go)
        {
            PanObjectPoolManager.Recycle(go);
        }

        public static void RecycleAll(this GameObject prefab)
        {
            PanObjectPoolManager.RecycleAll(prefab);
        }
    }
}
