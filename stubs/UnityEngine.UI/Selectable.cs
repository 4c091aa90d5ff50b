// Stand-in for Unity's UnityEngine.UI controls: Selectable, Button, Toggle, InputField, Dropdown.
// A tap (OnPointerClick) acts only while the control is interactable, enabled and active in the
// hierarchy; setting a value by code fires the change event when the value changes, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// This returns only the interactable flag. Unity also turns interaction off through parent
        /// CanvasGroups, which this stub does not check.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here. Unity's Button responds only to the left button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public enum CharacterValidation { None, Integer }

        private string m_Text = "";

        public CharacterValidation characterValidation { get; set; }
        public int characterLimit { get; set; }

        // Text set by code or typed keeps only the characters the validation allows, up to the limit.
        public string text
        {
            get { return m_Text; }
            // Setting the text here fires no event, because this stub has no onValueChanged.
            // Unity's InputField invokes onValueChanged when the text is set.
            set
            {
                m_Text = "";
                foreach (var ch in value ?? "")
                {
                    if (characterLimit > 0 && m_Text.Length >= characterLimit)
                    {
                        break;
                    }
                    if (characterValidation == CharacterValidation.None || char.IsDigit(ch) || (ch == '-' && m_Text.Length == 0))
                    {
                        m_Text += ch;
                    }
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // The index of the chosen option, kept within the options.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<string> optionNames)
        {
            foreach (var name in optionNames)
            {
                options.Add(new OptionData(name));
            }
        }
    }
}
