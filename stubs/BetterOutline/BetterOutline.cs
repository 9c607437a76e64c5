// Stand-in for the BetterOutline text outline effect script (a UI plugin; nothing is drawn here).
using UnityEngine;

public class BetterOutline : MonoBehaviour
{
}
