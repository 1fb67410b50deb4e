// Engine stand-in: UI controls (Button, Slider, Toggle, ToggleGroup, InputField). Renders nothing; keeps
// their values and fires their events the way the engine does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Only the field counts here, while Unity's version is also false when an enclosing
        /// CanvasGroup turns interaction off.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>A click does nothing on an inactive, disabled or non-interactable button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks, while Unity's Button reacts to
            // the left button only.
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        /// <summary>
        /// Fixed at 0 here, while Unity's Slider has a settable minValue.
        /// </summary>
        public float minValue { get { return 0f; } }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        /// <summary>Clamped to minValue..maxValue.</summary>
        public float value
        {
            get { return m_Value; }
            // No event fires on a change here, unlike Unity's Slider with its onValueChanged.
            set { Set(value); }
        }

        void Set(float input)
        {
            m_Value = Mathf.Clamp(input, minValue, m_MaxValue);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.toggles.Remove(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.toggles.Add(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>A change fires onValueChanged; in a group, the last toggle on stays on.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
                {
                    // Acts as Unity does with the group's allowSwitchOff false; this stub has no
                    // allowSwitchOff.
                    if (m_IsOn || !m_Group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable()
        {
            if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this);
        }

        void OnDisable()
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
        }

        /// <summary>A click flips isOn unless the toggle is inactive or not interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal bool AnyTogglesOn()
        {
            return toggles.Exists(t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
