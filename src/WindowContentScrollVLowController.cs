/*
 * Stacks list tiles vertically with a fixed gap, tileOffetY, after each tile. It keeps the running
 * height that sizes the scroll content, and the last tile's height for scrolling to a tile index.
 * CalcTileOffset builds the total, ResetVarValues clears it, and RecalcContentSize applies it,
 * optionally keeping the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class WindowContentScrollVLowController : WindowContentScrollController
{
	public float tileOffetY = 0.0f;

	protected float scorllPlaceHeight = 0;

	override protected Vector2 CalcTileOffset (RectTransform _rectTransform, GameObject _uiItemTilePrefab, float _scaleTile = 1.0f)
	{
		Vector2 newTilePosition = Vector2.zero;
		newTilePosition.y = -this.scorllPlaceHeight;

		// The gap is added after every tile, the last one included. For example, two 50-high tiles
		// with a gap of 10 sit at y 0 and y -60, for a total of 120. tileLen keeps only the most
		// recent tile's height.
		this.scorllPlaceHeight += _rectTransform.sizeDelta.y + this.tileOffetY;
		this.tileLen = _rectTransform.sizeDelta.y;

		return newTilePosition;
	}

	override protected void ResetVarValues ()
	{
		base.ResetVarValues ();
		this.scorllPlaceHeight = 0;
	}

	override protected void RecalcContentSize (bool _savePosition = false)
	{
		// The normalized position is saved first, because RecalcContendHeight resets localPosition
		// to zero.
		float saveAreaPosition = 0.0f;
		ScrollRect scrollRect = scrollView.GetComponent<ScrollRect> ();
		if (scrollRect)
			saveAreaPosition = scrollRect.verticalNormalizedPosition;

		base.RecalcContentSize (_savePosition);

		RecalcContendHeight ();

		if (_savePosition && scrollRect) {
			scrollRect.verticalNormalizedPosition = saveAreaPosition;
		}
	}

	public void RecalcContendHeight ()
	{
		RectTransform contentRectTransform = (RectTransform)this.scrollPlace.transform;
		contentRectTransform.sizeDelta = new Vector2 (0.0f, 0.0f);
        contentRectTransform.localPosition = Vector3.zero;
        if (this.uiTileList.Count != 0)
			contentRectTransform.sizeDelta = new Vector2 (contentRectTransform.sizeDelta.x, this.scorllPlaceHeight);
	}

	public void SetScrollPosition(int _tileNum)
	{
		RectTransform contentRectTransform = this.scrollPlace.GetComponent<RectTransform>();
		if (contentRectTransform)
		{
			Vector2 oldPosition = contentRectTransform.localPosition;
				// Assumes every tile has the last measured height. For example, with tileLen 50
				// and a gap of 10, tile 3 gives y = 3 × 60 = 180.
				oldPosition.y = _tileNum * (this.tileLen + this.tileOffetY);
			contentRectTransform.localPosition = oldPosition;
		}
	}

}
