// Stand-in for Unity's UnityEngine.UI (the engine can't be had here): UI components as plain data with their
// events. Clicks come through IPointerClickHandler (the host's "tap").
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        /// <summary>An image asks no share of the layout's spare height.</summary>
        public float flexibleHeight => -1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color pressedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; } = new ColorBlock { pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f) };

        public Graphic targetGraphic { get; set; }

        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click on an active, interactable button raises onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;
        ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (value != null && m_IsOn)
                    value.NotifyToggleOn(this);
            }
        }

        /// <summary>Setting it raises onValueChanged when it changes; switching one on in a group switches
        /// the group's others off, and the group's last one on stays on.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value || !value && m_Group != null && !m_Group.m_SwitchingOff && m_Group.Toggles.Count(t => t.m_IsOn) == 1)
                    return;
                m_IsOn = value;
                if (value && m_Group != null)
                    m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A click on an active, interactable toggle flips it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal bool m_SwitchingOff;

        /// <summary>The toggles whose group is this one.</summary>
        internal List<Toggle> Toggles =>
            Engine.FindObjects(typeof(Toggle), true).Cast<Toggle>().Where(t => t.group == this).ToList();

        internal void NotifyToggleOn(Toggle toggle)
        {
            m_SwitchingOff = true;
            foreach (var other in Toggles)
                if (other != toggle)
                    other.isOn = false;
            m_SwitchingOff = false;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = "";
        bool m_Focused;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        [field: SerializeField]
        public Text textComponent { get; set; }

        public bool readOnly { get; set; }

        /// <summary>Setting it shows it in textComponent and raises onValueChanged when it changes.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                if (textComponent != null)
                    textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ActivateInputField() => m_Focused = true;

        /// <summary>Ends the edit: raises onEndEdit when the field had the focus.</summary>
        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }

        [field: SerializeField]
        public RectTransform fillRect { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        [field: SerializeField]
        public RectTransform content { get; set; }

        public Vector2 velocity { get; set; }

        public float horizontalNormalizedPosition { get; set; }

        public float verticalNormalizedPosition { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}

namespace UnityEngine
{
    /// <summary>Draws the UI under it; a canvas of a higher sorting order is drawn over those of lower ones.</summary>
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
