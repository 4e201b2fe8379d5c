// Stand-in for the engine's UnityEngine.UI controls (Selectable, Button, Toggle, Slider), for the
// game's scripts to build and run without the engine. A tap reaches them through
// EventSystems.PointerInput, which calls OnPointerClick as the engine's input module would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The graphic the control tints; when none was set, the Graphic on the same
        /// object (as the engine's editor assigns it when the control is added).</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null && gameObject != null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>interactable, and no enclosing CanvasGroup turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.AllowsInteraction(transform);
        }

        /// <summary>Active in the hierarchy and enabled.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>Raises onClick, only while active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn = true;
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Setting a different value raises onValueChanged with it.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>Flips isOn, only while active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue = 0f;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers = false;
        private float m_Value = 0f;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        /// <summary>Kept within minValue..maxValue (rounded when wholeNumbers); a change raises
        /// onValueChanged with the new value.</summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get
            {
                if (m_MinValue == m_MaxValue)
                    return 0f;
                return Mathf.Clamp01((m_Value - m_MinValue) / (m_MaxValue - m_MinValue));
            }
            set { Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value)); }
        }

        private void Set(float input)
        {
            float lo = Mathf.Min(m_MinValue, m_MaxValue);
            float hi = Mathf.Max(m_MinValue, m_MaxValue);
            float v = Mathf.Clamp(input, lo, hi);
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (v == m_Value)
                return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public Vector2 referenceResolution = new Vector2(800, 600);
        /// <summary>0 matches the screen width, 1 its height.</summary>
        public float matchWidthOrHeight = 0f;
    }
}
