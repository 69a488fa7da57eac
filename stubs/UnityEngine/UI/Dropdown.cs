// Stand-in for Unity's UI system (UnityEngine.UI): a drop-down list; its value is the index of
// the chosen option; a change of it tells the listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            private string m_Text;

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged = new DropdownEvent();

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; Set(m_Value); }
        }

        // Kept within the options; 0 when there are none.
        public int value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        private void Set(int input)
        {
            int old = m_Value;
            m_Value = System.Math.Max(0, System.Math.Min(m_Options.Count - 1, input));
            if (m_Value != old)
                onValueChanged.Invoke(m_Value);
        }
    }
}
