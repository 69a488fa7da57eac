// Stand-in for Unity's UI system (UnityEngine.UI): the base of the controls a player can use.
// Nothing is tinted on screen; a change of state is passed to DoStateTransition.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }

        // Unity's defaults: white when normal, grey and half transparent when disabled.
        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.normalColor = Color.white;
                block.disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5f);
                return block;
            }
        }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation,
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4,
        }

        private bool m_Interactable = true;
        private Transition m_Transition = Transition.ColorTint;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private SpriteState m_SpriteState;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        // The target graphic; a control added without one takes the Image on its own object, as
        // the editor does when the control is added.
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Image>();
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }

        // Nothing is drawn, so there is no tint or sprite to change here.
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }
    }
}
