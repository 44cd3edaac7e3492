// Stand-in for the Unity UI (UnityEngine.UI): buttons, toggles, sliders and input fields that hold state and fire their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable unless switched off here or by a CanvasGroup above it.
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // What a click does (the host's click command may call it): nothing while inactive or not interactable.
        public void Press()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                {
                    return;
                }
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_minValue;
        private float m_maxValue = 1f;
        private float m_value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public bool wholeNumbers { get; set; }

        public float minValue
        {
            get { return m_minValue; }
            set
            {
                m_minValue = value;
                Set(m_value);
            }
        }

        public float maxValue
        {
            get { return m_maxValue; }
            set
            {
                m_maxValue = value;
                Set(m_value);
            }
        }

        public float value
        {
            get { return wholeNumbers ? Mathf.Round(m_value) : m_value; }
            set { Set(value); }
        }

        // Clamped to the range (and rounded for whole numbers); the event fires only on a change.
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_minValue, m_maxValue);
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_value == v)
            {
                return;
            }
            m_value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_text = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? "";
                if (m_text == v)
                {
                    return;
                }
                m_text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
            }
        }

        // Leaving the field ends the edit, as pressing Enter or clicking elsewhere does.
        public void DeactivateInputField()
        {
            if (!isFocused)
            {
                return;
            }
            isFocused = false;
            onEndEdit.Invoke(m_text);
        }

        public void OnSelect(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }
    }
}
