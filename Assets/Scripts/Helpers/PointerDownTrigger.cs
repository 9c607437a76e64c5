using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Passes the pointer-down of its object on to PointerDown.
    /// </summary>
    public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        public event Action<BaseEventData> PointerDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (PointerDown != null)
            {
                PointerDown(eventData);
            }
        }
    }
}
