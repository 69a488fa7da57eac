/*
 * Loads customer orders into itemList, then reads three semicolon-separated element files that
 * attach machines, materials and staff to those orders. Each element row is routed by kind to a
 * parser. The parser builds the order id with Id2OrderId, resolves the element in the matching
 * repository and adds it with its quantity, or hides the order if the row is unusable. The public
 * methods filter the loaded orders by stop list, player level and fame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class OrderItemRepository : ItemRepository
{
	public enum OrderElement
	{
		[EnumDisplayTxt("LBLY0275")]
		Machine,
		[EnumDisplayTxt("LBLY0276")]
		Empl,
		[EnumDisplayTxt("LBLY0277")]
		Material
	}

	public const string REPOSITORY_FILE_NAME = "Orders";

	public const string ORDER_MACHINES_FILE_NAME = "OrderMachines";

	public const string ORDER_MATERIALS_FILE_NAME = "OrderMaterials";

	public const string ORDER_EMPLS_FILE_NAME = "OrderEmpls";

	public const string REPOSITORY_PATH = "OrdersRepository/";

	public OrderItemRepository()
	{
		// Orders must be loaded first, because each element row looks up its order with FindOrder
		// and drops the row if the order is absent. These paths are written as literals rather
		// than built from REPOSITORY_PATH and the file-name constants, so renaming a constant does
		// not change what is read.
		ReadFromFile();
		ReadOrderElements("OrdersRepository/OrderMachines", OrderElement.Machine);
		ReadOrderElements("OrdersRepository/OrderMaterials", OrderElement.Material);
		ReadOrderElements("OrdersRepository/OrderEmpls", OrderElement.Empl);
	}

	protected void ReadOrderElements(string _fileName, OrderElement _orderElement)
	{
		// Any exception stops the rest of the file and only logs the file name. A missing resource
		// makes Resources.Load return null and fails on textAsset.bytes, and a row with too few
		// columns fails in its parser. Rows handled before the failure stay attached.
		try
		{
			TextAsset textAsset = Resources.Load<TextAsset>(_fileName);
			StreamReader streamReader = new StreamReader(new MemoryStream(textAsset.bytes));
			while (!streamReader.EndOfStream)
			{
				string[] array = streamReader.ReadLine().Split(';');
				switch (_orderElement)
				{
				case OrderElement.Machine:
					AddMachine2Order(array);
					break;
				case OrderElement.Empl:
					AddEmpl2Order(array);
					break;
				case OrderElement.Material:
					AddMaterial2Order(array);
					break;
				}
			}
		}
		catch
		{
			Debug.Log(string.Format("Ошибка чтения файла {0}", _fileName));
		}
	}

	protected ItemDescription FindElement(string _elementId, OrderElement _orderElement)
	{
		ItemDescription result = null;
		switch (_orderElement)
		{
		case OrderElement.Machine:
			result = Singleton.Instance.machineItemRepository.Find(_elementId, true);
			break;
		case OrderElement.Material:
			result = Singleton.Instance.materialItemRepository.Find(_elementId, true);
			break;
		case OrderElement.Empl:
			result = ManDescription.Find(_elementId, true);
			break;
		}
		return result;
	}

	/// <summary>
	/// The element kind must match the one given to FindElement, because the item is cast to that
	/// kind's description type; a mismatch throws InvalidCastException.
	/// </summary>
	protected void AddOrderElement2List(OrderDescription _orderDescription, ItemDescription _itemDescription, int _qty, OrderElement _orderElement)
	{
		switch (_orderElement)
		{
		case OrderElement.Machine:
			_orderDescription.machineList.Add((MachineDescription)_itemDescription, _qty);
			break;
		case OrderElement.Material:
			_orderDescription.materialList.Add((MaterialDescription)_itemDescription, _qty);
			break;
		case OrderElement.Empl:
			_orderDescription.manList.Add((ManDescription)_itemDescription, _qty);
			break;
		}
	}

	/// <summary>
	/// If the order is missing, the row is ignored. A quantity of zero or less, or an element id
	/// FindElement cannot resolve, sets the order's visible flag to false instead of adding
	/// anything. Elements added to that order by earlier rows remain.
	/// </summary>
	protected void AddElement2Oder(string _orderId, string _elementId, int _qty, OrderElement _orderElement)
	{
		string orderId = _orderId;
		string elementId = _elementId;
		int qty = _qty;
		OrderDescription orderDescription = FindOrder(orderId);
		ItemDescription arg = FindElement(elementId, _orderElement);
		if (qty <= 0)
		{
			if (orderDescription != null)
			{
				orderDescription.visible = false;
			}
		}
		else if (orderDescription != null)
		{
			if (arg != null)
			{
				AddOrderElement2List(orderDescription, arg, qty, _orderElement);
			}
			else
			{
				orderDescription.visible = false;
			}
		}
	}

	protected void AddMachine2Order(string[] _values)
	{
		// Machine rows use column 0 for the order number, column 3 for the machine id and column 4
		// for the quantity; columns 1 and 2 are not read.
		string orderId = Id2OrderId(StrValue(_values[0]));
		string elementId = StrValue(_values[3]);
		int qty = IntValue(_values[4]);
		AddElement2Oder(orderId, elementId, qty, OrderElement.Machine);
	}

	protected void AddEmpl2Order(string[] _values)
	{
		string orderId = Id2OrderId(StrValue(_values[0]));
		string text = StrValue(_values[1]);
		int num = IntValue(_values[2]);
		int qty = IntValue(_values[3]);
		// The staff id is the column 1 text followed by Singleton.Int2Str of the column 2 number
		// minus one. A row with 1 in column 2 therefore appends Int2Str(0).
		text += Singleton.Int2Str(num - 1);
		AddElement2Oder(orderId, text, qty, OrderElement.Empl);
	}

	protected void AddMaterial2Order(string[] _values)
	{
		string orderId = Id2OrderId(StrValue(_values[0]));
		string elementId = StrValue(_values[1]);
		int qty = IntValue(_values[2]);
		AddElement2Oder(orderId, elementId, qty, OrderElement.Material);
	}

	public override string GetReposFileName()
	{
		return "OrdersRepository/Orders";
	}

	/// <summary>
	/// Prefixes the raw id, so "7" becomes "OrderId_7". Order rows and element rows both pass
	/// through this method, which is what lets them match.
	/// </summary>
	public static string Id2OrderId(string _id)
	{
		return string.Format("OrderId_{0}", _id);
	}

	public override void CreateItemFromFileLine(string[] _values)
	{
		// Columns 0 to 9 are required; a shorter row throws IndexOutOfRangeException. Columns 10
		// to 12 are optional, and when absent, isSpecOffer, famePercent and currencyType keep the
		// values OrderDescription gives them.
		OrderDescription orderDescription = new OrderDescription(Id2OrderId(StrValue(_values[0])));
		orderDescription.playerLvl = IntValue(_values[1]);
		orderDescription.custName = LangManager.Translate(StrValue(_values[2]));
		orderDescription.description = LangManager.Translate(StrValue(_values[3]));
		orderDescription.expUp = IntValue(_values[4]);
		orderDescription.profitRUB = FloatValue(_values[5]);
		orderDescription.profitGold = FloatValue(_values[6]);
		orderDescription.qtyOrdered = FloatValue(_values[7]);
		orderDescription.produceId = ProduceItemRepository.Id2ProduceId(StrValue(_values[8]));
		orderDescription.oneOff = BoolValue(_values[9]);
		if (_values.Length >= 11)
		{
			orderDescription.isSpecOffer = BoolValue(_values[10]);
		}
		if (_values.Length >= 12)
		{
			orderDescription.famePercent = FloatValue(_values[11]);
		}
		if (_values.Length >= 13)
		{
			orderDescription.currencyType = (OrderDescription.CurrencyType)IntValue(_values[12]);
		}
		itemList.Add(orderDescription);
	}

	public OrderDescription FindOrder(string _orderId, bool _showError = true)
	{
		return (OrderDescription)Find(_orderId, _showError);
	}

	public List<ItemDescription> GetWhiteList()
	{
		List<ItemDescription> list = new List<ItemDescription>();
		if (Singleton.Instance.IsGameDataManagerNotNull())
		{
			// When the game data manager exists, GetWhiteList and GetStopList split the orders on
			// whether their ItemId is in ordersStopList, so each order lands in exactly one list.
			// When it does not exist, both return an empty list.
			list.AddRange(itemList.FindAll((ItemDescription x) => !Singleton.Instance.gameDataManager.ordersStopList.Contains(x.ItemId)));
		}
		return list;
	}

	public List<ItemDescription> GetStopList()
	{
		List<ItemDescription> list = new List<ItemDescription>();
		if (Singleton.Instance.IsGameDataManagerNotNull())
		{
			list.AddRange(itemList.FindAll((ItemDescription x) => Singleton.Instance.gameDataManager.ordersStopList.Contains(x.ItemId)));
		}
		return list;
	}

	public List<OrderDescription> GetAvailableOrders()
	{
		// Unlike GetOrders4Lvl, this also requires famePercent to be at most the factory's Fame:
		// an order with famePercent 30 is left out at Fame 25. Both methods exclude one-off
		// orders.
		return itemList.OfType<OrderDescription>().ToList().FindAll((OrderDescription x) => !x.oneOff && Singleton.Instance.gameDataManager.playerState.Lvl >= x.playerLvl && x.IsSpecOfferVisible() && x.famePercent <= Singleton.Instance.gameDataManager.factoryState.Fame);
	}

	public List<OrderDescription> GetOrders4Lvl()
	{
		return itemList.OfType<OrderDescription>().ToList().FindAll((OrderDescription x) => !x.oneOff && x.playerLvl <= Singleton.Instance.gameDataManager.playerState.Lvl && x.IsSpecOfferVisible());
	}
}
