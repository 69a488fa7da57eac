// Stand-in for Unity's UI system (UnityEngine.UI): the base of everything drawn on a canvas.
// Nothing is drawn; a graphic holds its colour and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // Shared by every graphic that has no material of its own, as Unity's default UI material.
        private static Material s_DefaultMaterial;

        private Color m_Color = Color.white;
        private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (s_DefaultMaterial == null)
                    s_DefaultMaterial = new Material((Shader)null);
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        // No mesh is built, so there is nothing to rebuild.
        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
