/*
 * Puts a mesh one sorting order above its parent sprite, on the same sorting layer, once at Start.
 */
using UnityEngine;

public class TextRenderer : MonoBehaviour
{
    public SpriteRenderer ParentSpriteRenderer;
    public MeshRenderer MeshRenderer;

    private void Start()
    {
        MeshRenderer.sortingLayerID = ParentSpriteRenderer.sortingLayerID;
        MeshRenderer.sortingOrder = ParentSpriteRenderer.sortingOrder + 1;
    }
}
