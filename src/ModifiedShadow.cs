using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component for making a Text or Image look like it has a shadow.
/// </summary>
public class ModifiedShadow : Shadow
{
	/// <summary>
	/// Copies the mesh into a pooled triangle-stream list and lets subclasses edit it. The mesh is
	/// rebuilt from that list and the list is returned to the pool.
	/// </summary>
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;
		
		var verts = ListPool<UIVertex>.Get();
		vh.GetUIVertexStream(verts);
		
		ModifyVertices(verts);
		
		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
		ListPool<UIVertex>.Release(verts);
	}
	
	/// <summary>
	/// Does nothing here; subclasses add vertices.
	/// </summary>
	public virtual void ModifyVertices(List<UIVertex> verts)
	{
	}
}
