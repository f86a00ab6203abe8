// Stand-in for UnityEngine.UI.Scrollbar, InputField and Dropdown: they hold their values (no pop-up list, no keyboard).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        public Direction direction;

        /// <summary>
        /// includeRectLayouts is ignored; Unity would also flip the layout.
        /// </summary>
        public void SetDirection(Direction direction, bool includeRectLayouts) => this.direction = direction;
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Unlike Unity's text property, setting this raises no change event.
        /// </summary>
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] List<string> m_Options = new List<string>();
        [SerializeField] int m_Value;

        public int value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void AddOptions(List<string> options) => m_Options.AddRange(options);
    }
}
