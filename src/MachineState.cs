/*
 * Keeps the saved state of one workshop machine: attached employees, wear, repair and overhaul
 * progress, product and trash box fill, profit, improvement levels and the current order. The
 * machine status is never set from outside. AddStopReason, DelStopReason, ClearBox, SetBrokeValue
 * and Overhaul all recompute it through CalcNewStatus, which derives it from the order id, the
 * sorted stop reasons and the degradation. When the status changes, CalcNewStatus also updates the
 * attached worker and engineer and the order cards. Repair and overhaul advance per call:
 * IncRepairTime and IncRestoreTime measure the seconds since their stored tick, add progress, and
 * on reaching the threshold call SetBrokeValue(false) or Overhaul. Employee objects are cached in
 * non-serialized fields and looked up again by id when the cache is stale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Linq;

/// <summary>
/// Every field is persisted except those marked NonSerialized. Those caches are refilled lazily
/// after loading, and OnDeserialized resets currentDurabilityLvl so that LifeTime recomputes its
/// durability bonus.
/// </summary>
[Serializable]
public class MachineState : SceneObjectState, IUIWindowTile
{
	// Префикс идентифкатора сериализованного станка
	public const string SCENEOBJECTID_PREFIX = "Machine_";
	// Скорость ремонта по умолчанию (единиц в секунду)
	public const float REPAIR_PER_SEC = 1;
	// При очистке коробки с рапортами даем 1 ед. опыта
	public const int EXP_CLEAR_BOX = 1;

	/// <summary>
	/// Copied from the description in ConstructFromMachineDescription. ConstructNone sets it to
	/// None, and GetMachineDescription includes it in its error log.
	/// </summary>
	public MachineDescription.TypeOfMachine typeOfMachine;

	// Статус устройства (сломан, нет, да, ...)
	protected bool isBroken = false;
	
	/// <summary>
	/// Filled only from the description's workersLvl at construction and exposed read-only through
	/// WorkersLvl.
	/// </summary>
	private int workersLvl = 0;
	
	// Счетчик, показывающий степень износа станка
	public float degradation = 0;
	
	// Деньги, сгенерированные станком
	protected float profitRub = 0;
	/// <summary>
	/// profitGold and profitExp accumulate like profitRub, through AddProfitMoney and AddProfitExp,
	/// until CommitProfit hands them to the player and zeroes them.
	/// </summary>
	protected float profitGold = 0;
	protected float profitExp = 0;
	
	// Статус устройства (починен, нет)
	protected bool isRepaired = false;
	// Счетчик ремонта устройства
	protected float repairValue = 0;
	// Время последнего тика
	protected DateTime repairLastTick;
	
	// Заполненность коробки для отчетов
	protected float boxSizeProduct = 0; 
	// Заполненность коробки для сбора мусора
	protected float boxSizeTrash = 0;
	
	// Текущий статус станка
	protected Status status = Status.Idle;

	// Текущие улучшения
	protected int performanceLvl = 0;
	/// <summary>
	/// The three levels start at 0 and go up by one per Add*Lvl call. IsMax*Lvl reports when a
	/// level has reached MAX_IMPROVEMENT_LVL, and every change refreshes improvementLvlAvg.
	/// </summary>
	protected int reliabilityLvl = 0;
	protected int durabilityLvl = 0;
	
	/// <summary>
	/// Overhaul progress counter. IncRestoreTime compares it with GetRestoreTime, and Overhaul sets
	/// it back to 0.
	/// </summary>
	protected float currentRestoreValue = 0; // Счетчик ремонта устройства
	protected DateTime restoreLastTick;		// Время последнего тика
	/// <summary>
	/// Set from GetRestoreTime when a repairer is attached. RestoreCurrentTimeInt subtracts
	/// currentRestoreValue from it to estimate the remaining overhaul seconds.
	/// </summary>
	protected float currentTimeForRestore = 0;
	
	// Текущий выполняемый заказ для этого станка
	protected string orderId = String.Empty;
	
	/// <summary>
	/// Set by AttachMan for a repairer and cleared by ResetCurrentRepairer. The CurrentRepairer
	/// getter looks it up again while isRepaired is true.
	/// </summary>
	protected ManState currentRepairer = null;  // Текущий ремонтник
	
	// Список текущих событий у станка (сломан и ждет ремонта, и т.п.)
	protected Dictionary<float, MachineEvent> eventList = new Dictionary<float, MachineEvent>();

	/// <summary>
	/// Only filled while an order is running. CalcNewStatus sorts it and the first entry becomes
	/// the status. Assigning OrderId replaces it with an empty list.
	/// </summary>
	protected List<MachineStopReason> stopReasons = new List<MachineStopReason>();

	/// <summary>
	/// Integer average of the three improvement levels, recomputed by RecalcImprovementLvlAvg.
	/// </summary>
	protected int improvementLvlAvg = 0;

	// ID сотрудников, привязанных к станку
	public string workerId = String.Empty; 
	/// <summary>
	/// workerId, engineerId and repairerId are also read and written by name through
	/// ManIdFieldByType. Renaming any of them therefore breaks AttachMan and EmplIdByType. An empty
	/// string means nobody of that type is attached.
	/// </summary>
	public string engineerId = String.Empty;
	public string repairerId = String.Empty;

	
	/// <summary>
	/// DateTime.MinValue means no expected finish time. RecalcRepairedDateTime sets it, and
	/// SetBrokeValue(false) resets it.
	/// </summary>
	public DateTime repairedDateTime = DateTime.MinValue;
	
	// Для кэшированиия объектов сотрудников из глобального хранилища
	[NonSerialized]
	protected ManState engineerState = null;
	[NonSerialized]
	protected ManState workerState = null;
	[NonSerialized]
	protected ManState repairerState = null;
	
	// Для кэширования типа, уровня и % улучшения станка 
	[NonSerialized]
	protected int currentDurabilityLvl = -1;
	/// <summary>
	/// Memo for LifeTime. currentImprovementPercent holds the durability percent computed for the
	/// level stored in currentDurabilityLvl, and -1 forces a recomputation.
	/// </summary>
	[NonSerialized]
	protected float currentImprovementPercent;
	
	public Vector2 posBeforeMove = Vector2.zero;
	
	/// <summary>
	/// Protected, so instances come from the static factories below (or from deserialization).
	/// </summary>
	protected MachineState(string _itemId)
		: base(_itemId)
	{ }

	public float ProfitRub {
		get {
			return profitRub;
		}
	}
	
	public float ProfitGold {
		get {
			return profitGold;
		}
	}
	
	public float ProfitExp {
		get {
			return profitExp;
		}
	}
	
	/// <summary>
	/// Setting this resets the per-order data even when the value is the same: events, stop reasons
	/// and processedTime. Status is not recomputed here, so callers call CalcNewStatus themselves.
	/// </summary>
	public string OrderId {
		get {
			return orderId;
		}
		set {
			eventList = new Dictionary<float, MachineEvent>(); 	// Чистим список событий
			stopReasons = new List<MachineStopReason>();
			processedTime = 0;
			orderId = value;
		}
	}

	public int PerformanceLvl {
		get {
			return performanceLvl;
		}
	}
	
	public int ReliabilityLvl {
		get {
			return reliabilityLvl;
		}
	}
	
	public int DurabilityLvl {
		get {
			return durabilityLvl;
		}
	}
	
	/// <summary>
	/// Returns the cached repairer. If it is empty while a repair is flagged, it resolves the
	/// repairer from repairerId in the HR list of repairers.
	/// </summary>
	public ManState CurrentRepairer {
		get {
			try {
				if (currentRepairer == null && isRepaired) {
					string repairerId = EmplIdByType(ManState.ManType.Repairer);
					if (repairerId != String.Empty) {
						// Stays null when no employee with that id is found. Any exception is
						// logged and swallowed, and the cached value is still returned.
						currentRepairer = Singleton.Instance.hrManager.GetEmpsList(ManState.ManType.Repairer).Find(x => x.SceneObjectId == repairerId);
					}
				}
			} catch {
				Debug.LogError("ManState.CurrentRepairer");
			}
			return currentRepairer;
		}
	}
	
	public int ImprovementLvlAvg {
		get {
			return improvementLvlAvg;
		}
	}
	
	public Dictionary<float, MachineEvent> EventList {
		get {
			return eventList;
		}
	}

	public Status CurStatus {
		get {
			return status;
		}
	}
	
	public bool IsRepaired {
		get {
			return isRepaired;
		}
		set {
			isRepaired = value;
		}
	}

	public float BoxSizeProduct {
		get {
			return boxSizeProduct;
		}
	}

	public float BoxSizeTrash {
		get {
			return boxSizeTrash;
		}
	}

	public bool IsBroken {
		get {
			return isBroken;
		}
	}
	
	/// <summary>
	/// Asks for the controller only when the inherited controller reference is empty, then casts
	/// it. The cast assumes the controller found is a MachineController.
	/// </summary>
	public MachineController MachineController {
		get {
			if (!controller)
				controller = GetController<MachineController>(false);
			return (MachineController)controller;
		}
	}
	
	public MachineDescription MachineDescription {
		get {
			return (MachineDescription)ItemDescription;
		}
	}
	
	public int WorkersLvl {
		get {
			return workersLvl;
		}
	}
	
	public override string SceneObjectIdPrefix() {
		return SCENEOBJECTID_PREFIX;
	}

	/// <summary>
	/// Конструктор, записывающий в новый объект 
	/// информацию из соторедаемого описательного объекта
	/// </summary>
	/// <param name = "_machineDescription"></param>
	/// <returns>MachineState</returns>
	public static MachineState ConstructFromMachineDescription(MachineDescription _machineDescription)
	{
		// Spawn position, type and worker level come from the description. Levels, wear and boxes
		// keep their zero defaults.
		return new MachineState(_machineDescription.ItemId)
		{
			curIsoPos = Singleton.Instance.workshop.CalcSpawnPosMachine(_machineDescription),
			typeOfMachine = _machineDescription.typeOfMachine,
			workersLvl = _machineDescription.workersLvl
		};
	}
	
	public static MachineState ConstructNone ()
	{
		// Placeholder machine whose item id is the text name of the None enum value.
		return new MachineState(MachineDescription.TypeOfMachine.None.ToString()) {
			typeOfMachine = MachineDescription.TypeOfMachine.None
		};
	}
	
	/// <summary>
	/// Writes the employee's id into the matching id field through reflection and lets the employee
	/// recompute its own status. Attaching a repairer also arms both the repair and the overhaul
	/// progress.
	/// </summary>
	public void AttachMan(ManState _manState)
	{
		// A repairer may only be attached to a machine that is broken or needs an overhaul. In any
		// other case the call just logs and returns.
		if(_manState.manType == ManState.ManType.Repairer && !isBroken && !IsFullDegradation) {
			Debug.LogError("Нельзя прикрепить ремонтника к рабочему станку");
			return;
		}
		
		var attchField = ManIdFieldByType(_manState.manType);
		
		// The type test doubles as a null check, because ManIdFieldByType returns null for an
		// unknown type.
		if(attchField is FieldInfo) {
			attchField.SetValue(this, _manState.SceneObjectId);
			_manState.CalcNewStatus();
			// Both tick stamps are set to now so that the first IncRepairTime or IncRestoreTime
			// measures from the attachment, not from an old tick. The restore threshold is
			// captured here for the remaining-time estimate.
			if(_manState.manType == ManState.ManType.Repairer) {
				isRepaired = true;
				repairLastTick = Singleton.CurrentDateTime;
				restoreLastTick = Singleton.CurrentDateTime;
				currentTimeForRestore = GetRestoreTime();
				currentRepairer = _manState;
			}
		} else {
			Debug.LogError(String.Format("Не найдено поле для привязки рабочего с типом {0}", _manState.manType));
		}
	}
	
	/// <summary>
	/// Reads the id field chosen by ManIdFieldByType, and returns an empty string when nobody of
	/// that type is attached.
	/// </summary>
	public string EmplIdByType(ManState.ManType _manType)
	{
		string retVal;
		var fieldInfo = ManIdFieldByType(_manType);
		retVal = (string)fieldInfo.GetValue(this);
		return retVal;
	}
	
	/// <summary>
	/// Maps an employee type to one of the three public id fields. Any other type yields null after
	/// logging.
	/// </summary>
	public static FieldInfo ManIdFieldByType(ManState.ManType _manType)
	{
		var type = typeof(MachineState);
		string fieldName = null;
		FieldInfo retVal = null;
		
		switch(_manType) {
		case ManState.ManType.Worker:
			fieldName = "workerId";
			break;
		case ManState.ManType.Engineer:
			fieldName = "engineerId";
			break;
		case ManState.ManType.Repairer:
			fieldName = "repairerId";
			break;
		default:
			Debug.LogError(String.Format("Неизвестный тип рабочего {0}", _manType));
			break;
		}
		
		if(fieldName!=null) {
			// Type.GetField(string) searches public members only, which is why the three id fields
			// must stay public.
			retVal = type.GetField(fieldName);
			if(retVal == null) {
				Debug.LogError(String.Format("В классе {0} не найдено поле {1}", type.Name, _manType));
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Removes from the workshop's shared unwalkable and busy lists every tile tagged with this
	/// machine's id.
	/// </summary>
	public void ClearMachineTiles()
	{
		Singleton.Instance.workshop.unwalkableTilesList.RemoveAll(x => x.machineId == SceneObjectId);
		Singleton.Instance.workshop.busyTilesList.RemoveAll(x => x.machineId == SceneObjectId);
	}
	
	public MachineDescription GetMachineDescription()
	{
		if(this.MachineDescription == null) {
			Debug.LogError(String.Format("Не найдено описание станка в хранилище по типу {0}", typeOfMachine));
		}
		return this.MachineDescription;
	}
	
	/// <summary>
	/// The busy area extends the footprint by two columns to the left, one row below and one beyond
	/// each far edge. Example: position (10,5), width 2, height 3 gives x from 8 to 12 and y from 4
	/// to 8, which is 25 tiles.
	/// </summary>
	public List<Vector2> CalcBusyTiles()
	{
		var busyList = new List<Vector2>();
		var machineDesc = GetMachineDescription();
		
		for (int i = (int)curIsoPos.x-2; i <= curIsoPos.x + machineDesc.tileWidth; i++) {
			for (int j = (int)curIsoPos.y-1; j <= curIsoPos.y + machineDesc.tileHeight; j++) {
				busyList.Add(new Vector2(i, j));
			}
		}
		
		return busyList;
	}
	
	/// <summary>
	/// The blocked footprint runs from x-1 to x+width-1 and from y to y+height-1. Example: position
	/// (10,5), width 2, height 3 gives x from 9 to 11 and y from 5 to 7, which is 9 tiles.
	/// </summary>
	public List<Vector2> CalcUnwalkableTilesList()
	{
		var unwalkableTileList = new List<Vector2>();
		var machineDesc = GetMachineDescription();
		
		for (	int i = (int)curIsoPos.x-1; 
				i <= curIsoPos.x + machineDesc.tileWidth-1; 
				i++) 
		{
			for (	int j = (int)curIsoPos.y; 
					j <= curIsoPos.y + machineDesc.tileHeight-1; 
					j++) 
			{
				unwalkableTileList.Add(new Vector2(i, j));
			}
		}
		
		return unwalkableTileList;
	}
	
	/// <summary>
	/// Wraps each position in a new tile state tagged with this machine's id and appends it to the
	/// given list.
	/// </summary>
	public void CopyTilePos2SaveList(
		List<WorkshopTileState> _saveList, 
		List<Vector2> _tilePosList) 
	{
		foreach (var tilePos in _tilePosList) {
			var unwTileState = new WorkshopTileState(tilePos);
			unwTileState.machineId = SceneObjectId;
			_saveList.Add(unwTileState);
		}
	}
	
	// Если станок неактивен, ведущие к нему 
	// дорожки могут пресекаться (а не проходить поблизости), 
	// что приводит к зацикливанию (и глюку, когда юнит дрожит 
	// в одной точке). Здесь юнит, идущий по пути, может задеть 
	// неактивный станок и сдвинуться таким образом, чтобы 
	// почти "зацепить" станок и идти другим путем.
	public void OffsetManInTransit(
		ManState _manState, 
		List<Vector2> _unwalkableTilesList) {
		// Only the first node of a walking man's path is checked. If it lies on a blocked tile,
		// the man is placed one tile below the machine origin. RecalcPath is then called in any
		// case with a flag telling whether he was moved.
		var manController = _manState.GetController<ManController>(false);
		if (manController != null) {
			var path = manController.GetPath();
			if(path.Count > 0) {
				bool needRecalc = false;
				foreach(var unwTile in _unwalkableTilesList) {
					if((Vector2)path[0] == unwTile) {
						Vector2 oneTileOffset = 
							new Vector2(0, 1);
						var newManPos = curIsoPos - oneTileOffset;
						
						_manState
							.GetGameObject(false)
							.GetComponent<ManController>()
							.SetPositionIso(newManPos);
						
						needRecalc = true;
						break;
					}
				}
				
				manController
					.RecalcPath(needRecalc);
			}
		}
	}
	
	/// <summary>
	/// Clearing first keeps the old footprint from lingering when a machine is recalculated at a
	/// new position.
	/// </summary>
	public void CalcMachineTiles() 
	{
		ClearMachineTiles();
		
		var machineDesc = this.MachineDescription;
		if(machineDesc != null) {
			var unwalkableTileList = CalcUnwalkableTilesList();
			
			CopyTilePos2SaveList(
				Singleton.Instance.workshop.unwalkableTilesList, 
				unwalkableTileList);
			
			CopyTilePos2SaveList(
				Singleton.Instance.workshop.busyTilesList, 
				CalcBusyTiles());
		
			// Men still walking, both those outside and those inside, are checked against the new
			// blocked tiles before the standing men are handled.
			foreach(var worker in 
				Singleton.Instance.gameDataManager.workersOutsideList.FindAll(x => x.inTransit)) 
			{
				OffsetManInTransit(worker, unwalkableTileList);
			}
			
			foreach(var worker in 
				Singleton.Instance.workshopState.workersInsideList.FindAll(x => x.inTransit)) 
			{
				OffsetManInTransit(worker, unwalkableTileList);
			}
			
			// Men standing on a newly blocked tile get a new target and are placed at the same
			// spot below the machine origin as in OffsetManInTransit.
			foreach(var tile in unwalkableTileList) {
				foreach(var ms in 
						Singleton.Instance.workshopState.workersInsideList.FindAll(x => 
							x.curIsoPos == tile && !x.inTransit)) 
				{
					ms.targetIsoPos = curIsoPos - new Vector2(0, 1);
					
					ms
						.GetGameObject(false)
						.GetComponent<ManController>()
						.SetPositionIso(ms.targetIsoPos);
				}
			}	
		} else {
			Debug.LogError(String.Format("Ошибка рсчета занимаемого станком места. Не найдено описание станка по типу."));
		}
	}
	
	/// <summary>
	/// AddDegradationValue keeps degradation at or below LifeTime, so the ratio normally stays
	/// within 0..1.
	/// </summary>
	public float DegradationPartOfOne()
	{
		return degradation / LifeTime();
	}
	
	public float DegradationPercent()
	{
		var retVal = DegradationPartOfOne() * 100;
		return retVal;
	}
	
	/// <summary>
	/// Example with priceRUB 1000 and degradation at half the lifetime: the price is halved to 500,
	/// then 500*0.5*0.5=125 is subtracted (rounded), giving 375. A fully degraded machine gets a
	/// flat 10%, that is 100. A machine priced only in gold is converted with the currency rate
	/// first.
	/// </summary>
	public float CalcSellPrice ()
	{
		var machineDesc = GetMachineDescription();
		float price = machineDesc.priceRUB;
		if (price == 0) {
			price = machineDesc.priceGold * Singleton.Instance.currencyRate;
		}

		if (status == Status.FullDegradation) {
			price *= 0.1f;
		} else {
			price /= 2;
			price -= Mathf.RoundToInt(price * DegradationPartOfOne() * 0.5f);
		}
		return price;
	}
	
	/// <summary>
	/// The employee's spot is the description's offset for that employee type added to the machine
	/// position.
	/// </summary>
	public Vector2 GetEmplPos(ManState.ManType _manType)
	{
		return GetMachineDescription().OffsetManPos(_manType) + curIsoPos;
	}
	
	/// <summary>
	/// Returns the cached employee when its id still matches. When no id is set, the cache for that
	/// type is dropped.
	/// </summary>
	public ManState GetEmplState(ManState.ManType _manType)
	{
		ManState retVal = null;
		string emplId = String.Empty;
		
		switch(_manType) {
		case ManState.ManType.Engineer:
			emplId = engineerId;
			if(emplId != String.Empty) {
				retVal = engineerState;
			} else {
				engineerState = null;	
			}
			break;
		case ManState.ManType.Worker:
			emplId = workerId;
			if(emplId != String.Empty) {
				retVal = workerState;
			} else {
				workerState = null;
			}
			break;
		case ManState.ManType.Repairer:
			emplId = repairerId;
			if(emplId != String.Empty) {
				retVal = repairerState;
			} else {
				repairerState = null;	
			}
			break;
		}
		
		if(emplId != String.Empty) {
			// A missing cache or a cache holding another id triggers a lookup in the HR list. Only
			// a successful lookup is cached, so a missing employee returns null.
			if(retVal == null || retVal.SceneObjectId != emplId) {
				retVal = Singleton.Instance.hrManager.GetEmpsList(_manType).Find(x => x.SceneObjectId == emplId);
				
				if(retVal != null) {
					
					switch(_manType) {
					case ManState.ManType.Engineer:
						engineerState = retVal;
						break;
					case ManState.ManType.Worker:
						workerState = retVal;
						break;
					case ManState.ManType.Repairer:
						repairerState = retVal;
						break;
					}
				}
			}
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Only a machine without an order can be sold.
	/// </summary>
	public bool CanBeSold()
	{
		bool retVal = true;
		if (orderId != String.Empty)
		{
			retVal = false;
		}
		return retVal;
	}
	
	/// <summary>
	/// Frees the attached worker and engineer whose level is below _emplLvl, then looks for
	/// suitable employees. Without a workshop state this works through the live controller and also
	/// fills other free machines. With a workshop state it works only on the given state data.
	/// </summary>
	public void ReattachEmplsByLvl(
		int _emplLvl, 
		WorkshopState _workshopState = null)
	{
		var worker = GetEmplState(ManState.ManType.Worker);
		if(worker!=null && worker.lvl < _emplLvl) {
			Singleton.Instance.hrManager.SetFreeEmplMachine(
				this, 
				worker.manType);
		}
		
		var engineer = GetEmplState(ManState.ManType.Engineer);
		if(engineer!=null && engineer.lvl < _emplLvl) {
			Singleton.Instance.hrManager.SetFreeEmplMachine(
				this, 
				engineer.manType);	
		}
		
		if(_workshopState == null) {
			Singleton.Instance.machineManager.FindEmpls4Machine(
				this.GetController<MachineController>(false), 
				_emplLvl, 
				true);
				
			Singleton.Instance.machineManager.FindEmpls4FreeMachines();
		} else {
			Singleton.Instance.machineManager.FindEmpls4MachineByStates(
				this, 
				_workshopState, 
				_emplLvl, 
				true);
		}
	}

	/// <summary>
	/// Returns null when there is no order or when the order is not in the active list.
	/// </summary>
	public OrderDescription GetCurOrderDescription()
	{
		OrderDescription retVal = null;
		if (orderId != string.Empty && Singleton.Instance.gameDataManager.orderActiveList.Exists(x => x.OrderId == orderId))
		{
			retVal = Singleton.Instance.gameDataManager.orderActiveList.Find(x => x.OrderId == orderId).OrderDescription;
		}
		return retVal;
	}
	
	/// <summary>
	/// Without _isOverflow, the fill is capped one unit below capacity, so a box becomes full only
	/// through _isOverflow or SetBoxValue. Example: capacity 10, fill 9.5, add 2 gives 11, clamped
	/// to 10, then lowered to 9. A box that is already full ignores further additions.
	/// </summary>
	public void AddBoxValue (MachineController.BoxType _boxType, float _value, bool _isOverflow = false)
	{
		switch(_boxType) {
		case MachineController.BoxType.Product:
			if(boxSizeProduct >= MachineDescription.boxSizeProduct) {
				boxSizeProduct = MachineDescription.boxSizeProduct;
			} else {
				boxSizeProduct += _value;
				if(boxSizeProduct > MachineDescription.boxSizeProduct) {
					boxSizeProduct = MachineDescription.boxSizeProduct;
				}
				if(_isOverflow) {
					boxSizeProduct = MachineDescription.boxSizeProduct;	
				} else {
					if(boxSizeProduct >= MachineDescription.boxSizeProduct) {
						boxSizeProduct = MachineDescription.boxSizeProduct-1;
					}
				}
			}
			break;
		case MachineController.BoxType.Trash:
			if(boxSizeTrash >= MachineDescription.boxSizeTrash) {
				boxSizeTrash = MachineDescription.boxSizeTrash;
			} else {
				boxSizeTrash += _value;
				if(boxSizeTrash > MachineDescription.boxSizeTrash) {
					boxSizeTrash = MachineDescription.boxSizeTrash;
				}
				if(_isOverflow) {
					boxSizeTrash = MachineDescription.boxSizeTrash;	
				} else {
					if(boxSizeTrash >= MachineDescription.boxSizeTrash) {
						boxSizeTrash = MachineDescription.boxSizeTrash-1;
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Wear is capped at LifeTime, so DegradationPartOfOne never goes above 1 after this call. A
	/// negative value lowers wear without a lower bound.
	/// </summary>
	public void AddDegradationValue (float _value)
	{
		degradation += _value;
		var lifeTime = LifeTime();
		if(degradation > lifeTime) {
			degradation = lifeTime;
		}
	}
	
	/// <summary>
	/// Full fills the box to capacity and shows the box-full hint. Any other state empties it.
	/// </summary>
	public void SetBoxValue (MachineController.BoxType _boxType, MachineController.BoxState _boxState)
	{
		switch(_boxType) {
		case MachineController.BoxType.Product:
			if(_boxState == MachineController.BoxState.Full) {
				boxSizeProduct = MachineDescription.boxSizeProduct;
			} else {
				boxSizeProduct = 0;
			}
			break;
		case MachineController.BoxType.Trash:
			if(_boxState == MachineController.BoxState.Full) {
				boxSizeTrash = MachineDescription.boxSizeTrash;
			} else {
				boxSizeTrash = 0;
			}
			break;
		}
		
		if(_boxState == MachineController.BoxState.Full) {
			PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.MachineBoxIsFull);
		}
	}
	
	/// <summary>
	/// Breaking only records the start tick and shows the hint. The status change comes through
	/// CalcNewStatus when AddStopReason adds the Broke reason.
	/// </summary>
	public void SetBrokeValue (bool _value)
	{
		isBroken = _value;
		repairValue = 0;		// Обнулим в любом случае
		
		if(isBroken) {
			repairLastTick = Singleton.CurrentDateTime;
			
			PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.MachineIsBroken);
		} else {
			// With an order running, the status is rebuilt from the remaining stop reasons.
			// Without an order, the status is set directly to Idle or FullDegradation depending on
			// wear.
			if(orderId != String.Empty) {
				DelStopReason(this, MachineState.Status.Broke);
				CalcNewStatus();
			} else {
				if(degradation < LifeTime()) {
					status = Status.Idle;
				} else {
					status = Status.FullDegradation;
				}
					
				DelStopReason(this, MachineState.Status.Broke);
			}
			
			// Repairing frees the attached repairer and clears the expected finish time.
			var repairer = GetEmplState(ManState.ManType.Repairer);
			
			if(repairer != null) {
				repairer.SetFree();
			}
			
			repairedDateTime = DateTime.MinValue;
		}
		
		// Order cards are refreshed after both breaking and repairing.
		OrderCard.ReinitStatusByMachine(SceneObjectId);
	}
	
	/// <summary>
	/// Returns null when no order is set.
	/// </summary>
	public OrderActiveState OrderActiveStateCurrent()
	{
		OrderActiveState retVal = null;
		if (orderId != String.Empty) {
			retVal = OrderActiveState.Find(orderId);
		}
		return retVal;
	}

	public string GetStateTxt()
	{
		return status.ToDescription();
	}

	/// <summary>
	/// Очищает заполненную коробку (сначала мусор, затем продукцию).
	/// </summary>
	public void ClearBoxWithCheck(bool _playSound = true)
	{
		// Clears at most one box per call, checking trash first, and plays the clear sound for the
		// box it empties.
		if(BoxIsFull(MachineController.BoxType.Trash)) {
			SoundManager.Instance().PlayClearBox();
			ClearBox(MachineController.BoxType.Trash);
		} else if(BoxIsFull(MachineController.BoxType.Product)) {
			SoundManager.Instance().PlayClearBox();
			ClearBox(MachineController.BoxType.Product);
		}
	}
	
	/// <summary>
	/// Empties the box, drops the matching box-full stop reason recorded with this machine as its
	/// object, recomputes the status and awards EXP_CLEAR_BOX experience when game data is
	/// available.
	/// </summary>
	public void ClearBox (MachineController.BoxType _boxType)
	{
		SetBoxValue(_boxType, MachineController.BoxState.Empty);
		DelStopReason(this, _boxType == MachineController.BoxType.Product ? Status.ProductBoxFull : Status.TrashBoxFull);
		CalcNewStatus();

		if (Singleton.Instance.gameDataManager != null)
		{
			Singleton.Instance.gameDataManager.playerState.AddExp(EXP_CLEAR_BOX);
		}
	}
	
	/// <summary>
	/// Fill ratio as a percent, or as a fraction of one when _partOfOne is true.
	/// BoxTrashValuePercent works the same way for the trash box.
	/// </summary>
	public float BoxProductValuePercent (bool _partOfOne = false)
	{
		var retVal = boxSizeProduct/MachineDescription.boxSizeProduct;
		if(!_partOfOne) {
			retVal *= 100;
		}
		return retVal;
	}
	
	public float BoxTrashValuePercent (bool _partOfOne = false)
	{
		var retVal = boxSizeTrash/MachineDescription.boxSizeTrash;
		if(!_partOfOne) {
			retVal *= 100;	
		}
		return retVal;
	}
	
	/// <summary>
	/// A box counts as full at or above capacity. An unknown box type returns false.
	/// </summary>
	public bool BoxIsFull (MachineController.BoxType _boxType)
	{
		bool retVal = false;
		switch(_boxType) {
		case MachineController.BoxType.Product:
			retVal = boxSizeProduct >= MachineDescription.boxSizeProduct;
			break;
		case MachineController.BoxType.Trash:
			retVal = boxSizeTrash >= MachineDescription.boxSizeTrash;
			break;
		}
		return retVal;
	}
	
	/// <summary>
	/// Shows a localized dialog when a repair is already running or the machine is not broken.
	/// Otherwise it attaches the best free repairer and starts the repair progress.
	/// </summary>
	public void RepairMachine ()
	{
		if(isRepaired) {
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0299"));
		} else if(!isBroken) {
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0300"));
		} else {
			ManState freeRepairer = null;
			
			// Tries levels 3 down to 0 and takes the first repairer without salary debt, so the
			// highest available level wins. Repairers of other levels are never picked here.
			for(var i=3; i>=0; i--)
			{
				freeRepairer = Singleton.Instance.gameDataManager.
					workersOutsideList.
					Find(x => 
						x.manType == ManState.ManType.Repairer &&
						x.SalaryDebt <= 0 &&
						x.lvl == i);
				if(freeRepairer != null) {
					break;
				}
			}
			
			if(freeRepairer == null) {
				// With no free repairer, the dialog's action closes the machine window and opens
				// the employee shop.
				InfoActionDialogController.Instance().ShowDialog(
					LangManager.Translate("LBLY0301"),
					LangManager.Translate("LBLY0302"),
					LangManager.Translate("LBLY0303"), 
					() => {
						WindowMachineStateController.Instance().CloseWindow();
						Singleton.Instance.uiManager.
							ShowDefaultWindow((int)WindowDefaultController.DefaultWindowType.EmployeeShop, 2);
					});
			} else {
				
				WindowMachineStateController.Instance().CloseWindow();
		
				// The repairer must be attached before RecalcRepairedDateTime and IncRepairTime,
				// because both read the attached repairer to get its speed.
				Singleton.Instance.hrManager.AttachMan2Machine(
					freeRepairer, 
					this.GetController<MachineController>(false), 
					this);

				RecalcRepairedDateTime();
				IncRepairTime();
				PlayersTargetEduState_Reliability.ActivateIfReady();
			}
		}
	}
	
	/// <summary>
	/// Example: repairer speed 2, research factor 0.5 and 10 s since the last tick give
	/// (2+2*0.5)*10=30 progress, capped at maxRepair. The repairer gains the same amount as
	/// experience.
	/// </summary>
	public void IncRepairTime (bool _incValue = true)
	{
		var curTime = Singleton.CurrentDateTime;
		var deltaTime = curTime - repairLastTick;
		float workerRepairSpeed = REPAIR_PER_SEC;
		
		if (repairValue < 0) {
			repairValue = 0;
		}
		
		var worker1 = GetEmplState(ManState.ManType.Repairer);
		
		if (worker1 is ManState) {
			workerRepairSpeed = 
				worker1.ManDescription.repairSpeed > 0 ? worker1.ManDescription.repairSpeed : REPAIR_PER_SEC;
		}
		
		if(_incValue) {
			float valueForUp = (workerRepairSpeed + workerRepairSpeed * Singleton.Instance.gameDataManager.repairResearchSpreedFactor) * (float)deltaTime.TotalSeconds;
			
			// A zero elapsed time (for example a second call in the same tick) still adds 1, so
			// every incrementing call makes progress.
			if(valueForUp <= 0) {
				valueForUp = 1;
			}
			
			if(valueForUp > MachineDescription.maxRepair) {
				valueForUp = MachineDescription.maxRepair;
			}
		
			repairValue += valueForUp;
			
			if(worker1 is ManState && valueForUp > 0) {
				worker1.AddExp(valueForUp);
			}
		}
		
		// The finish check also runs when _incValue is false, so a call without increment can
		// still complete a repair that has already reached the threshold.
		if(repairValue >= MachineDescription.maxRepair) {
			SetBrokeValue(false);
		}
		
		repairLastTick = curTime;
	}
	
	// Вернет процент восстановления (диапазон от 0 до 100)
	public float RepairProgressPercent(bool _isPercent = true)
	{
		// Progress as a percent, or as a fraction of one when _isPercent is false.
		return (repairValue / MachineDescription.maxRepair) * (_isPercent ? 100 : 1);
	}
	
	public bool CurStatusIsWork()
	{
		return status == MachineState.Status.Work;
	}

	// Добавление причины остановки (при наличии определенного действия/события) в список
	public void AddStopReason(MachineStopReason _stopReason)
	{
		// Если в данный момент станок никакой заказ не выполняет, то не добавляем в список коды остановки. Игнорируем все.
		if (this.orderId == string.Empty)
		{
			return;
		}

		// Перед добавлением определенного события выполняем доп. действие (у нас действия в зависимости от случая могут быть разными)
		switch (_stopReason.MachineStatus)
		{
			// Each status runs its side effect before the reason is stored. Broke marks the
			// machine broken, and the box statuses fill their box.
			case MachineState.Status.Broke:
				SetBrokeValue(true);
				break;
			case MachineState.Status.ProductBoxFull:
				SetBoxValue(MachineController.BoxType.Product, MachineController.BoxState.Full);
				break;
			case MachineState.Status.TrashBoxFull:
				SetBoxValue(MachineController.BoxType.Trash, MachineController.BoxState.Full);
				break;
			case MachineState.Status.EmplLeave:
				// For an engineer, the reason counts only when the active order's man list has
				// that engineer's description. For a worker it always counts.
				var emplLeave = (ManState)_stopReason.ReasonObject;
				// Если уволили инженера, то надо проверить и узнать, а тот ли это инженер, которого назначили на обработку этого заказа
				var activeOrder = OrderActiveState.Find(this.orderId);
				if (emplLeave.manType==ManState.ManType.Engineer && !activeOrder.OrderDescription.manList.ContainsKey(emplLeave.ManDescription))
				{
					return; // Не тот уволили
				}
				break;
			case MachineState.Status.EmplDebtSalary:
				// A salary-debt reason for the same employee is stored only once.
				if(stopReasons.Exists(x =>
					x.MachineStatus == _stopReason.MachineStatus && 
					x.ReasonObject == _stopReason.ReasonObject)) 
				{
					return;
				}
				break;
		}
		
		// A departure replaces any salary-debt reason for the same object before it is stored.
		if(_stopReason.MachineStatus == Status.EmplLeave) {
			stopReasons.RemoveAll(x => 
				x.ReasonObject == _stopReason.ReasonObject && 
				x.MachineStatus == Status.EmplDebtSalary);
			
			_stopReason.ResetReasonObject(this);
		}
			
		stopReasons.Add(_stopReason);
		// Every stored reason leads straight to a status recomputation.
		CalcNewStatus();
	}
	
	// Убираем необходимую запись из списка
	public void DelStopReason(SceneObjectState _reasonObject, MachineState.Status _machineStatus)
	{
		// Only entries matching both the object and the status are removed. The status is then
		// recomputed even if nothing matched.
		stopReasons.RemoveAll(x => 
			x.ReasonObject == _reasonObject && 
			x.MachineStatus == _machineStatus);
		
		CalcNewStatus();
	}
	
	// Расчет нового статуса на текущий момент
	public void CalcNewStatus(bool _calcNewOrderStatus = true, OrderActiveState _orderActiveState = null)
	{
		// Priority order: with an order, the top stop reason wins and Work is the fallback.
		// Without an order, Broke sticks, then full wear gives FullDegradation, otherwise Idle.
		var oldStatus = status;
		
		status = Status.Idle;
		
		if (orderId != String.Empty)
		{
			status = Status.Work;
			
			if(stopReasons.Count > 0) {
				SortStopReasons();
			
				status = stopReasons.First().MachineStatus;
			}
			
			// When the caller already has the active order it can pass it in to skip the lookup,
			// or pass false to skip the order's recomputation altogether.
			if(_calcNewOrderStatus) {
				OrderActiveState activeOrder = null;
				if(_orderActiveState == null) {
					activeOrder = OrderActiveState.Find(orderId);
				} else {
					activeOrder = _orderActiveState;
				}
					
				if(activeOrder != null) {
					activeOrder.CalcNewStatus();
				}
			}
		} else if(oldStatus == MachineState.Status.Broke) {
			status = oldStatus;
		} else if(degradation >= LifeTime()) {
			status = Status.FullDegradation;
			// Without an order, the full-degradation hint is shown on every call that finds the
			// machine worn out, not only on a change.
			PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.MachineIsFullDegradation);
		}
		
		// The worker, the engineer and the order cards are notified only when the status actually
		// changed.
		if(oldStatus != status) {
			
			var worker = GetEmplState(ManState.ManType.Worker);
			
			if(worker != null) {
				worker.CalcNewStatus();	
			}
			
			var engi = GetEmplState(ManState.ManType.Engineer);
			
			if(engi != null) {
				engi.CalcNewStatus();
			}
			
			// И затронутых ордерок.
			OrderCard.ReinitStatusByMachine(SceneObjectId);
		} 
	}
	
	protected void SortStopReasons() 
	{
		// Sorts by OrderByField in descending order, so the highest value ends up first and
		// becomes the status. Example: reasons with values 3 and 7 put 7 first.
		stopReasons.Sort(delegate(MachineStopReason _a, MachineStopReason _b) {
			if(_a.OrderByField == _b.OrderByField) {
				return 0;
			}
			if(_a.OrderByField < _b.OrderByField) {
				return 1;
			}
			return -1;
		});
	}
	
	// Очистка списка событий
	public void ClearEventList(bool _resetLastTickime = true)
	{
		// Replaces the event dictionary. By default it also moves lastTickTime to now, so elapsed
		// time is counted from the clearing.
		eventList = new Dictionary<float, MachineEvent>();
		if(_resetLastTickime) {
			lastTickTime = Singleton.CurrentDateTime;
		}
	}
	
	public void ClearBoxEvents()
	{
		if(eventList.Count > 0) {
			// The keys are collected first because removing entries while enumerating a Dictionary
			// throws.
			List<float> eventListForClear = new List<float>();
			foreach(var _time in eventList.Keys) {
				if(eventList[_time].MachineStatus == MachineState.Status.ProductBoxFull
					|| eventList[_time].MachineStatus == MachineState.Status.TrashBoxFull) 
				{
					eventListForClear.Add(_time);
				}
			}
			
			if(eventListForClear.Count > 0) {
				foreach(var _time in eventListForClear) {
					eventList.Remove(_time);	
				}
			}
		}
	}
	
	// Добавление события с сортировкой по времени
	public void AddEvent(MachineEvent _event, float _time)
	{
		// Equal times are nudged up by 0.1 until a free key is found, at most about 100 times. If
		// the key is still taken after that, the event is dropped.
		var newSortedList = new SortedDictionary<float, MachineEvent>(eventList);
		int count = 0;
		while(newSortedList.ContainsKey(_time)) {
			_time += 0.1f;
			count++;
			if(count > 100) {
				break;
			}
		}
		if(!newSortedList.ContainsKey(_time)) {
			newSortedList.Add(_time, _event);
			eventList = new Dictionary<float, MachineEvent>(newSortedList);
		}
	}

	/// <summary>
	/// Returns how many seconds of _machineDeltaTime the machine may still work before the
	/// employee's salary debt stops it. The employee's debt time is measured in seconds after the
	/// order's last tick (at least 0) and then _preProcessedTime is added.
	/// </summary>
	public float AddStopReasonSalaryDebt(ManState _manState, 
		float _preProcessedTime,
		float _machineDeltaTime, 
		OrderActiveState _orderActiveState)
	{
		float retVal = _machineDeltaTime;
		
		var manDebtInSec = _manState.DebtSalaryTime - _orderActiveState.LastTickTime;
		
		float manDebtSalaryTime = manDebtInSec.TotalSeconds > 0 ? 
			(float)manDebtInSec.TotalSeconds : 0;
		manDebtSalaryTime += _preProcessedTime;
		
		var orderTotalTime = _orderActiveState.TotalTime;

		// If the debt began at or before the order start, no time is granted, processed time is
		// set to the already processed part and the stop reason is added.
		if(_manState.DebtSalaryTime <= _orderActiveState.StartTime) {
			retVal = 0;
			
			_orderActiveState.SetProcessedTime(_preProcessedTime); 
			AddStopReason(
					MachineStopReason.New(
						_manState, 
						MachineState.Status.EmplDebtSalary));
		} else if(manDebtSalaryTime < orderTotalTime) {
			// Example: debt 30 s after the last tick with 5 s preprocessed gives 35. If that is
			// below the order's total time, the delta is cut to 30 and the stop reason is added.
			// Otherwise the full delta is returned and no reason is added.
			if(retVal > manDebtSalaryTime-_preProcessedTime) {
				retVal = manDebtSalaryTime-_preProcessedTime;
			}
			
			AddStopReason(
					MachineStopReason.New(
						_manState, 
						MachineState.Status.EmplDebtSalary));
		} 
		
		return retVal;
	}
	
	public bool IsAivailable4Order()
	{
		// Both the broken flag and the status are checked, so a machine is unavailable while
		// either one shows breakage, or while it is worn out or holds an order.
		return !isBroken && 
			status != Status.Broke && 
			status != Status.FullDegradation && 
			orderId == String.Empty;
	}
	
	// Прибавляет прибыль
	public float AddProfitMoney(float _value, Singleton.Currency _currency)
	{
		// Returns the new total for the given currency. Any other currency changes nothing and
		// returns 0.
		float retVal = 0;
		switch(_currency) {
		case Singleton.Currency.RUB:
			profitRub += _value;
			retVal = profitRub;
			break;
		case Singleton.Currency.Gold:
			profitGold += _value;
			retVal = profitGold;
			break;
		}
		return retVal;
	}
	
	// Прибавляет прибыль
	public float AddProfitExp(float _value)
	{
		profitExp += _value;
		return profitExp;
	}
	
	// Собирает прибыль и обнуляет значение
	public void CommitProfit()
	{
		// Each positive amount is handed to the player and then zeroed. Experience is truncated to
		// whole units, so 2.7 adds 2 and the fraction is lost with the reset.
		if (profitRub > 0)
		{
			Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(
				Singleton.Currency.RUB, profitRub);
			profitRub = 0;
		}
		
		if (profitGold > 0)
		{
			Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(
				Singleton.Currency.Gold, profitGold);
			profitGold = 0;
		}
		
		if(profitExp > 0) {
			Singleton.Instance.gameDataManager.playerState.AddExp((int)profitExp);
			profitExp = 0;
		}
	}
	
	public bool IsDoingOrder()
	{
		return OrderId != string.Empty;
	}
	
	public ItemDescription GetItemDescription()
	{
		return ItemDescription;
	}
	
	/// <summary>
	/// Returns the same machine tile prefab whatever prefab type is requested.
	/// </summary>
	public GameObject GetTilePrefab(
		ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
	{
		return Singleton.Instance.uiManager.prefabWindowTileMachineList;
	}
	
	/// <summary>
	/// Machine tiles are always shown in windows.
	/// </summary>
	public bool Visible()
	{
		return true;
	}
	
	public SceneObjectState GetSceneObjectState()
	{
		return this;
	}
	#region Функционал улучшений

	public const int MAX_IMPROVEMENT_LVL = 5; // Максимальный уровень для улучшений
	public const float IMPROVEMENT_PERCENT = 0.15f; // Занчение улучшения за 1 уровень
	
	/// <summary>
	/// The status shown while an order runs comes from the stop reasons' OrderByField, not from the
	/// order of these enum members.
	/// </summary>
	public enum Status
	{
		[EnumDisplayTxt("LBLY0014")]
		Idle, // Неактивен,
		[EnumDisplayTxt("LBLY0015")]
		Work, // Работает
		[EnumDisplayTxt("LBLY0016")]
		ProductBoxFull, // Основная коробка станка заполнена
		[EnumDisplayTxt("LBLY0017")]
		TrashBoxFull, // Коробка для мусора заполнена
		[EnumDisplayTxt("LBLY0018")]
		EmplDebtSalary, // У привязанного рабочего отрицательный баланс
		[EnumDisplayTxt("LBLY0019")]
		EmplLeave, // Рабочий уволился
		[EnumDisplayTxt("LBLY0020")]
		Broke, // Сломан
		[EnumDisplayTxt("LBLY0021")]
		FullDegradation // Полная деградация, требует капремонта
	}
	
	public bool IsMaxPerformanceLvl()
	{
		return performanceLvl >= MAX_IMPROVEMENT_LVL;
	}
	
	public bool IsMaxReliabilityLvl()
	{
		return reliabilityLvl >= MAX_IMPROVEMENT_LVL;
	}
	
	public bool IsMaxDurabilityLvl()
	{
		return durabilityLvl >= MAX_IMPROVEMENT_LVL;
	}
	
	public void AddPerformanceLvl()
	{
		performanceLvl++;
		RecalcImprovementLvlAvg();
	}
	
	public void AddReliabilityLvl()
	{
		reliabilityLvl++;
		RecalcImprovementLvlAvg();
	}
	
	public void AddDurabilityLvl()
	{
		durabilityLvl++;
		RecalcImprovementLvlAvg();
	}
	
	protected void RecalcImprovementLvlAvg()
	{
		// Integer division: levels 2, 1 and 1 give 4/3 = 1.
		improvementLvlAvg = (performanceLvl + reliabilityLvl + durabilityLvl) / 3;
	}
	
	// Вернет значение процентов к скорости производства деталей в зависимости 
	// от уровня улучшения (Бонусы от исследований учитываются)
	public float PerformanceLvlPartOfOne()
	{
		// Each level adds ImprovementPercentPerLvl, which is (1-0.25)/5 = 0.15. Level 3 gives 0.45
		// plus the research factor.
		return performanceLvl * ImprovementPercentPerLvl() + ImprovementResearchPart();
	}
	
	// Вернет значение % уменьшения шанса поломки станка 
	// в зависимости от уровня улучшения (Бонусы от исследований учитываются)
	public float ReliabilityLvlPartOfOne()
	{
		return reliabilityLvl * ImprovementPercentPerLvl() + ImprovementResearchPart();
	}
	
	// Вернет значение процентов к длительности работы без обслуживания
	// в зависимости от уровня улучшения (Бонусы от исследований учитываются)
	public float DurabilityLvlPartOfOne()
	{
		return durabilityLvl * ImprovementPercentPerLvl() + ImprovementResearchPart();
	}
	
	// Вернет значение % на 1 уровень улучшения (исходя из предельной доли улучшения от исследования)
	public float ImprovementPercentPerLvl()
	{
		// The per-level share is the part left after the research cap, spread evenly over
		// MAX_IMPROVEMENT_LVL levels.
		return (1 - MaxImprovementResearch())/MAX_IMPROVEMENT_LVL;
	}
	
	// Вернет максимальную долю, засчитываемую от исследований для уровня улучшений
	public float MaxImprovementResearch()
	{
		return 0.25f;
	}
	
	public float ImprovementResearchPart()
	{
		return Singleton.Instance.gameDataManager.improvementResearchFactor;
	}
	
	public int LifeTime()
	{
		// Lifetime grows by the research factor plus the durability bonus. Example: base 1000,
		// research 0.1 and bonus 0.3 give 1000 + (int)(1000*0.4) = 1400.
		var retVal = MachineDescription.lifeTime;

		float durabilityLvlPartOfOne = 0;
		// The durability bonus is built through MachineImprovementDescription only when the level
		// differs from the memoized one. Otherwise the stored percent is reused.
		if(currentDurabilityLvl == durabilityLvl) {
			durabilityLvlPartOfOne = currentImprovementPercent;
		} else { 
			currentDurabilityLvl = durabilityLvl;
			durabilityLvlPartOfOne = MachineImprovementDescription
				.Construct(this, MachineImprovementDescription.ImprovementType.Durability, true)
				.CurrentImprovementPercentPartOfOne;
			currentImprovementPercent = durabilityLvlPartOfOne;
		}
		
		retVal +=(int)( retVal * (ImprovementResearchPart() + durabilityLvlPartOfOne));
		return retVal;
	}

	public float BreakChanceLess()
	{
		// Break-chance multiplier: 1 minus the reliability bonus and the research factor, clamped
		// to 0..1. Example: 0.3 + 0.1 gives 0.6.
		float retVal = 
			MachineImprovementDescription
			.Construct(
				this, 
				MachineImprovementDescription.ImprovementType.Reliability, true)
			.CurrentImprovementPercentPartOfOne;
		
		retVal += ImprovementResearchPart();
		retVal = 1 - retVal;
		
		if(retVal < 0) {
			retVal = 0;
		}
		
		if(retVal > 1) {
			retVal = 1;
		}
		
		return retVal;
	}
	
	public float Performance()
	{
		// Production bonus: the performance bonus plus the research factor, with no clamping.
		float retVal = 
			MachineImprovementDescription
			.Construct(
				this, 
				MachineImprovementDescription.ImprovementType.Performance, true)
			.CurrentImprovementPercentPartOfOne;
		
		retVal += ImprovementResearchPart();
		
		return retVal;
	}
	
	#endregion
	#region Функционал капРемонта

	/// <summary>
	/// Works like IncRepairTime, but the target is GetRestoreTime and finishing calls Overhaul. A
	/// stored tick in the future is pulled back to now, so the elapsed time is never negative.
	/// </summary>
	public void IncRestoreTime(bool _incValue = true)
	{
		var curTime = Singleton.CurrentDateTime;
		if (restoreLastTick > curTime)
		{
			restoreLastTick = curTime;
		}
		if (currentRestoreValue < 0)
		{
			currentRestoreValue = 0;
		}
		var deltaTime = curTime - restoreLastTick;
		
		float workerRestoreSpeed = REPAIR_PER_SEC;
		float currentTimeForRestore = GetRestoreTime();
		
		var worker1 = GetEmplState(ManState.ManType.Repairer);
		if (worker1 is ManState)
		{
			workerRestoreSpeed = worker1.ManDescription.repairSpeed > 0 ? worker1.ManDescription.repairSpeed : REPAIR_PER_SEC;
		}
		
		if(_incValue)
		{
			float valueForUp = (workerRestoreSpeed + workerRestoreSpeed * Singleton.Instance.gameDataManager.repairResearchSpreedFactor) * (float) deltaTime.TotalSeconds;
		
			// The step is capped at the full restore time and raised to 1 when it is zero or less.
			// The cap applies before the floor, so a zero restore time still adds 1.
			if(valueForUp > currentTimeForRestore)
			{
				valueForUp = currentTimeForRestore;
			}
			
			if(valueForUp <= 0) {
				valueForUp = 1;
			}
		
			currentRestoreValue += valueForUp;
			
			if(worker1 is ManState && valueForUp > 0)
			{
				worker1.AddExp(valueForUp);
			}
		}
		
		if(currentRestoreValue >= currentTimeForRestore)
		{
			Overhaul();
		}
		
		restoreLastTick = curTime;
	}
	
	/// <summary>
	/// Возвращает время для кап ремонта с учетом процентов
	/// </summary>
	/// <returns>The restore time.</returns>
	public float GetRestoreTime ()
	{
		// The share of lifetime needed for an overhaul, truncated to whole units. Example:
		// lifetime 1400 and factor 50 give 700.
		return (int)(LifeTime() * StockManager.Instance.MaxRestoreMachineFactor / 100f);
	}
	
	// Произведем капремонт (обнуляем деградацию, чиним ресурс)
	public void Overhaul()
	{
		// Clears wear and overhaul progress. The status is recomputed without recomputing the
		// order status, and the machine sound stops when a SoundManager exists.
		degradation = 0;
		currentRestoreValue = 0;
		
		//Измеменить внешний вид или сказать, что все ок
		CalcNewStatus(false);	
		
		if ((bool)SoundManager.Instance())
		{
			SoundManager.Instance().StopMachineSound();
		}
	}
	
	// Удобняшка для проверки, требуется ли станку требуется капремонт
	public bool IsFullDegradation {
		get {
			return status == Status.FullDegradation;
		}
	}
	
	// Ремонтируем станок (это триггер). Возвращает true, если ремонт запущен.
	public bool RestoreMachine()
	{
		// Refuses with a dialog when a repair is already running or the machine is not fully
		// degraded. Unlike RepairMachine, it takes the first debt-free repairer of any level.
		if(isRepaired) {
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0304"));
			return false;
		}
		
		if(!IsFullDegradation) {
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0305"));
			return false;
		}
		
		var freeRepairer = 
			Singleton.Instance.gameDataManager.workersOutsideList.
				Find(x => x.manType == ManState.ManType.Repairer && x.SalaryDebt <= 0);
		
		if(freeRepairer == null) {
			InfoActionDialogController.Instance().ShowDialog(
				LangManager.Translate("LBLY0301"),
				LangManager.Translate("LBLY0302"),
				LangManager.Translate("LBLY0303"), 
				() => {
					// The shop action also closes the main engineer message window if it is
					// active.
					MainEngineerMessageWindowController.Instance.CloseIfActive();
					WindowMachineStateController.Instance().CloseWindow();
					Singleton.Instance.uiManager.
						ShowDefaultWindow((int)WindowDefaultController.DefaultWindowType.EmployeeShop, 2);
				});
			return false;
		}

		Singleton.Instance.hrManager.AttachMan2Machine(
			freeRepairer, 
			this.GetController<MachineController>(false), 
			this);
		
		// The tick is reset just before the first IncRestoreTime, so that call adds the 1-unit
		// minimum rather than time from an old tick.
		restoreLastTick = Singleton.CurrentDateTime;
		IncRestoreTime();
		return true;
	}
	
	// Вернет процент восстановления (диапазон от 0 до 100)
	public float RestoreProgressPercent(bool _isPercent = true)
	{
		// Progress as a percent, or as a fraction of one when _isPercent is false.
		return (currentRestoreValue / GetRestoreTime()) * (_isPercent ? 100 : 1);
	}
	#endregion
	public void ResetCurrentRepairer()
	{
		// Clearing the field lets the CurrentRepairer getter look the repairer up again while
		// isRepaired is set.
		currentRepairer = null;
	}
	
	#region Форматирование ремонта в зависимости от значений улучшений
	/// <summary>
	/// Remaining overhaul seconds: the threshold stored at attach time minus progress, divided by
	/// the cached repairer's RestorePerSec. It returns 0 when there is no cached repairer or the
	/// rate is zero.
	/// </summary>
	public int RestoreCurrentTimeInt()
	{
		var retVal = 0;
		if(currentRepairer != null) {
			var repairPerSec = currentRepairer.ManDescription.RestorePerSec;
			if(repairPerSec != 0) {
				retVal = 
					(int)((currentTimeForRestore-currentRestoreValue)/repairPerSec);
			}
		}
		
		return retVal;
	}
	
	public string RestoreCurrentTimeStr()
	{
		return UIManager.Int2TimeStrWithNoDays(RestoreCurrentTimeInt());
	}
	
	/// <summary>
	/// Same estimate for a repair, measured to maxRepair. It goes through the CurrentRepairer
	/// property, so the repairer can be resolved lazily.
	/// </summary>
	public int RepairCurrentTimeInt()
	{
		var retVal = 0;
		if(CurrentRepairer != null) {
			var repairPerSec = CurrentRepairer.ManDescription.RestorePerSec;
			if(repairPerSec != 0) {
				retVal = (int)(
					(MachineDescription.maxRepair-repairValue)/repairPerSec);
			}
		}
		
		return retVal;
	}
	
	public string RepairCurrentTimeStr()
	{
		return UIManager.Int2TimeStrWithNoDays(RepairCurrentTimeInt());
	}
	#endregion

	/// <summary>
	/// Brings a FullDegradation status back in line once wear has dropped below the current
	/// lifetime, for example after durability upgrades raised LifeTime.
	/// </summary>
	public void ValidateFullDegradaion()
	{
		if(status == Status.FullDegradation) {
			if(degradation < LifeTime ()) {
				CalcNewStatus();
			}
		}
	}
	
	public bool HasProfit()
	{
		// True when any of the three uncommitted profit counters is positive.
		return profitExp > 0 || profitGold > 0 || profitRub > 0;
	}
	
	public bool HasOrder {
		get {
			return orderId != String.Empty;
		}
	}
	
	/// <summary>
	/// Inside a property named like its type, OrderActiveState.Find binds to the type's static
	/// method.
	/// </summary>
	public OrderActiveState OrderActiveState {
		get {
			return OrderActiveState.Find(orderId);
		}
	}
	
	/// <summary>
	/// Sets the expected finish time to now plus the remaining repair seconds. A zero estimate
	/// clears it to DateTime.MinValue. Errors are logged and leave the previous value.
	/// </summary>
	public void RecalcRepairedDateTime()
	{
		try {
			var repairCurrentTimeInt = RepairCurrentTimeInt();
			if(repairCurrentTimeInt > 0) {
				repairedDateTime = 
					Singleton.CurrentDateTime
						.AddSeconds(repairCurrentTimeInt);
			} else {
				repairedDateTime = DateTime.MinValue;
			}
			
		} catch(Exception ex) {
			Debug.LogError(String.Format("MacnineState.RecalcRepairedDateTime() | {0}", ex.Message));
		}
	}
	
	/// <summary>
	/// Levels are never negative, so -1 forces LifeTime to rebuild its memo after loading, even
	/// though currentImprovementPercent was not saved.
	/// </summary>
	[OnDeserialized]
	public void OnDeserialized(StreamingContext _context) 
	{
		currentDurabilityLvl = -1;
	}
}
