using System.Collections.Generic;
using UnityEngine;

namespace BE
{
    /// <summary>
    /// Builds each reel's pool of symbol objects. Awake stores the last one in the static
    /// instance, so it must wake before the reels, and after SlotGame has matched the symbols to
    /// their prefabs.
    /// </summary>
    public class BEObjectPool : MonoBehaviour
    {
        public static BEObjectPool instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// One inactive copy of every symbol prefab for each place on the reel (rows plus the hidden
        /// top one), as children of the reel, so that any symbol can fill every place at once.
        /// The pool is keyed by prefab.
        /// </summary>
        public Dictionary<GameObject, List<GameObject>> RegisterReel(UISGReel reel)
        {
            var pool = new Dictionary<GameObject, List<GameObject>>();
            var slotMachine = SlotGame.Instance.SlotMachine;

            foreach (var symbol in slotMachine.SymbolList)
            {
                if (pool.ContainsKey(symbol.prfab)) continue;

                var objects = new List<GameObject>();
                for (var i = 0; i < slotMachine.RowCount + 1; i++)
                {
                    var symbolObject = Instantiate(symbol.prfab);
                    symbolObject.transform.SetParent(reel.transform);
                    symbolObject.SetActive(false);
                    objects.Add(symbolObject);
                }
                pool.Add(symbol.prfab, objects);
            }

            return pool;
        }
    }
}
