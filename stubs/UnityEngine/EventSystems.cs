// Stand-in for Unity's UnityEngine.EventSystems (the engine can't be had here): the event system object,
// pointer event data and the handler interfaces. There is no pointer input; the host clicks through
// IPointerClickHandler.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        /// <summary>The enabled event system; a blank one is made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                    s_Current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        void OnEnable() => s_Current = this;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, null);

        /// <summary>There is no keyboard navigation to steer: the selection is not kept.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetLastPointerEventData(int id)
        {
            m_PointerData.TryGetValue(id, out var data);
            return data;
        }

        /// <summary>The pointer data of a touch; there is no raycast, so it points at nothing.</summary>
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            if (!m_PointerData.TryGetValue(input.fingerId, out var data))
                m_PointerData[input.fingerId] = data = new PointerEventData(EventSystem.current) { pointerId = input.fingerId };
            pressed = input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;
            data.position = input.position;
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
