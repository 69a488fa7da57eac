// Stand-in for Unity's UI system (UnityEngine.UI): effects that change a graphic's mesh, and the
// shadow and outline built on them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                    m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; }
        }

        // Puts one shadow copy of the mesh under it.
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        // Copies verts[start..end) to the end of the list, and turns the originals into the
        // shadow: moved by (x, y) and in the shadow colour, its alpha scaled by the vertex's own.
        // The copies, added later, are drawn over the shadow.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex vertex = verts[i];
                verts.Add(vertex);

                Vector3 position = vertex.position;
                position.x += x;
                position.y += y;
                vertex.position = position;

                Color32 shadowColor = color;
                shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
                vertex.color = shadowColor;
                verts[i] = vertex;
            }
        }
    }

    public class Outline : Shadow
    {
    }
}
