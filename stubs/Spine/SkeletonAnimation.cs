// Stand-in for spine-unity's SkeletonAnimation (the Spine runtime can't be had here): a placeholder
// that sits beside a MeshRenderer, keeps its data asset and the animation set on it, and draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public float timeScale = 1f;

        private AnimationState _state;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        /// <summary>
        /// Created by Initialize.
        /// </summary>
        public AnimationState state
        {
            get { return _state; }
        }

        /// <summary>
        /// Sets up a fresh animation state for the current data asset (again when overwrite is set).
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            _state = new AnimationState();
        }

        private void Awake()
        {
            if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
            Initialize(false);
        }
    }
}
