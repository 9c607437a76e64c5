/*
 * Makes two protected pointer lookups of Unity's StandaloneInputModule callable from other code;
 * each wrapper only forwards its arguments and returns the base result.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class StandaloneInputModuleExtended : StandaloneInputModule
    {
        public PointerEventData GetLastPointerEventDataPublic(int id)
        {
            return GetLastPointerEventData(id);
        }

        public PointerEventData GetTouchPointerEventDataPublic(Touch input, out bool pressed, out bool released)
        {
            return GetTouchPointerEventData(input, out pressed, out released);
        }
    }
}
