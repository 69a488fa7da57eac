/*
 * Order info window for either a passive order description or an active order in production. The
 * two Show methods set the order and mode, then DoShowWindow fills text, labels, three item
 * scrolls and buttons through InitWindowControls. Previous/next buttons walk neighbouring orders
 * of the same kind, using neighbours cached when the buttons were last initialised. For active
 * orders, Update refreshes the remaining time and status every frame. CloseWindow clears the
 * current order, so callers needing it afterwards must copy it first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowOrdersInfoController : WindowController {
	public Text windowTitleText;
	public Text orderDescriptionText;
	public Text custNameText;
	public Text productionTimeText;
	public Text productionTimeActiveText; // чтобы текст времени в активных выполнялся, а в пассивных нет
	public Text profitText;
	public Text workhopText;
	public Text orderStateText;
	public Text custNameLabel;
	public Text workshopLabel;
	public Text orderStateLabel;
	public Text expUpText;

	public Button cancelOrderButton;
	public Button acceptButton;

	public Button buyAllButton; 

	public Button nextOrderButton;
	public Button previousOrderButton;

	public GameObject machineScrollPlace;
	public GameObject emplScrollPlace;
	public GameObject materialScrollPlace;

	public Color redColorStatusText;
	private WindowContentScrollHOrderInfoController machineScrollController;
	private WindowContentScrollHOrderInfoController emplScrollController;
	private WindowContentScrollHOrderInfoController materialScrollController;

	public bool isBkp = false;

	protected OrderDescription orderDescription;
	protected OrderActiveState orderActiveState;
	protected bool isActiveOrder = false;
	protected bool windowIsInited = false;
	protected int windowTime = 0;
	protected OrderDescription nextOrderDescription;
	protected OrderDescription previousOrderDescription;
	protected OrderActiveState nextOrderActiveState;
	protected OrderActiveState previousOrderActiveState;

	public OrderDescription OrderDescription {
		get {
			return orderDescription;
		}
	}

	private static WindowOrdersInfoController instance;

	/// <summary>
	/// Windows marked isBkp are skipped; if none remain, an error is logged and null is returned
	/// and a later call searches again.
	/// </summary>
	public static WindowOrdersInfoController Instance () {	
		if (instance == null) {
			instance = Resources.FindObjectsOfTypeAll<WindowOrdersInfoController> ().ToList().Find (x => !x.isBkp);
			if (instance == null) {
				Debug.LogError ("WindowOrdersInfoController не найден");
			}
		}
		
		return instance;
	}

	protected override void ShowWindow (int _activeTabNum = 0) {
		base.ShowWindow (_activeTabNum);
		// The order info hint is shown only for passive orders.
		if (orderActiveState == null) {
			// это нужно только для пассивных заказов. Активные переключаются через кнопки next и previous
			PlayersTargetHintManager.ShowHint (PlayersTargetHintManager.HintType.OrderInfoWindowHint);
		}
	}

	public override void CloseWindow () {
		// Order list availability is refreshed before the base close runs and the order references
		// are cleared.
		WindowTileIniterOrderListAll.UpdateStateAvailableAllActive ();

		base.CloseWindow ();

		orderDescription = null;
		orderActiveState = null;
	}

	protected void InitScrollControllers () {
		// Each scroll component is fetched once, but every init gives it the current order.
		if (machineScrollController == null) {
			machineScrollController = machineScrollPlace.GetComponent <WindowContentScrollHOrderInfoController> ();
		}
		if (emplScrollController == null) {
			emplScrollController = emplScrollPlace.GetComponent <WindowContentScrollHOrderInfoController> ();
		}
		if (materialScrollController == null) {
			materialScrollController = materialScrollPlace.GetComponent <WindowContentScrollHOrderInfoController> ();
		}

		machineScrollController.orderDescription =  orderDescription;
		emplScrollController.orderDescription =  orderDescription;
		materialScrollController.orderDescription =  orderDescription;
	}

	protected bool BuyAllButtonIsActive () {
		// Buy-all needs a passive order and at least one completed order; for special offers, the
		// first machine must also be the offer's current machine or the machines must be
		// available.
		bool shouldActive = !isActiveOrder && Singleton.Instance.gameDataManager.doneOrderCounter > 0;
		
		// спецзаказы
		if (orderDescription.isSpecOffer) {
			var target = orderDescription.machineList.Keys.First ();
			shouldActive = shouldActive && (Singleton.Instance.gameDataManager.specOfferManager.IsCurrentMachine (target) || orderDescription.MachinesIsAivailable ());
		}

		return shouldActive;
	}

	protected void InitButtons () {
		cancelOrderButton.gameObject.SetActive (isActiveOrder);
		buyAllButton.gameObject.SetActive (BuyAllButtonIsActive ());
		UIManager.SetButtonInteractable (buyAllButton, true);
		acceptButton.gameObject.SetActive (!isActiveOrder);
		// Accept is shown only for passive orders and is clickable only when the order can be
		// taken.
		UIManager.SetButtonInteractable (acceptButton, orderDescription.CanTake ());

		InitPreviousNextButtons ();
	}

	/// <summary>
	/// With _clearButtonActionList false, only the cached neighbours and interactable states are
	/// refreshed and the existing click listeners are kept. With true, the listeners are rebound to
	/// the active or passive handlers for the current mode.
	/// </summary>
	protected void InitPreviousNextButtons (bool _clearButtonActionList = true) {
		if (_clearButtonActionList) {
			previousOrderButton.onClick.RemoveAllListeners ();
			nextOrderButton.onClick.RemoveAllListeners ();
		}
		if (isActiveOrder) {
			previousOrderActiveState = orderActiveState.GetPrevious ();
			nextOrderActiveState = orderActiveState.GetNext ();

			UIManager.SetButtonInteractable (previousOrderButton, previousOrderActiveState != null);
			UIManager.SetButtonInteractable (nextOrderButton, nextOrderActiveState != null);

			if (_clearButtonActionList) {
				previousOrderButton.onClick.AddListener (GoPreviousOrderActiveState);
				nextOrderButton.onClick.AddListener (GoNextOrderActiveState);
			}
		} else {
			previousOrderDescription = orderDescription.GetPrevious ();
			nextOrderDescription = orderDescription.GetNext ();
			
			UIManager.SetButtonInteractable (previousOrderButton, previousOrderDescription != null);
			UIManager.SetButtonInteractable (nextOrderButton, nextOrderDescription != null);

			if (_clearButtonActionList) {
				previousOrderButton.onClick.AddListener (GoPreviousOrderDescription);
				nextOrderButton.onClick.AddListener (GoNextOrderDescription);
			}
		}
	}
	
	public string BuildOrderDescriptionString () { 
		// The customer name appears in cyan rich text, followed by the order description.
		string str = string.Format ("<color=#00ffff>{0}: </color>{1}", orderDescription.custName, orderDescription.description);

		return str;
	}

	public void InitWindowControlsIfActive () {
		if (gameObject.activeSelf) {
			InitWindowControls ();
		}
	}
	
	public void InitWindowControls () {
		InitScrollControllers ();

		orderDescriptionText.text = BuildOrderDescriptionString ();
		custNameText.text = orderDescription.custName;
		
		// Both time texts start from the computed production time; active orders overwrite them
		// below with the time left.
		productionTimeText.text = UIManager.Int2TimeStrWithNoDays ((int)orderDescription.CalcProductionTime (orderActiveState));
		productionTimeActiveText.text = UIManager.Int2TimeStrWithNoDays ((int)orderDescription.CalcProductionTime (orderActiveState));
		profitText.text = UIManager.BuildProfitOrderTextMultiColor (orderDescription, LangManager.Translate ("LBLY0483"), true);
		expUpText.text = orderDescription.ExpUpStr ();

		// Workshop, customer and state labels appear only for active orders, while the description
		// and the static time line appear only for passive ones.
		workshopLabel.gameObject.SetActive (orderActiveState != null);
		custNameLabel.gameObject.SetActive (orderActiveState != null);
		orderStateLabel.gameObject.SetActive (orderActiveState != null);

		orderDescriptionText.gameObject.SetActive (orderActiveState == null);
		productionTimeText.transform.parent.gameObject.SetActive (orderActiveState == null);
		productionTimeActiveText.transform.parent.gameObject.SetActive (orderActiveState != null);

		if (orderActiveState != null) {
			// Time left is truncated to whole units, e.g. TotalTime 3600 and ProcessedTime 1200.5
			// give 2399.
			windowTime = (int)(orderActiveState.TotalTime - orderActiveState.ProcessedTime);

			productionTimeText.text = UIManager.Int2TimeStrWithNoDays (windowTime);
			productionTimeActiveText.text = UIManager.Int2TimeStrWithNoDays (windowTime);
			// Update later colours a non-Process status with redColorStatusText instead of Color.red.
			orderStateText.color = orderActiveState.CurStatus == OrderActiveState.Status.Process ? Color.white : Color.red; // $hardcoded
			orderStateText.text = orderActiveState.CurStatus.ToDescription ();

			WorkshopState workshop = Singleton.Instance.gameDataManager.workshopList.Find (x => x.WorkshopId == orderActiveState.WorkshopId);
			// If no workshop has this id, the workshop text keeps its previous value.
			if (workshop != null) {
				workhopText.text = workshop.WorkshopId;
			}
		}

		// Each scroll receives only the dictionary keys that are ItemDescription instances.
		machineScrollController.Init (this, CreateTabContent (orderDescription.machineList.Keys.OfType<ItemDescription>().ToList ())); 
		emplScrollController.Init (this, CreateTabContent (orderDescription.manList.Keys.OfType<ItemDescription>().ToList ())); 
		materialScrollController.Init (this, CreateTabContent (orderDescription.materialList.Keys.OfType<ItemDescription>().ToList ()));

		// Buttons come last because buy-all, accept and navigation all read the order set above.
		InitButtons ();
	}

	protected void DoShowWindow () {
		// Marks the window as initialised before its controls are filled and it is shown.
		windowIsInited = true;
		
		InitWindowControls ();
		ShowWindow (0);
	}

	public void ShowOrderInfoWindowAll (OrderDescription _orderDescription) {
		// Passive mode clears the active state and all cached neighbours; InitButtons recomputes
		// the neighbours from the new description.
		isActiveOrder = false;

		orderActiveState = null;
		orderDescription = _orderDescription;

		nextOrderDescription = null;
		previousOrderDescription = null;

		nextOrderActiveState = null;
		previousOrderActiveState = null;
		
		DoShowWindow ();
	}

	public void ShowOrderInfoWindowActive (OrderActiveState _orderActiveState) {
		isActiveOrder = true;

		orderActiveState = _orderActiveState;
		// The description shown is taken from the active order itself.
		orderDescription = _orderActiveState.OrderDescription;
		
		DoShowWindow ();
	}

	public WindowTabContentScroll CreateTabContent (List<ItemDescription> _itemList) {
		var tabContent = new WindowTabContentScrollH ();
		tabContent.scrollItemList.InitFromList<ItemDescription> (_itemList);
		// Tiles use the order-info prefab, and needReinit makes the scroll rebuild them.
		tabContent.itemPrefabType = ItemDescription.ItemPrefabType.OrderInfoItem;
		tabContent.needReinit = true;
		
		return tabContent;
	}

	public void TakeOrder () {
		// The order is copied first because CloseWindow sets orderDescription to null.
		OrderDescription descr = orderDescription;
		CloseWindow ();
		Singleton.Instance.orderManager.RunOrderSelectMode (descr);
	}

	public void CancelOrder () {
		// The window stays open; the order manager's dialog handles cancelling the current active
		// order.
		Singleton.Instance.orderManager.CancelOrderDialog (orderActiveState);	
	}

	public void CloseIfActive () {
		if (gameObject.activeSelf) {
			CloseWindow ();
		}
	}

	protected override void Update ()
	{
		base.Update ();

		// Only active orders change while open, so only their time and status are refreshed each
		// frame, with non-Process statuses coloured redColorStatusText.
		if (orderActiveState != null) {
			productionTimeActiveText.text = orderActiveState.TimeLeftStr ();
			orderStateText.color = orderActiveState.CurStatus == OrderActiveState.Status.Process ? Color.white : redColorStatusText;
			orderStateText.text = orderActiveState.CurStatus.ToDescription ();
		}
	}

	public void BuyAll4Order() {
		// грузим диалог Главного Инженера попросить все купить (за GOLD)
		MainEngineerMessageWindowController.Instance.ShowMessage (PayableServiceItemDescription.BuyAll4OrderService (orderDescription), null, true);
	}

	public void GoToWorkshop () {
		// не очень корректное продублирование проверки, но здесь она не производится, т.к. если находимся в окне Workshop, то оно перезагрузится в другом цехе (см. функцию GoToWorkshop ())
		if (orderActiveState != null && orderActiveState.WorkshopId != string.Empty) {
			Singleton.Instance.gameManager.GoToWorkshop (orderActiveState.WorkshopId, true);
		}
	}

	public void GoNextOrderDescription () {
		// Uses the neighbour cached at the last button init; a null neighbour leaves the window
		// unchanged.
		if (nextOrderDescription != null) {
			// если в какой-то момент меду нажатиями кнопок следующий заказ исчез - боьше отображать некого и окошко даже не обновится т.к. IF в функции проверка
			ShowOrderInfoWindowAll (nextOrderDescription);
		}	
	}
	
	public void GoPreviousOrderDescription () {
		if (previousOrderDescription != null) {
			// если в какой-то момент меду нажатиями кнопок следующий заказ исчез - боьше отображать некого и окошко даже не обновится т.к. IF в функции проверка
			ShowOrderInfoWindowAll (previousOrderDescription);
		}	
	}

	public void GoNextOrderActiveState () {
		// этот индикатор нужно обновлять первым т.к. в hight level обычно идет зависимость
		InitPreviousNextButtons (false);

		// ShowOrderInfoWindowActive reaches InitButtons, which rebinds the listeners and
		// recomputes the neighbours for the new order.
		if (nextOrderActiveState != null) {
			// если в какой-то момент меду нажатиями кнопок следующий заказ исчез - боьше отображать некого и окошко даже не обновится т.к. IF в функции проверка
			ShowOrderInfoWindowActive (nextOrderActiveState);
		}	
	}

	public void GoPreviousOrderActiveState () {
		// этот индикатор нужно обновлять первым т.к. в hight level обычно идет зависимость
		InitPreviousNextButtons (false);
		
		if (previousOrderActiveState != null) {
			// если в какой-то момент меду нажатиями кнопок следующий заказ исчез - боьше отображать некого и окошко даже не обновится т.к. IF в функции проверка
			ShowOrderInfoWindowActive (previousOrderActiveState);
		}	
	}
}
