/*
 * Holds a RectTransform layout (anchors, pivot, position offset, edge offsets and size) and
 * applies it through InitRectTransform. A zero field means "keep what the transform already has",
 * unless _withZero is passed. Kept edge and size values are copied back into the instance's own
 * fields, so each call changes the object as well as the transform.
 */
using UnityEngine;

public class UIElementIniter
{
	public Vector2 anchorMin = Vector2.zero;
	public Vector2 anchorMax = Vector2.zero;
	public Vector2 pivot = Vector2.zero;
	public Vector3 posOffset = Vector3.zero;
	
	public float left;
	public float right;
	public float top;
	public float bottom;
	
	public float width;
	public float height;
	
	public UIElementIniter()
	{
	}
	
	/// <summary>
	/// _posOffset is a Vector2 and widens to the Vector3 field with z set to 0.
	/// </summary>
	public UIElementIniter(Vector2 _anchorMin, Vector2 _anchorMax, Vector2 _pivot, Vector2 _posOffset, float _left = 0f, float _right = 0f, float _top = 0f, float _bottom = 0f, float _width = 0f, float _height = 0f)
	{
		this.anchorMin = _anchorMin;
		this.anchorMax = _anchorMax;
		this.pivot = _pivot;
		this.posOffset = _posOffset;
		this.left = _left;
		this.right = _right;
		this.top = _top;
		this.bottom = _bottom;
		this.width = _width;
		this.height = _height;
	}
	
	public void InitRectTransform(RectTransform _rectTransform, bool _withZero = false)
	{
		_rectTransform.anchorMin = ((_withZero || this.anchorMin != Vector2.zero) ? this.anchorMin : _rectTransform.anchorMin);
		_rectTransform.anchorMax = ((_withZero || this.anchorMax != Vector2.zero) ? this.anchorMax : _rectTransform.anchorMax);
		_rectTransform.pivot = ((_withZero || this.pivot != Vector2.zero) ? this.pivot : _rectTransform.pivot);
		// The offset is added to the current local position, so each call shifts the element again
		// rather than placing it.
		if (this.posOffset != Vector3.zero)
		{
			_rectTransform.localPosition += this.posOffset;
		}
		// Zero edge and size fields are filled from the transform's current offsets and sizeDelta
		// and stored here. A later call with the same instance reuses these values instead of
		// reading the new target's.
		this.left = ((_withZero || this.left != 0f) ? this.left : _rectTransform.offsetMin.x);
		this.bottom = ((_withZero || this.bottom != 0f) ? this.bottom : _rectTransform.offsetMin.y);
		this.right = ((_withZero || this.right != 0f) ? this.right : _rectTransform.offsetMax.x);
		this.top = ((_withZero || this.top != 0f) ? this.top : _rectTransform.offsetMax.y);
		this.width = ((_withZero || this.width != 0f) ? this.width : _rectTransform.sizeDelta.x);
		this.height = ((_withZero || this.height != 0f) ? this.height : _rectTransform.sizeDelta.y);
		_rectTransform.offsetMin = new Vector2(this.left, this.bottom);
		_rectTransform.offsetMax = new Vector2(this.right, this.top);
		// For fully stretched anchors (0,0)-(1,1) the size must equal offsetMax minus offsetMin.
		// With left 10, right -10, bottom 5 and top -5 this gives width -20 and height -10, so the
		// sizeDelta write below leaves the offsets just set unchanged.
		if (_rectTransform.anchorMin == Vector2.zero && _rectTransform.anchorMax == new Vector2(1f, 1f))
		{
			this.width = this.right - this.left;
			this.height = this.top - this.bottom;
		}
		_rectTransform.sizeDelta = new Vector2(this.width, this.height);
	}
}
