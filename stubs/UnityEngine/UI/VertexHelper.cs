// Stand-in for Unity's UI system (UnityEngine.UI): the mesh of a graphic as vertices and triangles,
// as mesh effects see it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        // Fills the stream with three vertices per triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_Indices)
                stream.Add(m_Vertices[index]);
        }

        // Adds the vertices; each run of three is a triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int first = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            for (int i = 0; i < verts.Count - verts.Count % 3; i++)
                m_Indices.Add(first + i);
        }
    }
}
