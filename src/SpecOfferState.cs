/*
 * Base state for special offers. It stores the offered item's id and reloads that item's
 * description when it is missing or after a language change. It runs for 345600 seconds (4 days)
 * unless an assigned manager supplies the remaining time.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class SpecOfferState : SceneObjectState
{
	public const string SCENEOBJECTID_PREFIX = "SpecOfferState_";
	public const float TOTAL_TIME = 3600f * 24f * 4f;    //4 days

	protected string offerItemId;

	[NonSerialized]
	protected ItemDescription offerItemDescription;

	[NonSerialized]
	protected int langChangeNum = 0;

	//активный менеджер, тикающий данный спец. оффер
	public SpecOfferManager specOfferManager = null;

	protected SpecOfferState(string _itemId, ItemDescription _offerItemDescription)
		: base(_itemId)
	{
		// The constructor keeps both the id, which is serialized, and the description, which is
		// not.
		offerItemId = _offerItemDescription.ItemId;
		offerItemDescription = _offerItemDescription;
		totalTime = TOTAL_TIME;
	}

	public string OfferItemId
	{
		get
		{
			return offerItemId;
		}
	}

	public ItemDescription OfferItemDescription
	{
		get
		{
			if (offerItemDescription == null || langChangeNum != LangManager.Instance.ChangeCounter)
			{
				offerItemDescription = AllItemsRepository.Instance.itemList.Find(x => x.ItemId == offerItemId);
				langChangeNum = LangManager.Instance.ChangeCounter;
			}
			return offerItemDescription;
		}
	}

	public override string SceneObjectIdPrefix()
	{
		return SCENEOBJECTID_PREFIX;
	}

	public override int TimeLeftInt()
	{
		var ret = 0;
		// When a SpecOfferManager is attached, its time left is used instead of totalTime minus
		// processedTime.
		if (specOfferManager != null)
		{
			ret = specOfferManager.TimeLeftInt();
		}
		else
		{
			ret = base.TimeLeftInt();
		}
		return ret;
	}
}
