// Stand-in for Unity's UI system (UnityEngine.UI): a drop-down list; its value is the index of
// the chosen option.
using System;
using System.Collections.Generic;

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
            m_Value = System.Math.Max(0, System.Math.Min(m_Options.Count - 1, input));
        }
    }
}
