/*
 * Sends the game's custom analytics events through Unity Analytics. Each public event method
 * either builds a small dictionary from its own arguments or attaches a player-state snapshot from
 * BuildDefaultEventData. That snapshot asks GetValueByKey for seven fixed keys, which read money,
 * level, workshop, machine, repairer and finished-order counts from the shared Singleton managers.
 * Every event goes through SendCustomEvent, which makes the Analytics call and logs a failure
 * instead of throwing it. Callers reach the component through the lazily found static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class AnalyticsController : MonoBehaviour
{
	public const string LVL_UP_CUSTOM_EVENT_NAME = "PlayerLvlUp";
	public const string BUY_SPECOFFER_EVENT_NAME = "BuySpecOffer";
	public const string DO_RESEARCH_EVENT_NAME = "DoResearch";
	public const string BUY_ALL_FOR_ORDER_EVENT_NAME = "BuyAllForOrder";
	public const string BUY_MATERIAL_EVENT_NAME = "BuyMaterial";
	public const string PAY_SALARY_ALL_EVENT_NAME = "PaySalaryAll";
	public const string START_NEW_GAME_EVENT_NAME = "StartNewGame";

	/// <summary>
	/// These key strings are both the parameter names in the sent payload and the selectors
	/// GetValueByKey switches on. The last two constants are value strings that go with the
	/// BoughtFrom key.
	/// </summary>
	public const string PLAYER_GOLD_KYE_NAME		= "PlayerGold";
	public const string PLAYER_RUB_KYE_NAME			= "PlayerRub";
	public const string PLAYER_LVL_KEY_NAME			= "PlayerLvl";
	public const string WORKSHOP_COUNT_KEY_NAME		= "WorkshopCount";
	public const string MACHINES_COUNT_KEY_NAME		= "MachinesCount";
	public const string REPAIRERS_COUNT_KEY_NAME	= "RepairersCount";
	public const string DONE_ORDERS_COUNT_KEY_NAME	= "DoneOrdersCount";
	public const string ITEM_NAME_KEY_NAME			= "ItemName";
	public const string CURRENCY_KEY_NAME			= "Currency";
	public const string COUNTER_KEY_NAME			= "Counter";
	public const string BUY_MATERIAL_FROM_KEY_NAME		= "BoughtFrom";
	public const string BUY_MATERIAL_FROM_SPECIFICATION	= "Specification";
	public const string BUY_MATERIAL_FROM_SHOP			= "Shop";

	private static AnalyticsController instance;
	private static Dictionary<string, int> mp;

	public static AnalyticsController Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed component as false, so the lookup also
			// runs again after the cached object is destroyed.
			if (!instance)
			{
				try
				{
					// FindObjectsOfTypeAll also returns inactive objects. If there are none,
					// indexing [0] throws, the empty catch swallows it, and Instance returns null,
					// so callers must cope with null.
					instance = Resources.FindObjectsOfTypeAll<AnalyticsController>()[0];
				}
				catch
				{}
			}
			return instance;
		}
	}

	/// <summary>
	/// Returns the current value for one key as a boxed object and never throws. An unknown key
	/// yields the text "Unknown key error". Any exception while reading game state yields text
	/// naming the key: a failing read of "PlayerLvl" gives "CATCH GetValueByKey(PlayerLvl)". A
	/// payload value can therefore be a string where a number was expected.
	/// </summary>
	public object GetValueByKey(string _key)
	{
		try
		{
			switch(_key)
			{
			case PLAYER_GOLD_KYE_NAME:
					return	Singleton.Instance.gameDataManager.playerState.MoneyGold;
			case PLAYER_RUB_KYE_NAME:
					return	Singleton.Instance.gameDataManager.playerState.MoneyRUB;
			case PLAYER_LVL_KEY_NAME:
					return	Singleton.Instance.gameDataManager.playerState.Lvl;
			case WORKSHOP_COUNT_KEY_NAME:
					return	Singleton.Instance.gameDataManager.workshopList.Count;
			case MACHINES_COUNT_KEY_NAME:
					return	MachineManager.CountMachines();
			case REPAIRERS_COUNT_KEY_NAME:
					return	Singleton.Instance.hrManager.CalcAllEmpl(true, ManState.ManType.Repairer);
			case DONE_ORDERS_COUNT_KEY_NAME:
					return	Singleton.Instance.gameDataManager.doneOrderCounter;
			default:
					return	"Unknown key error";
			}
		}
		catch
		{
			return	string.Format("CATCH GetValueByKey({0})", _key);
		}
	}

	/// <summary>
	/// Keys are queried in list order, and an empty list gives an empty payload. Dictionary.Add
	/// throws on a repeated key and nothing catches it here, so the list must not contain
	/// duplicates.
	/// </summary>
	public Dictionary<string, object> BuildEventData(List<string> _keys)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		foreach(string key in _keys)
		{
			eventData.Add(key, GetValueByKey(key));
		}
		return eventData;
	}

	/// <summary>
	/// Snapshot of the seven player-state values that most events attach.
	/// </summary>
	public Dictionary<string, object> BuildDefaultEventData()
	{
		return	BuildEventData(new List<string>(){	
													PLAYER_GOLD_KYE_NAME,
													PLAYER_RUB_KYE_NAME,
													PLAYER_LVL_KEY_NAME,
													WORKSHOP_COUNT_KEY_NAME,
													MACHINES_COUNT_KEY_NAME,
													REPAIRERS_COUNT_KEY_NAME,
													DONE_ORDERS_COUNT_KEY_NAME});
	}

	public void LvlUpCustomEvent()
	{
		SendCustomEvent(LVL_UP_CUSTOM_EVENT_NAME, BuildDefaultEventData());
	}

	public void BuySpecOferEvent(ItemDescription _itemDescription)
	{
		// Only items flagged isSpecOffer produce an event; for any other item the call sends
		// nothing.
		if (_itemDescription.isSpecOffer)
		{
			String eventName = BUY_SPECOFFER_EVENT_NAME;
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add(ITEM_NAME_KEY_NAME, _itemDescription.ItemId);

			SendCustomEvent(eventName, eventData);
		}
	}

	public void DoResearchEvent(ResearchDescription _researchDescription, Singleton.Currency _currency)
	{
		String eventName = DO_RESEARCH_EVENT_NAME;
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add(ITEM_NAME_KEY_NAME, _researchDescription.ItemId);
		// The currency enum is sent as its name text.
		eventData.Add(CURRENCY_KEY_NAME, _currency.ToString());

		SendCustomEvent(eventName, eventData);
	}

	/// <summary>
	/// Закупка всех материалов для заказа
	/// </summary>
	public void BuyAll4OrderEvent()
	{
		SendCustomEvent(BUY_ALL_FOR_ORDER_EVENT_NAME, BuildDefaultEventData());
	}

	public void BuyMaterialEvent(string _buyFromParm)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add(BUY_MATERIAL_FROM_KEY_NAME, _buyFromParm);
		SendCustomEvent(BUY_MATERIAL_EVENT_NAME, eventData);
	}

	/// <summary>
	/// Что бы суммировать зарплату по счетчику COUNTER_KEY_NAME
	/// </summary>
	public void PaySalaryAllEvent()
	{
		String eventName = PAY_SALARY_ALL_EVENT_NAME;

		Dictionary<string, object> eventData = new Dictionary<string, object>();
		// The payload carries only the Counter key, and its value is that same Counter text.
		eventData.Add(COUNTER_KEY_NAME, COUNTER_KEY_NAME);
		SendCustomEvent(eventName, eventData);
	}

	public void StartNewGameEvent()
	{
		SendCustomEvent(START_NEW_GAME_EVENT_NAME, BuildDefaultEventData());
	}

	public void ShownRewardedAdvert(Singleton.Currency _currency)
	{
	}

	/// <summary>
	/// Event feedback game
	/// </summary>
	/// <param name="_rating">Integer value in the range from 1 to 10.</param>
	public void FeedbackGameEvent(int _rating)
	{
		try
		{
			String eventName = "FeedbackNEW";

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("Rating", _rating);

			SendCustomEvent(eventName, eventData);
		}
		catch
		{
			Debug.LogError("AnalyticsController.FeedbackGameEvent() error");
		}
	}

	/// <summary>
	/// This method and the ones that follow up to StockGameEvent differ only in event name, and
	/// each attaches the default snapshot.
	/// </summary>
	public void ClearAllBoxesGameEvent()
	{
		SendCustomEvent("ClearAllBoxes", BuildDefaultEventData());
	}

	public void RepairAllMachinesGameEvent()
	{
		SendCustomEvent("RepairAllMachines", BuildDefaultEventData());
	}

	public void FastRepairMachineGameEvent()
	{
		SendCustomEvent("FastRepairMachine", BuildDefaultEventData());
	}

	public void OverhaulMachineGameEvent()
	{
		SendCustomEvent("OverhaulMachine", BuildDefaultEventData());
	}

	public void DonateGameEvent(string _productId)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("ProductId", _productId);
		SendCustomEvent("Donate", eventData);
	}

	public void FirstWindowIsClosedEvent()
	{
		SendCustomEvent("FirstWindowIsClosed", BuildDefaultEventData());
	}

	public void StockGameEvent()
	{
		SendCustomEvent("Stock", BuildDefaultEventData());
	}

	/// <summary>
	/// Unlike DoResearchEvent, the currency arrives here as a string and is sent unchanged,
	/// alongside an integer amount.
	/// </summary>
	public void BadOrderEvent(string _orderId, string _currency, int _amount)
	{
		try
		{
			String eventName = "BadOrder";

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("OrderId", _orderId);
			eventData.Add(CURRENCY_KEY_NAME, _currency);
			eventData.Add("Amount", _amount);
			SendCustomEvent(eventName, eventData);
		}
		catch
		{
			Debug.LogError("AnalyticsController.BadOrderEvent() error");
		}
	}

	public void CurrentLanguage(string _language)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("Language", _language);
		SendCustomEvent("CurrentLanguage", eventData);
	}

	public void BadLanguageLabel(string _languageLabel)
	{
		try
		{
			string eventName = "BadLanguageLabel";

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("Label", _languageLabel);

			SendCustomEvent(eventName, eventData);
		}
		catch
		{
			Debug.LogError("AnalyticsController.BadLanguageLabel() error");
		}
	}

	public void FraudEvent(string _type)
	{
		try
		{
			string eventName = "FraudEvent";

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("EventType", _type);

			SendCustomEvent(eventName, eventData);
		}
		catch
		{
			Debug.LogError("AnalyticsController.FraudEvent() error");
		}
	}

	/// <summary>
	/// The four totals are computed by the caller and sent unchanged as floats.
	/// </summary>
	public void CalcBalanceStatsAnalytics(float _profitRub, float _spendRub, float _profitGold, float _spendGold)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("ProfitRub", _profitRub);
		eventData.Add("SpendRub", _spendRub);
		eventData.Add("ProfitGold", _profitGold);
		eventData.Add("SpendGold", _spendGold);
		SendCustomEvent("BalanceStats", eventData);
	}

	public void TakeAllOrdersEvent()
	{
		SendCustomEvent("TakeAllOrders", BuildDefaultEventData());
	}

	/// <summary>
	/// Every event passes through this method. Exceptions from Analytics.CustomEvent are logged and
	/// swallowed, so a failed send does not propagate to the gameplay code that raised the event.
	/// </summary>
	protected void SendCustomEvent(string _eventName, Dictionary<string, object> _eventData)
	{
		try
		{
			UnityEngine.Analytics.Analytics.CustomEvent(_eventName, _eventData);
		}
		catch
		{
			Debug.LogError("Ошибка отправки статистики SendCustomEvent()");
		}
	}
}
