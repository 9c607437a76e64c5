// Stand-in for Unity Standard Assets' Blur image effect (the standard assets can't be had here): a
// placeholder camera component that draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
