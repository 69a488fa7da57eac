using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Staff member (worker, engineer or repairer) with level, experience, order list and salary debt;
/// itemId is derived from type and level.
/// </summary>
[System.Serializable]
public class ManState : SceneObjectState, IUIWindowTile {
	public const int MAX_EMPL_LVLUP = 2;
	public const string SCENEOBJECTID_PREFIX = "Man_";
	public const int DEBT_DAYS_FOR_LEAVE = 3;
	public const int START_AGE = 20;

	public enum WorkState {[EnumDisplayTxt("LBLY0022")] Idle, [EnumDisplayTxt("LBLY0023")] Work, [EnumDisplayTxt("LBLY0024")]NeedPaySalary}
	public enum ManType {[EnumDisplayTxt("LBLY0025")] Worker, [EnumDisplayTxt("LBLY0026")] Engineer, [EnumDisplayTxt("LBLY0027")] Repairer}
	
	public int lvl;
	public int maintainedMachineCount; // Какое кол-во станков обслужываются рабочим для маши/ инженера было кол-во обслуживаемых, 0-2
	public ManType manType;
	public Vector2 targetIsoPos;
	public bool inTransit; // Рабочий в пути


	protected string lastOrderId = string.Empty;
	protected List<string> orderList = new List<string>();
	protected float curExp; // Текущий опыт
	protected float salaryDebt; // Долг по зп
	protected System.DateTime debtSalaryTime = System.DateTime.MinValue;
	protected int daysDebt;
	protected int age = 20; // Возраст
	protected WorkState workState;

	public ManState(ManType _manType, int _lvl, string _itemId) : base(_itemId)
	{
		manType = _manType;
		lvl = _lvl;
	}


	public WorkState CurWorkState { get { return workState; } }

	public System.DateTime DebtSalaryTime { get {return debtSalaryTime;} }
	public int Age { get { return age; } }
	public float SalaryDebt { get {return salaryDebt;}}
	public ManDescription ManDescription { get { return (ManDescription)ItemDescription; } }
	public string LastOrderId {
		get { return lastOrderId; }
	}

	/// <summary>
	/// Repairers never track orders. Cancelling an unknown id still resets lastOrderId to the first
	/// remaining order, or empty when none are left. Adding does not check for duplicates.
	/// </summary>
	public void SetLastOrderId(string _orderId, bool _isCancel = false) {
		if(manType == ManType.Repairer)
			return;
		if(_isCancel)
		{
    		if(orderList.Contains(_orderId))
    			orderList.Remove(_orderId);
			if(orderList.Count == 0) {
				lastOrderId = string.Empty;
			}
			else {
				lastOrderId = orderList[0];
			}
		}
    	else
		{
    		orderList.Add(_orderId);
			lastOrderId = _orderId;
		}
	}

	public int CountOrders()
	{
		int result = 0;
		if(orderList != null)
			result = orderList.Count;
		return result;
	}

	public int CountServiceMachines(bool _withOrder = false)
	{
		int result = 0;
		// With _withOrder, only machines carrying an order are counted. Machines picked during an
		// open order selection are added for engineers only and may not be in the machine list
		// yet.
		result = Singleton.Instance.machineManager.GetMachineList4ManState(this).FindAll(x=> !_withOrder || x.OrderId != string.Empty).Count;
		if(OrderSelectMode.Instance.IsRunned)
		{
			result += OrderSelectMode.Instance.SelectedMachines.FindAll(x=> manType == ManType.Engineer && x.engineerId == SceneObjectId).Count;
		}
		return result;
	}

	public override string SceneObjectIdPrefix() {return SCENEOBJECTID_PREFIX;}

	// Если манИд не SceneObjectId, то узаем станок к которому применяется фильтр
	public bool FindMachineByManId(MachineState _object)
	{
		bool result = false;
		// A robot machine needs no worker, so a worker without a SceneObjectId is never matched to
		// one.
		if (manType == ManType.Worker && string.IsNullOrEmpty(SceneObjectId) && _object != null && _object.MachineDescription != null && _object.MachineDescription.isRobot) // Данный тип станка может не иметь рабочего/инженера и если у нет десриптора то и запись к станка
			return false;
		bool fieldNotFound = false;
		FieldInfo emplIdField = MachineState.ManIdFieldByType(manType);
		if(emplIdField == null)
		{
			Debug.LogError(string.Format("Не найдено поле для типа рабочего {0}", manType));
			fieldNotFound = true;
		}
		if(!fieldNotFound)
		{
			if(emplIdField.FieldType == typeof(string))
			{
				// Matches only when the machine's id field for this staff type equals ours and the
				// machine's required level is at most ours; a non-string field or a missing field
				// gives false.
				result = (string)emplIdField.GetValue(_object) == SceneObjectId && _object.WorkersLvl <= lvl;
			}
			else
				Debug.LogError(string.Format("Поле {0} не является строковым", emplIdField.Name));
		}
		return result;
	}

	public bool HasMachine()
	{
		return Singleton.Instance.workshopState.machinesInsideList.Exists(FindMachineByManId);
	}

	public void ReSpawn()
	{
		// Only a man already present in the scene is destroyed and spawned again; SpawnMan decides
		// whether he really appears.
		GameObject scenePerson = GameObject.Find(SceneObjectId);
		if (scenePerson)
		{
			Singleton.Instance.gameManager.DestroyGOScene(scenePerson);
			// SpawnMan потом сам все сделает, на месте ли место чтобы заспавниться или может его вообще нет в бухгалтерии, зачем тогда спавнить
			Singleton.Instance.workshop.SpawnMan(this, false);
		}
	}

	protected void CalcNewItemId()
	{
		itemId = ManDescription.GetManItemId(manType, lvl);
		ResetItemId();
	}

	public void AddExp(float _value)
	{
		curExp+=_value;
		// Experience is capped at lvlUpExp, so CalcExpValuePartOfOne never goes past 1 and LvlUp
		// can test for exactly 1.
		if(curExp > ManDescription.lvlUpExp)
			curExp = ManDescription.lvlUpExp;
	}

	public void LvlUpDialog()
	{
		InfoActionDialogController.Instance().ShowDialog(
			LangManager.Translate("LBLY0306"),
			LangManager.Translate("LBLY0307"),
			LangManager.Translate("LBLY0308"),
			LvlUp);
	}

	public void LvlUp()
	{
		if(lvl >= MAX_EMPL_LVLUP)
		{
			InfoActionDialogController.Instance().ShowDialog(
				LangManager.Translate("LBLY0309")
				);
			return;
		}
		// Levels up only at full experience, e.g. curExp 500 of lvlUpExp 500; experience is reset
		// to 0 afterwards.
		if(CalcExpValuePartOfOne() == 1)
		{
			lvl++;
			// Level must change before the item id is rebuilt, because the id is derived from type
			// and level.
			CalcNewItemId();
			// A man in the None state is respawned at once; otherwise the ManController is flagged
			// to respawn later so actionState is left untouched.
			if(actionState == (int)ActionStateMachine.ActionState.None)
			{ // Персонаж на станке, можно сразу пересоздавать персонажа.
				ReSpawn();
			}
			else
			{ // Не изменяем напрямую actionState, это работает во время отпрывки полседнего запроса на сервер ActionStateMachine
				GameObject sceneMan = GameObject.Find(SceneObjectId);
				if(sceneMan)
				{
					ManController manController = sceneMan.GetComponent<ManController>();
					if(manController)
						manController.needRespawn = true;
				}
			}
			curExp = 0f;
		}
	}
	public GameObject GetPrefab()
	{
		GameObject result = null;
		if(ManDescription != null)
			result = ManDescription.prefab;
		if(!result)
			Debug.LogError(string.Format("Не найден префаб для объекта {0}", SceneObjectId));
		return result;
	}

	public ManDescription GetManDescription()
	{
		if(ManDescription == null)
			Debug.LogError(string.Format("Не найдено рабочего в хранилище {0}", itemId));
		return ManDescription;
	}

	// Проигрывание анимации на станке, как анимация для машины, действия исполнителя
	public int CalcCurrentActionState() {
		int result = (int)ActionStateMachine.ActionState.None;
		if (workState == WorkState.Work) {
			result = (int)ActionStateMachine.ActionState.StationWork;
		}
		return result;
	}

	public bool IsMoveActionState() {return IsMoveActionState(actionState);}

	public bool IsMoveActionState(int _actionState) {return _actionState==(int)ActionStateMachine.ActionState.WalkRandom || _actionState==(int)ActionStateMachine.ActionState.Walk2Spot ||
																								_actionState==(int)ActionStateMachine.ActionState.Walk2Workshop || _actionState==(int)ActionStateMachine.ActionState.WalkFromWorkshop;}

	public bool Available4Order(bool _checkSelectMode = true)
	{
		// A worker is free only with no current order; an engineer is free while fewer than 3
		// ordered machines are serviced.
		bool result = manType == ManType.Worker && LastOrderId == string.Empty || manType == ManType.Engineer && CountServiceMachines(true) < HRManager.ENGINEER_MACHINE_SERVICE;
		// During order selection, a worker whose machine is already picked is not offered again,
		// so one worker does not land in two orders; _checkSelectMode false skips this check.
		if(_checkSelectMode && result && manType == ManType.Worker && OrderSelectMode.Instance.IsRunned)
		{ // если идет выбор станка для заказа, то повторный выбор попадает вдругой заказ(!!!), добавь-ка в условие станки привязанные к рабочему, а не только к заказу
			MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Find(x=> x.GetEmplState(manType) == this);
			if(machine != null)
				result = !OrderSelectMode.Instance.MachineIsSelected(machine);
		}
		return result;
	}

	public List<MachineState> FindAttachedMachine()
	{
		return Singleton.Instance.machineManager.GetMachineList().FindAll(x=> x.EmplIdByType(manType) == SceneObjectId);
	}
	
	// Машина газавинчивает сотрудника при неоплаченной зп - OK.
	// при снятии рабочего , надо его отвязать от всех станков - OK
	// инженера можно удалить только если он не манает более 3х станков - OK
	// рабочего можно удалить, если у нет заказа или нет установленного станка или есть устновленный заказ и имеется подходяший нанятый инженер OK
	public void SetFree(bool _isLeave = false, bool _isReattach = false)
	{
		// Leaving skips these checks, so a busy worker or an engineer with 3 ordered machines can
		// still quit.
		if (manType != ManType.Repairer && !_isLeave)
		{
    		// Если рабочий или инженер, то смотря на назначанные заказы, заказ.
    		// Если инженер имеет более а, то нельяз убить инженера
    		if(manType == ManType.Worker && LastOrderId != string.Empty || manType == ManType.Engineer && CountServiceMachines(true) >= HRManager.ENGINEER_MACHINE_SERVICE)
    		{
    			Debug.LogError(string.Format("Сотрудник {0} не может быть освобожден от станка так как выполняет заказ {1}", SceneObjectId, LastOrderId));
    			return;
    		}
		}
		// On reattach an engineer drops only machines without orders that are not currently
		// selected, stopping once fewer than 3 remain attached.
		if(_isReattach && manType == ManType.Engineer)
		{ // Если сотрудник был уволен, то переуст. машины на инженера
			// Если инженер был назначен машинам, то берем их по одной и проверяем скажет. Снимаем машину до появления макс 3 машин на инженере. увольняем инженера в любом случае
			if(maintainedMachineCount >= HRManager.ENGINEER_MACHINE_SERVICE)
			{
				foreach(var attachedMachine in FindAttachedMachine().FindAll(x=> x.OrderId == string.Empty))
				{
					if(OrderSelectMode.Instance.IsRunned && OrderSelectMode.Instance.SelectedMachines.Exists(x=> x.SceneObjectId == attachedMachine.SceneObjectId))
						continue;
					Singleton.Instance.hrManager.SetFreeEmplMachine(attachedMachine, manType);
					// This check relies on SetFreeEmplMachine lowering maintainedMachineCount;
					// otherwise every free machine would be released.
					if(maintainedMachineCount < HRManager.ENGINEER_MACHINE_SERVICE)
						break;
				}
			}
		}
		else
		{
			foreach(MachineState attachedMachine in FindAttachedMachine())
			{
				Singleton.Instance.hrManager.SetFreeEmplMachine(attachedMachine, manType);
			}
		}
		
		// Status is recomputed after unbinding, since it depends on the machines still linked.
		CalcNewStatus();
	}
	// При заказе, чтобы увидить у рабочего на монетке, используются ActionUpdater, На заказе сотрудники, где орд не проведен то считаем, что рабочий все таки цех снабдил.
	protected void UpdateLinkedOrderStatus(MachineState.Status _newStatus)
	{
		if(orderList.Count > 0)
		{
			foreach(string orderId in orderList) // по списку ид ордеров рабочего
			{
				OrderActiveState orderActive = OrderActiveState.Find(orderId); // находим ордер
				if(orderActive != null)
				{
					switch(manType)
					{
					case ManType.Worker:
						orderActive.AddEvent4StatusMidNight(_newStatus); // дабавляем евент на смену статуса станка и подтягиваем остальны станки в евенте
						break;
					case ManType.Engineer:
						// An engineer passes status changes only to orders whose man list asks for
						// an engineer.
						if(orderActive.OrderDescription.manList.Keys.ToList().Exists(x=> x.ManType == manType))
							orderActive.AddEvent4StatusMidNight(_newStatus); // дабавляем евент на смену статуса станка и подтягиваем остальны станки в евенте
						break;
					}
				}
			}
		}
	}

	public void AddAge(int _days)
	{
		age+= _days;
	}

	// меняет статусы у станков из-за долга по з/п у сотрудников
	protected void UpdateMachinesStatusBecauseSalaryDebt()
	{
	}

	public void AddSalaryDebt(int _days)
	{
		// The payment time is fixed only when the first debt day starts; later days just add to
		// the count.
		if(daysDebt == 0)
			debtSalaryTime = HRManager.GetCurretSalaryPaymentDateTime(Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime.AddDays(1f));
		daysDebt+= _days;
		// Only the first debt day sets the amount, equal to one day of salary; further days do not
		// raise it here.
		if(salaryDebt == 0)
		{
			float debt = ManDescription.PriceValue(ManDescription.salaryCurrency); // на первый раз долг равен 1 день
			salaryDebt = debt;
		}
		PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.NeedPaySalary);
	}

	public bool HasOrder()
	{
		return CountOrders() > 0;
	}
	
	protected void CancelAllRefOrders()
	{
		List<MachineState> machineList = FindAttachedMachine().FindAll(x=> x.OrderId != string.Empty);
		foreach(MachineState machine in machineList)
		{
			OrderActiveState orderActive = OrderActiveState.Find(machine.OrderId);
			if(orderActive != null)
				Singleton.Instance.orderManager.CancelOrder(orderActive, false);
		}
	}
	
    public void Leave()
    {
		// отменяем ссылки на заказы, то есть удаляем из OrderDescription.manList. Это на сервере делается, пусть сервер заодно и проверит достаточность сотрудников или отменит заказ?
		CancelAllRefOrders();
		SetFree(true,false);
		Singleton.Instance.gameDataManager.workersOutsideList.Remove(this);
        Singleton.Instance.uiManager.HideUITileByState(this, GetWindowTabName());
		InfoPanelController.Instance().InitEmplInfoPanel();
    }

	public ItemDescription GetItemDescription()
	{
		return ItemDescription;
	}

	public GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
	{
		GameObject prefab = Singleton.Instance.uiManager.prefabWindowTileEmplList;
		return prefab;
	}

	public SceneObjectState GetSceneObjectState()
	{
		return this;
	}
	
	public bool Visible()
	{
		return true;
	}

	public WorkState GetWorkState4EmplListWindow()
	{
	    WorkState result = WorkState.Idle;
		// Unpaid salary wins over every other state; repairers show their own state, others show
		// Work while any order is held.
		if(salaryDebt > 0f)
			result = WorkState.NeedPaySalary;
		else if(manType == ManType.Repairer)
			result = workState;
		else if(orderList.Count > 0)
			result = WorkState.Work;
		return result;
	}
	
	public float CalcExpValuePartOfOne()
	{
		return curExp/ManDescription.lvlUpExp;
	}

	// Return true/false - есть деньги/нету денег
	public bool PaySalary()
	{
		bool result = true;
		// Payment is all or nothing: with less money than the debt nothing changes and the player
		// is offered to add money.
		if(Singleton.Instance.gameDataManager.playerState.GetMoneyValue(ManDescription.salaryCurrency) < salaryDebt)
		{
			result = false;
			// Нету денег - ругаемся и предлагаем прикупить
			InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0310"));
		}
		else
		{
			Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(ManDescription.salaryCurrency, -salaryDebt);
			salaryDebt = 0f;
			daysDebt = 0;
			debtSalaryTime = System.DateTime.MinValue;
			// Each linked machine loses its salary-debt stop reason before its status is
			// recomputed, then this man's status follows.
			foreach(MachineState machine in Singleton.Instance.machineManager.GetMachineList4ManState(this))
			{
				machine.DelStopReason(this, MachineState.Status.EmplDebtSalary);
				machine.CalcNewStatus();
			}
			CalcNewStatus();
		}
		if(result)
		{
			switch(manType)
			{
			case ManType.Worker:
				// The engineers hint is shown only on the very first worker payment, before any
				// staff salary flag is set.
				if(!Singleton.Instance.gameDataManager.workerSalaryIsPayd && !Singleton.Instance.gameDataManager.engineerSalaryIsPayd && !Singleton.Instance.gameDataManager.repairerSalaryIsPayd && !Singleton.Instance.gameDataManager.paySalaryAllIsDone) {
					PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.HintPaySalaryEngineers);
				}
				Singleton.Instance.gameDataManager.workerSalaryIsPayd = true;
				break;
			case ManType.Engineer:
				Singleton.Instance.gameDataManager.engineerSalaryIsPayd = true;
				break;
			case ManType.Repairer:
				Singleton.Instance.gameDataManager.repairerSalaryIsPayd = true;
				break;
			}
		}
		return result;
	}

	public string GetWindowTabName()
	{
		string result = string.Empty;
		switch(manType)
		{
		case ManType.Worker:
			result = "TAB_NAME_WORKER_LIST";
			break;
		case ManType.Engineer:
			result = "TAB_NAME_ENGINEER_LIST";
			break;
		case ManType.Repairer:
			result = "TAB_NAME_REPAIRER_LIST";
			break;
		}
		return result;
	}

	// Вызывается при запуске заказа, смене заказа, убивании и выполнении заказа и на смене назначенного  сотрудника на станке
	// При вызове из UI - idle или not. При вызове из машины(смена статуса игроком) надо сразу править машина
	// is not work if SalaryDebt > 0
	public void CalcNewStatus()
	{
		WorkState result = WorkState.Idle;
		if(manType == ManType.Repairer)
		{
			// A repairer works only when debt-free and bound to at least one machine.
			if(salaryDebt <= 0 && Singleton.Instance.machineManager.GetMachineList4ManState(this).Count > 0)
				result = WorkState.Work;
		}
		else if(lastOrderId != string.Empty)
		{ // Если рабочий или инженер то проверяем все станки на которых он работает указавно его
			// A worker works only if every linked machine works; an engineer works if any one
			// does. With no machines, a worker stays in Work.
			if(manType == ManType.Worker)
				result = WorkState.Work;
			else
				result = WorkState.Idle;
			foreach (var machine in Singleton.Instance.machineManager.GetMachineList4ManState(this))
			{
				if(manType == ManType.Worker)
				{
					if(machine.CurStatus != MachineState.Status.Work)
					{
						result = WorkState.Idle;
						break;
					}
				}
				else
				{
					if(machine.CurStatus == MachineState.Status.Work)
					{
						result = WorkState.Work;
						break;
					}
				}
			}
		}
		workState = result;
	}
	
	// true - программист рисует анимацию работы
	public bool RunRepairAnimation()
	{
		bool result = true;
		if(manType != ManType.Repairer)
		{
			result = false;
		}
		else if(Singleton.Instance.workshopState.workersInsideList.Exists(x=> x.SceneObjectId == SceneObjectId) && actionState != (int)ActionStateMachine.ActionState.StationWork)
		{
			result = false;
		}
		return result;
	}
	
	public bool HasOrder(string _orderId)
	{
		bool result = false;
		if(orderList != null)
			result = orderList.Contains(_orderId);
		return result;
	}
	
	// После выполнения заказа, ид ордера в списке есть, а заказ отсутствует, значит чистим его
	//		после отмены заказа
	public void ValidateOrders()
	{
		// The loop walks a copy, because SetLastOrderId removes entries from orderList.
		foreach(string orderId in orderList.FindAll(x=>true)) // Если послать метод в список на прямую, то он может добавлять/удалять значения
		{
			if(!Singleton.Instance.gameDataManager.orderActiveList.Exists(x=> x.OrderId == orderId))
				SetLastOrderId(orderId,true);
		}
	}

	public bool HasSalaryDebt()
	{
		return SalaryDebt > 0f;
	}
}
