// Stand-in for Unity's UI system (UnityEngine.UI): a graphic that shows a string. Its size is
// worked out plainly from the text: one line of fontSize height per line of text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private Font m_Font;
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0)
                    return 0f;
                return m_Text.Split('\n').Length * m_FontSize;
            }
        }
    }
}
