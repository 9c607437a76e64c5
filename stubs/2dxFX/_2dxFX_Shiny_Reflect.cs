// Stand-in for 2DxFX's _2dxFX_Shiny_Reflect (the asset-store shader effect can't be had here): a
// placeholder component that draws nothing.
using UnityEngine;

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}
