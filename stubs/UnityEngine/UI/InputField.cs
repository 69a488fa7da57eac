// Stand-in for Unity's UI system (UnityEngine.UI): a text field; a player's typing is setting
// its text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
