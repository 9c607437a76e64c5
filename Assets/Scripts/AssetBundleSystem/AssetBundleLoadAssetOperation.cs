using System.Collections;
using UnityEngine;

namespace Assets.Scripts.AssetBundleSystem
{
    /// <summary>
    /// A running asset load, to be yielded from a coroutine; GetAsset gives the asset once it has
    /// ended (null while loading or when the asset is of another type).
    /// </summary>
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        private readonly IEnumerator _load;

        private Object _asset;

        internal AssetBundleLoadAssetOperation(IEnumerator load)
        {
            _load = load;
        }

        public object Current
        {
            get { return _load.Current; }
        }

        /// <summary>
        /// The load's last step hands over the asset.
        /// </summary>
        public bool MoveNext()
        {
            if (!_load.MoveNext())
            {
                return false;
            }

            if (_load.Current is Object)
            {
                _asset = (Object)_load.Current;
                return false;
            }
            return true;
        }

        public void Reset()
        {
        }

        public T GetAsset<T>() where T : Object
        {
            return _asset as T;
        }
    }
}
