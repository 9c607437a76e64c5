// Stand-in for TextMesh Pro's TextMeshProUGUI (the TextMesh Pro package can't be had here): a UI text
// with an outline colour, drawn by nobody.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Text
    {
        public Color32 outlineColor { get; set; }
    }
}
