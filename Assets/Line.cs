using Assets.Scripts.Helpers;
using UnityEngine;

[System.Serializable]
// At first we defined for 5 Slot. But after 6 Slot Support we use 10.
public class Line {
    public Color color;
    public int MatchCount;
    /// <summary>
    /// The array holds ten positions, but the constructor fills only the first five. The rest stay
    /// 0.
    /// </summary>
    public int[] Slots = new int[10];
    public Line(int s0, int s1, int s2, int s3, int s4, string strColor)
    {
        Slots[0] = s0;
        Slots[1] = s1;
        Slots[2] = s2;
        Slots[3] = s3;
        Slots[4] = s4;
        color = ColorHelper.HexToColor(strColor);
    }
}
