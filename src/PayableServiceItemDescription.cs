/*
 * Builds and carries out paid services offered in the shop and in the main-engineer message
 * window. Each static factory builds one instance for a ServiceType. It sets the gold or RUB
 * price, the experience reward and the translated description from the game state at that moment:
 * broken machines, salary debt, ready orders or workshops with profit. The *MEMessage helpers pass
 * a freshly built instance to MainEngineerMessageWindowController.ShowMessage, so the price shown
 * matches the state when the message opens. A button wired by AddListenerBuyButton calls DoBuy,
 * which picks a Do* method by Type. Most Do* methods follow the same order: ValidateBuy, apply the
 * effect, CommitBuyTrans with the negated price and expUp, then close windows and send analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using TMTAssets.EasyMobileMinimap;
using System;

public class PayableServiceItemDescription : ItemDescription {
	/// <summary>
	/// Overhaul prices are fractions of the machine's own purchase price. For example, priceGold
	/// 100 gives 50 gold, or 90 gold on a spec offer, and priceRUB 1000 gives 800 RUB.
	/// </summary>
	public const float OVERHAUL_PRICE_FACTOR_RUB = 0.8f;
	public const float OVERHAUL_PRICE_FACTOR_GOLD = 0.5f;
	public const float OVERHAUL_PRICE_FACTOR_SPECOFFER = 0.9f;
	/// <summary>
	/// Despite its name, this 1-gold price is used by BuyAll, ClearAllBoxes and FastRepairMachine;
	/// GetAllProfit prices by workshop count instead.
	/// </summary>
	public const int GET_ALL_PROFIT_PRICE_GOLD = 1;
	public const int SALARY_SERVICE_EMPL_FACTOR = 5;
	public const int BUY_ALL_EXP_UP = 10;
	/// <summary>
	/// Each value's name becomes the base item id through ToString in the constructor, and its
	/// EnumDisplayTxt key becomes the tile text through ToDescription.
	/// </summary>
	public enum ServiceType {
		[EnumDisplayTxt("LBLY0213")]  BuyAll,
		[EnumDisplayTxt("LBLY0214")]  AcceleratorWorkshop,
		[EnumDisplayTxt("LBLY0215")]  PayAllSalary,
		[EnumDisplayTxt("LBLY0216")]  ClearAllBoxes,
		[EnumDisplayTxt("LBLY0217")]  RepairAllMachines,
		[EnumDisplayTxt("LBLY0218")]  MainEngineerPremium,
		[EnumDisplayTxt("LBLY0219")]  FastRepairMachine,
		[EnumDisplayTxt("LBLY0220")]  OverhaulMachine,
		[EnumDisplayTxt("LBLY0221")]  OverhaulMachineRUB,
		[EnumDisplayTxt("LBLY0222")]  GetAllProfit,
		[EnumDisplayTxt("LBLY0223")]  GetAllOrders,
	}
	/// <summary>
	/// Set only by BuyAll4OrderService; DoBuy casts it to OrderDescription for the BuyAll case.
	/// </summary>
	protected ItemDescription itemDescription;
	public const string RESOURCES_PATH_MACHINE_ICONS = "PayableServiceIcons/";
	/// <summary>
	/// Set by the FastRepairMachine, OverhaulMachine and OverhaulMachineRUB factories; their Do*
	/// methods and FullIconFileName dereference it, so those types need it set.
	/// </summary>
	public MachineState machineStateOfService;
	protected ServiceType type;
	/// <summary>
	/// Static cache shared by all instances and filled on first access through the property below.
	/// </summary>
	protected static ResearchState mainEngineerPremiumResearchState;
	
	public PayableServiceItemDescription(ServiceType _type) : base(_type.ToString()) {
		type = _type;
		tileTxt = _type.ToDescription();//initializing the name of shop tile. 
	}
	
	/// <summary>
	/// Searches researchList for the PremiumMainEngineer research and caches it. If none is found,
	/// the field stays null, every caller must handle null, and the search runs again on each
	/// access.
	/// </summary>
	public static ResearchState MainEngineerPremiumResearchState {
		get {
			if (mainEngineerPremiumResearchState == null) {
				mainEngineerPremiumResearchState = Singleton.Instance.gameDataManager.researchList.Find((x) => (x.ResearchType == ResearchDescription.ResearchType.PremiumMainEngineer));
			}
			return mainEngineerPremiumResearchState;
		}
	}

	public ServiceType Type {
		get { return type; }
	}

	public override string ResourcesPath() {
		return RESOURCES_PATH_MACHINE_ICONS;
	}

	/// <summary>
	/// Some types borrow another item's icon. MainEngineerPremium uses the research icon when that
	/// research exists. FastRepairMachine builds a RepairAllMachines instance, which scans the
	/// machine list, and uses its icon. OverhaulMachineRUB uses the OverhaulMachine icon for its
	/// machine.
	/// </summary>
	public override string FullIconFileName() {
		string result = base.FullIconFileName();
		if (Type == ServiceType.MainEngineerPremium) {
			if (MainEngineerPremiumResearchState != null) {
				result = MainEngineerPremiumResearchState.ResearchDescription.FullIconFileName();
			} 
		} else if (Type == ServiceType.FastRepairMachine) {
			result = RepairAllMachines().FullIconFileName();
		} else if (Type == ServiceType.OverhaulMachineRUB) {
			result = OverhaulMachine(machineStateOfService).FullIconFileName();
		}
		return result;
	}

	/// <summary>
	/// Performs no purchase and reports success; the real effects of these services run through
	/// DoBuy.
	/// </summary>
	public override bool BuyMethod(Singleton.Currency _currency) {
		bool result = true;
		return result;
	}
	
	/// <summary>
	/// The shop-tile path only validates the purchase and then calls the BuyMethod above, so it
	/// applies no service effect.
	/// </summary>
	public override void AddShopTileButtonListeners(UnityEngine.UI.Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency) {
		_button.onClick.AddListener(
			() => {
				if (Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0407"))) {
					BuyMethod(_currency);
				}
			});
	}

	public void AddListenerBuyButton(UnityEngine.UI.Button _button, SceneObjectState _sceneObjectState, Singleton.Currency _currency, WindowController _parentWindow) {
		_button.onClick.AddListener(
			() => {
				DoBuy(_sceneObjectState, _currency, _parentWindow);
			});
	}
	
	/// <summary>
	/// Casts depend on Type: AcceleratorWorkshop needs _sceneObjectState to be a WorkshopState, and
	/// BuyAll needs itemDescription. Several branches ignore _currency and always charge gold,
	/// while PayAllSalary goes straight to hrManager without ValidateBuy here.
	/// </summary>
	public void DoBuy(SceneObjectState _sceneObjectState, Singleton.Currency _currency, WindowController _parentWindow) {
		switch (Type) {
		case ServiceType.AcceleratorWorkshop:
			BuyAccelerateConstructingWorkshop((WorkshopState)_sceneObjectState, _currency, _parentWindow);
			break;
		case ServiceType.BuyAll:
			BuyAll4Order.Run((OrderDescription)itemDescription, this);
			break;
		case ServiceType.PayAllSalary:
			Singleton.Instance.hrManager.PaySalaryAll();
			break;
		// Because && short-circuits, the research's gold BuyMethod runs only when the research
		// exists. The window closes and the tutorial message shows only if that purchase succeeded
		// and the window is currently active.
		case ServiceType.MainEngineerPremium:
			//	if worker buys premium immediately
			if (MainEngineerPremiumResearchState != null && MainEngineerPremiumResearchState.ResearchDescription.BuyMethod(Singleton.Currency.Gold) && MainEngineerMessageWindowController.Instance.gameObject.activeSelf) {
				MainEngineerMessageWindowController.Instance.CloseWindow();
				//tutorial
				InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0421"));
			}
			break;
		case ServiceType.ClearAllBoxes:
			DoClearAllBoxes();
			break;
		case ServiceType.RepairAllMachines:
			DoRepairAllMachines();
			break;
		case ServiceType.FastRepairMachine:
			DoFastRepairMachine();
			break;
		case ServiceType.OverhaulMachine:
			DoOverhaulMachine();
			break;
		case ServiceType.OverhaulMachineRUB:
			DoOverhaulMachineRUB(_currency);
			break;
		case ServiceType.GetAllProfit:
			DoGetAllProfit(_currency);
			break;
		case ServiceType.GetAllOrders:
			DoGetAllOrders(_currency);
			break;
		}
	}

	/// <summary>
	/// Returns false only when validation fails. Otherwise it clears the broken flag, charges gold
	/// and closes both the engineer window and the machine-state window. It then reports analytics
	/// and checks whether the reliability player target can activate.
	/// </summary>
	public bool DoFastRepairMachine() {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, Singleton.Currency.Gold, LangManager.Translate("LBLY0422"))) {
			return false;
		}
		machineStateOfService.SetBrokeValue(false);
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -PriceValue(Singleton.Currency.Gold), expUp);
		MainEngineerMessageWindowController.Instance.CloseWindow();
		WindowMachineStateController.Instance().CloseWindow();
		//analytics
		AnalyticsController.Instance.FastRepairMachineGameEvent();
		//players target
		PlayersTargetEduState_Reliability.ActivateIfReady();
		return result;
	}

	/// <summary>
	/// Same sequence as fast repair, but it calls Overhaul and closes only the main-engineer
	/// window.
	/// </summary>
	public bool DoOverhaulMachine() {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, Singleton.Currency.Gold, LangManager.Translate("LBLY0422"))) {
			return false;
		}
		machineStateOfService.Overhaul();
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -PriceValue(Singleton.Currency.Gold), expUp);
		MainEngineerMessageWindowController.Instance.CloseWindow();
		//analytics
		AnalyticsController.Instance.OverhaulMachineGameEvent();
		return result;
	}

	public bool DoRepairAllMachines () {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, Singleton.Currency.Gold, LangManager.Translate("LBLY0422"))) {
			return false;
		}
		// Repairs every machine that is broken at purchase time, while the price was fixed from
		// the broken count when this instance was built.
		foreach (MachineState machineState in Singleton.Instance.machineManager.GetMachineList().FindAll((x) => x.IsBroken)) {
			if (machineState.IsBroken) {
				machineState.SetBrokeValue(false);
			}
		}
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -PriceValue(Singleton.Currency.Gold), expUp);
		MainEngineerMessageWindowController.Instance.CloseWindow();
		//analytics
		AnalyticsController.Instance.RepairAllMachinesGameEvent();
		return result;
	}

	public bool DoClearAllBoxes() {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, Singleton.Currency.Gold, LangManager.Translate("LBLY0422"))) {
			return false;
		}
		// Empties only boxes that are full, product and trash checked separately; partly filled
		// boxes are left as they are.
		foreach (MachineState machineState in Singleton.Instance.machineManager.GetMachineList()) {
			if (machineState.BoxIsFull(MachineController.BoxType.Product)) {
				machineState.ClearBox(MachineController.BoxType.Product);
			}
			if (machineState.BoxIsFull(MachineController.BoxType.Trash)) {
				machineState.ClearBox(MachineController.BoxType.Trash);
			}
		}
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -PriceValue(Singleton.Currency.Gold), expUp);
		MainEngineerMessageWindowController.Instance.CloseWindow();
		//analytics
		AnalyticsController.Instance.ClearAllBoxesGameEvent();
		return result;
	}

	/// <summary>
	/// A workshop already constructed only gets an info dialog and is not charged. Otherwise the
	/// purchase is validated in the chosen currency, the workshop is marked constructed and
	/// charged, and the parent window closes. After that, player targets are reprocessed and the
	/// workshop price tags are recalculated.
	/// </summary>
	public void BuyAccelerateConstructingWorkshop(WorkshopState _workshopState, Singleton.Currency _currency, WindowController _parentWindow) {
		if (_workshopState.isConstructed) {
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0423"), LangManager.Translate("LBLY0424"));
		} else {
			if (Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0425"))) {
				_workshopState.isConstructed = true;
				Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), expUp);
				_parentWindow.CloseWindow();
				PlayersTargetState.ProcessAll();
				WorkshopItemRepository.RecalcPrice(true);//puts the price tag on the map to the state when we buy this service.
			}
		}
	}

	/// <summary>
	/// Price comes from WorkshopItemRepository at build time; the reward is a fixed 60 exp.
	/// </summary>
	public static PayableServiceItemDescription AccelerateConstructingWorkshopService() {
		return new PayableServiceItemDescription(ServiceType.AcceleratorWorkshop){
			priceGold = WorkshopItemRepository.AcceleratorWorkshopPriceGold,
			expUp = 60,
			description = LangManager.Translate("LBLY0426")
		};
	}

	public static PayableServiceItemDescription BuyAll4OrderService(OrderDescription _orderDescription) {
		return new PayableServiceItemDescription(ServiceType.BuyAll) {
			priceGold = GET_ALL_PROFIT_PRICE_GOLD,
			expUp = BUY_ALL_EXP_UP,
			description = LangManager.Translate("LBLY0427"),
			itemDescription = _orderDescription
		};
	}

	public static PayableServiceItemDescription PayAllSalaryService() {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.PayAllSalary);  
		// Price is ceil(total salary debt / PayAllSalaryPrice). For example, a debt of 2500 with
		// PayAllSalaryPrice 1000 gives ceil(2.5) = 3 gold and 3 exp, and zero debt gives 0.
		result.priceGold = Mathf.Ceil((float)Singleton.Instance.hrManager.CountAllEmplsSalaryDebt() / (float)StockManager.Instance.PayAllSalaryPrice);
		result.expUp = (int)result.priceGold;
		result.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0428"), StockManager.Instance.PayAllSalaryPrice, LangManager.Translate("LBLY0429"));
		return result;
	}

	public static PayableServiceItemDescription ClearAllBoxes() {
		return new PayableServiceItemDescription(ServiceType.ClearAllBoxes){ 
			priceGold = GET_ALL_PROFIT_PRICE_GOLD,
			expUp = 5,
			description = LangManager.Translate("LBLY0430")
		};
	}
	
	public static PayableServiceItemDescription RepairAllMachines() {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.RepairAllMachines);
		// One gold per broken machine and three exp per machine: 4 broken machines give 4 gold and
		// 12 exp.
		int brokenCount = Singleton.Instance.machineManager.GetMachineList().FindAll((x) => (x.IsBroken)).Count;
		result.priceGold = brokenCount;
		result.expUp = 3 * brokenCount;
		result.description = LangManager.Translate("LBLY0431");
		return result;
	}

	public static PayableServiceItemDescription FastRepairMachine(MachineState _machineState) {
		return new PayableServiceItemDescription(ServiceType.FastRepairMachine) {
			priceGold = GET_ALL_PROFIT_PRICE_GOLD,
			expUp = 5,
			machineStateOfService = _machineState,
			description = string.Format(LangManager.Translate("LBLY0432"))
		};
	}
	
	public static PayableServiceItemDescription OverhaulMachine(MachineState _machineState) {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.OverhaulMachine);
		// A spec-offer machine or one with no RUB price uses the 0.9 factor, otherwise 0.5. The
		// int cast truncates, so priceGold 15 gives 7 at 0.5.
		if (_machineState.MachineDescription.isSpecOffer || _machineState.MachineDescription.priceRUB == 0f) {
			result.priceGold = (int)(_machineState.MachineDescription.priceGold * OVERHAUL_PRICE_FACTOR_SPECOFFER);
		} else {
			result.priceGold = (int)(_machineState.MachineDescription.priceGold * OVERHAUL_PRICE_FACTOR_GOLD);
		}
		result.expUp = _machineState.MachineDescription.expUp;
		result.machineStateOfService = _machineState;
		result.description = LangManager.Translate("LBLY0433");
		return result;
	}

	/// <summary>
	/// If the premium research is missing, price, exp and description keep their defaults.
	/// </summary>
	public static PayableServiceItemDescription MainEngineerPremium() {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.MainEngineerPremium);
		if (MainEngineerPremiumResearchState != null) {
			result.priceGold = MainEngineerPremiumResearchState.ResearchDescription.priceGold;
			result.expUp = MainEngineerPremiumResearchState.ResearchDescription.expUp;
			result.description = MainEngineerPremiumResearchState.ResearchDescription.description;
		}
		return result;
	}

	/// <summary>
	/// Premium is disabled while its research has status Started, and PayAllSalary mirrors the
	/// bottom button's state. Every other type, and premium when the research is missing, stays
	/// enabled.
	/// </summary>
	public bool BuyButtonIsEnabled() {
		bool result = true;
		switch (type) {
		case ServiceType.MainEngineerPremium:
			if (MainEngineerPremiumResearchState != null) {
				result = MainEngineerPremiumResearchState.CurrentStatus != ResearchState.Status.Started;
			} 
			break;
		case ServiceType.PayAllSalary:
			result = BotButtonsController.PayAllSalaryButtonIsActive();
			break;
		}
		return result;
	}

	public static void PayAllSalaryMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(PayAllSalaryService());
	}

	public static void ClearAllBoxesMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(ClearAllBoxes());
	}

	public static void RepairAllMachinesMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(RepairAllMachines());
	}

	public static void MainEngineerPremiumMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(MainEngineerPremium());
	}

	public static void FastRepairMachineMEMessage(MachineState _machineState) {
		MainEngineerMessageWindowController.Instance.ShowMessage(FastRepairMachine(_machineState));
	}

	public static void OverhaulMachineMEMessage(MachineState _machineState) {
		MainEngineerMessageWindowController.Instance.ShowMessage(OverhaulMachine(_machineState));
	}

	public override bool ShowInLvlInfoWindow() {
		return false;
	}


	/// <summary>
	/// Spec-offer machines, or ones with no RUB price, get only a 0.9 gold price. Others get both
	/// 0.8 RUB and 0.5 gold so either currency can be used. The description depends only on
	/// isSpecOffer, so a non-spec machine with no RUB price gets the non-spec text.
	/// </summary>
	public static PayableServiceItemDescription OverhaulMachineRUB(MachineState _machineState) {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.OverhaulMachineRUB);
		if (_machineState.MachineDescription.isSpecOffer || _machineState.MachineDescription.priceRUB == 0f) {
			result.priceGold = (int)(_machineState.MachineDescription.priceGold * OVERHAUL_PRICE_FACTOR_SPECOFFER);
		} else {
			result.priceRUB = (int)(_machineState.MachineDescription.priceRUB * OVERHAUL_PRICE_FACTOR_RUB);
			result.priceGold = (int)(_machineState.MachineDescription.priceGold * OVERHAUL_PRICE_FACTOR_GOLD);
		}
		result.expUp = _machineState.MachineDescription.expUp;
		result.machineStateOfService = _machineState;
		if (_machineState.MachineDescription.isSpecOffer) {
			result.description = LangManager.Translate("LBLY0434");
		} else {
			result.description = LangManager.Translate("LBLY0435");
		}
		return result;
	}

	/// <summary>
	/// Gold overhauls the machine. Any other currency calls RestoreMachine, whose result decides
	/// whether the player is charged in that currency and the windows close.
	/// </summary>
	public bool DoOverhaulMachineRUB(Singleton.Currency _currency) {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0013"))) {
			return false;
		}
		if (_currency == Singleton.Currency.Gold) {
			machineStateOfService.Overhaul();
		} else {
			result = machineStateOfService.RestoreMachine();
		}
		if (result) {
			Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), expUp);
			MainEngineerMessageWindowController.Instance.CloseWindow();
			WindowMachineStateController.Instance().CloseWindow();
		}
		return result;
	}

	public static void OverhaulMachineRUBMEMessage(MachineState _machineState) {
		MainEngineerMessageWindowController.Instance.ShowMessage(OverhaulMachineRUB(_machineState));
	}
	
	public static PayableServiceItemDescription GetAllProfit() {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.GetAllProfit); 
		// Price counts workshops that have a profit machine, not machines: 3 such workshops give 3
		// gold and 3 exp.
		int machinesProfitCounter = Singleton.Instance.gameDataManager.workshopList.FindAll((x) => x.HasProfitMachine()).Count;
		result.priceGold = machinesProfitCounter;
		result.expUp = (int)result.priceGold;
		result.description = LangManager.Translate("LBLY0436");
		return result;
	}

	public static void GetAllProfitMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(GetAllProfit());
	}

	public bool DoGetAllProfit(Singleton.Currency _currency) {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0013"))) {
			return false;
		}
		MainEngineerMessageWindowController.Instance.CloseWindow();
		List<WorkshopState> workshopStateListWithConstructors = Singleton.Instance.gameDataManager.workshopList.FindAll((x) => x.HasProfitMachine());
		foreach (WorkshopState workshopState in workshopStateListWithConstructors) {
			// Only machines in the currently loaded workshop can have a live MachineController.
			// The check below relies on Unity's null test, so rewards are hidden only for existing
			// controllers.
			bool isLocalWorkshopus = workshopState.WorkshopId == Singleton.Instance.workshopState.WorkshopId;
			List<MachineState> machinesWithProfitList = workshopState.machinesInsideList.FindAll((x) => x.HasProfit());
			foreach (MachineState machineState in machinesWithProfitList) {
				machineState.CommitProfit();
				if (isLocalWorkshopus && machineState.MachineController) {
					machineState.MachineController.HideReward();
				}
			}
		}
		SoundManager.Instance().PlayOrderReward();
		if (result) {
			Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), expUp);
		}
		return result;
	}

	/// <summary>
	/// GetAllProfit and GetAllOrders use sprites held by uiManager; every other type loads by file
	/// name through the base class.
	/// </summary>
	public override Sprite LoadShopIconSprite(string _spriteFileName) {
		Sprite sprite = null;
		switch (type) {
		case ServiceType.GetAllProfit:
			sprite = Singleton.Instance.uiManager.getAllProfitSprite;
			break;
		case ServiceType.GetAllOrders:
			sprite = Singleton.Instance.uiManager.getAllOrdersSprite;
			break;
		default:
			sprite = base.LoadShopIconSprite(_spriteFileName);
			break;
		}
		return sprite;
	}

	public bool DoGetAllOrders(Singleton.Currency _currency) {
		bool result = true;
		if (!Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0013"))) {
			return false;
		}
		// If any non-repairer employee has salary debt, a dialog is shown whose button closes all
		// windows and opens default window 5. The method then returns false before any orders are
		// taken.
		if (Singleton.Instance.hrManager.GetEmpsList().Exists((x) => x.HasSalaryDebt() && x.manType != ManState.ManType.Repairer)) {
			InfoActionDialogController.Instance().ShowDialog(	LangManager.Translate("LBLY0437"), 
			                                                 LangManager.Translate("LBLY0438"),
			                                                 LangManager.Translate("LBLY0303"), 
				delegate {
					UIManager.CloseAllWindows();
					Singleton.Instance.uiManager.ShowDefaultWindow(5);
				});
			return false;
		}
		MainEngineerMessageWindowController.Instance.CloseWindow();
		BuyAll4AllOrder.RunAllOrders();
		SoundManager.Instance().PlayChoiseMachine2Order ();
		AnalyticsController.Instance.TakeAllOrdersEvent();
		return result;
	}

	public static PayableServiceItemDescription GetAllOrders() {
		PayableServiceItemDescription result = new PayableServiceItemDescription(ServiceType.GetAllOrders); 
		// Price is ceil(ready orders / TakeAllOrdersPrice). For example, 7 ready orders at 3 per
		// gold give ceil(2.33) = 3 gold and 3 exp.
		result.priceGold = Mathf.Ceil((float)OrderCard.ReadyCounter / (float)StockManager.Instance.TakeAllOrdersPrice);
		result.expUp = (int)result.priceGold;
		// The last word switches between two texts depending on whether TakeAllOrdersPrice equals
		// 1.
		result.description = string.Format("{0} {1} {2}", LangManager.Translate("LBLY0439"), StockManager.Instance.TakeAllOrdersPrice, StockManager.Instance.TakeAllOrdersPrice == 1 ? LangManager.Translate("LBLY0663") : LangManager.Translate("LBLY0664"));
		return result;
	}
	
	public static void GetAllOrdersMEMessage() {
		MainEngineerMessageWindowController.Instance.ShowMessage(GetAllOrders());
	}
}
