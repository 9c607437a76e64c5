// Stand-in for spine-unity's SkeletonDataAsset (the Spine runtime can't be had here): a blank asset
// known by its name.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }
}
