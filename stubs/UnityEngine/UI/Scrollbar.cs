// Stand-in for Unity's UI system (UnityEngine.UI): a scrollbar; its value and handle size are
// fractions from 0 to 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        private float m_Value;
        private float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = System.Math.Clamp(value, 0f, 1f); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
