/*
 * Draws a circular outline by copying the graphic's vertices into several concentric rings of
 * offset shadow copies, each ring of radius effectDistance scaled by ring index. The inner ring
 * gets firstSample copies, and each outer ring adds sampleIncrement more. The setters clamp their
 * values and mark the graphic's vertices dirty so the mesh is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component for making a Text or Image look like it has a circle outline.
/// </summary>
public class CircleOutline : ModifiedShadow
{
	[SerializeField]
	private int m_circleCount = 2;
	[SerializeField]
	private int m_firstSample = 4;
	[SerializeField]
	private int m_sampleIncrement = 2;
	
	public int circleCount
	{
		get { return m_circleCount; }
		set
		{
			m_circleCount = Mathf.Max(value, 1);
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}

	public int firstSample
	{
		get { return m_firstSample; }
		set
		{
			m_firstSample = Mathf.Max(value, 2);
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}

	public int sampleIncrement
	{
		get { return m_sampleIncrement; }
		set
		{
			m_sampleIncrement = Mathf.Max(value, 1);
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}
	
	public override void ModifyVertices(List<UIVertex> verts)
	{
		if (!IsActive())
			return;
		
		//total sample count = circleCount * (firstSample + (circleCount - 1) * sampleIncrement / 2)
		int totalCount = (m_firstSample * 2 + m_sampleIncrement * (m_circleCount - 1)) * m_circleCount / 2;
		int originalCount = verts.Count;

		// With circleCount 2, firstSample 4 and sampleIncrement 2, totalCount is (8 + 2) * 2 / 2 =
		// 10 (4 + 6 copies), so the list grows to originalCount * 11 vertices.
		int neededCpacity = originalCount * (totalCount + 1);
		if (verts.Capacity < neededCpacity)
			verts.Capacity = neededCpacity;
		int start = 0;
		int sampleCount = m_firstSample;
		float deltaX = this.effectDistance.x/circleCount;
		float deltaY = this.effectDistance.y/circleCount;
		for (int i = 1; i <= m_circleCount; ++i)
		{
			float x = deltaX * i;
			float y = deltaY * i;
			float deltaAngle = Mathf.PI * 2 / sampleCount;
			// Odd rings start half a step round, so their copies sit between those of the even
			// rings.
			float startAngle = (i % 2) * deltaAngle * 0.5f;
			for (int j = 0; j < sampleCount; ++j)
			{
				int extraEnd = start + originalCount;
				ApplyShadow(verts, effectColor, start, extraEnd, x * Mathf.Cos(startAngle), y * Mathf.Sin(startAngle));
				// ApplyShadow adds originalCount vertices each call, so the next block starts one
				// block later.
				start = extraEnd;
				startAngle += deltaAngle;
			}
			sampleCount += m_sampleIncrement;
		}
	}
}
