// Stand-in for Unity's UI system (UnityEngine.UI): how a canvas scales with the screen. Nothing
// is scaled; it holds the blend between matching width and height.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }
}
