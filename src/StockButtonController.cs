/*
 * Moves a tile between two heights depending on whether specOfferTile is active, checking every
 * frame and moving only when that state changes.
 */
using UnityEngine;

public class StockButtonController : MonoBehaviour
{
	//типы позиций плитки
	public enum TilePosType
	{
		Top, Bot
	};

	public RectTransform	rectTransform;
	public GameObject		specOfferTile;

	/// <summary>
	/// Starts as Top, the enum default, so if the offer tile is active on the first frame no move
	/// happens.
	/// </summary>
	protected TilePosType	currentPosType;
	protected Vector2		topPos = new Vector2(70.8f, 195f);
	protected Vector2		botPos = new Vector2(70.8f, 30f);

	//получить тип позиции плитки
	public TilePosType GetCurrentPosType()
	{
		return (specOfferTile.activeSelf) ? TilePosType.Top : TilePosType.Bot;
	}

	//получить позицию плитки из типа
	public Vector2 GetPostByCurrentType()
	{
		// Keeps the tile's current x and takes only y: 195 from topPos when the offer tile is
		// active, 30 from botPos when not.
		Vector2 tmpPos = new Vector2(rectTransform.anchoredPosition.x, topPos.y);

		if (currentPosType == TilePosType.Bot)
		{
			tmpPos.y = botPos.y;
		}

		return tmpPos;
	}

	//получить позицию плитки
	public Vector2 GetCurrentPos()
	{
		Vector2 tmpPos = topPos;

		if (!specOfferTile.activeSelf)
		{
			tmpPos = botPos;
		}

		return tmpPos;
	}

	void Start ()
	{

	}
	
	void Update ()
	{
		TilePosType tmpNewPosType = GetCurrentPosType();

		if(currentPosType != tmpNewPosType)
		{
			currentPosType = tmpNewPosType;
			rectTransform.anchoredPosition = GetPostByCurrentType();
		}

	}
}
