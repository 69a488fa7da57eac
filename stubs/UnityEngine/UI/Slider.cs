// Stand-in for Unity's UI system (UnityEngine.UI): a slider whose value stays between its
// minimum and maximum; a change of its value tells the listeners.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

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

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float old = m_Value;
            m_Value = System.Math.Max(m_MinValue, System.Math.Min(m_MaxValue, input));
            if (m_Value != old)
                onValueChanged.Invoke(m_Value);
        }
    }
}
