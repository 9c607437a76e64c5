using System.Collections.Generic;
using UnityEngine;

namespace Assets.Dranolio.PanObjectPool
{
    /// <summary>
    /// Keeps inactive copies of prefabs for reuse. Spawn takes a kept copy (or makes a new one
    /// when none is left); Recycle puts a spawned copy back, inactive, under the pool's object.
    /// </summary>
    public class PanObjectPoolManager : MonoBehaviour
    {
        private static PanObjectPoolManager _instance;

        private readonly Dictionary<GameObject, Stack<GameObject>> _pooledObjects = new Dictionary<GameObject, Stack<GameObject>>();

        private readonly Dictionary<GameObject, GameObject> _spawnedObjects = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// Creates its own host object on first use and keeps it across scene loads.
        /// </summary>
        private static PanObjectPoolManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("_PanObjectPool");
                    _instance = go.AddComponent<PanObjectPoolManager>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Makes sure at least count inactive copies of the prefab wait in the pool.
        /// </summary>
        public static void CreatePool(GameObject prefab, int count)
        {
            var pool = Instance.GetPool(prefab);
            while (pool.Count < count)
            {
                var go = Instantiate(prefab, Instance.transform);
                go.SetActive(false);
                pool.Push(go);
            }
        }

        public static GameObject Spawn(GameObject prefab, Transform parent)
        {
            var pool = Instance.GetPool(prefab);
            GameObject go = null;
            while (go == null && pool.Count > 0)
            {
                // A kept copy may have been destroyed with a scene it was moved into.
                go = pool.Pop();
            }

            if (go == null)
            {
                go = Instantiate(prefab);
            }

            go.transform.SetParent(parent, false);
            go.SetActive(true);
            Instance._spawnedObjects[go] = prefab;
            return go;
        }

        /// <summary>
        /// An object that did not come from Spawn is destroyed.
        /// </summary>
        public static void Recycle(GameObject go)
        {
            GameObject prefab;
            if (!Instance._spawnedObjects.TryGetValue(go, out prefab))
            {
                Destroy(go);
                return;
            }

            Instance._spawnedObjects.Remove(go);
            go.SetActive(false);
            go.transform.SetParent(Instance.transform, false);
            Instance.GetPool(prefab).Push(go);
        }

        public static void RecycleAll(GameObject prefab)
        {
            var spawned = new List<GameObject>();
            foreach (var pair in Instance._spawnedObjects)
            {
                if (pair.Value == prefab)
                {
                    spawned.Add(pair.Key);
                }
            }

            foreach (var go in spawned)
            {
                if (go == null)
                {
                    Instance._spawnedObjects.Remove(go);
                    continue;
                }
                Recycle(go);
            }
        }

        private Stack<GameObject> GetPool(GameObject prefab)
        {
            Stack<GameObject> pool;
            if (!_pooledObjects.TryGetValue(prefab, out pool))
            {
                pool = new Stack<GameObject>();
                _pooledObjects.Add(prefab, pool);
            }
            return pool;
        }
    }
}
