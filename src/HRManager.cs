/*
 * Manages workshop staff. It hires people, places them on machines, releases them, works out how
 * many are needed and charges a daily salary. An employee sits either in gameDataManager's shared
 * outside list or in one workshop's inside list. RecruitMan puts a new man outside,
 * AttachMan2Machine moves him inside and onto a machine, and MoveToOutsideMan sends him back out.
 * Salary is tied to one payment point per day at hour SALARY_TIME: UpdateStates adds debt for each
 * day passed since lastSalaryPaymentDateTime, and PaySalaryAll settles every debt at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class HRManager
{
	/// <summary>
	/// Number of machines one engineer serves. RecruitMan keeps placing a new engineer until his
	/// count reaches this, and CalcNeedEngineers divides machine counts by it.
	/// </summary>
	public const int ENGINEER_MACHINE_SERVICE = 3;
	/// <summary>
	/// Hour of day when salary falls due. Every salary DateTime built here has this hour with zero
	/// minutes and seconds.
	/// </summary>
	public const int SALARY_TIME = 20;

	/// <summary>
	/// Returns false and offers the add-money dialog when the hire price in the given currency is
	/// above the player's balance in that currency; an equal amount passes.
	/// </summary>
	public bool ValidateRecruitMan(ManDescription _manDescription, Singleton.Currency _currency)
	{
		if (_manDescription.PriceValue(_currency) > Singleton.Instance.gameDataManager.playerState.GetMoneyValue(_currency))
		{
			InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0473"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Puts a man on the machine's slot for his type; _workshopState defaults to the current
	/// workshop. A man still outside moves into the workshop's inside list. In the current workshop
	/// he is spawned and walks in; in any other he is placed at the slot directly. A man already
	/// inside the current workshop is only rerouted, and only while OrderSelectMode is running. The
	/// engineer count and the order bookkeeping below run in every case, even when neither branch
	/// matched.
	/// </summary>
	public void AttachMan2Machine(ManState _manState, MachineController _machineController, MachineState _machineState, WorkshopState _workshopState = null)
	{
		if (_workshopState == null)
		{
			_workshopState = Singleton.Instance.workshopState;
		}

        if (Singleton.Instance.gameDataManager.workersOutsideList.Exists(x => x.SceneObjectId == _manState.SceneObjectId))
        {
            _manState.targetIsoPos = _machineState.GetEmplPos(_manState.manType);
			if (_workshopState.WorkshopId == Singleton.Instance.workshopState.WorkshopId)
			{
            	Singleton.Instance.workshop.SpawnMan(_manState, true);
			}
			else
			{
				_manState.curIsoPos = _manState.targetIsoPos;
			}
            _workshopState.workersInsideList.Add(_manState);                        
            Singleton.Instance.gameDataManager.workersOutsideList.RemoveAll(x => x.SceneObjectId == _manState.SceneObjectId);
        }
		else if ((_workshopState.WorkshopId == Singleton.Instance.workshopState.WorkshopId) && Singleton.Instance.workshopState.workersInsideList.Exists(x => x.SceneObjectId == _manState.SceneObjectId))
		{
			// No reroute when he already heads to this slot; without a ManController his target
			// stays unchanged.
			if (_manState.targetIsoPos != _machineState.GetEmplPos(_manState.manType) && OrderSelectMode.Instance.IsRunned)
			{
				ManController manController = _manState.GetController<ManController>();
				if (manController)
				{
					_manState.targetIsoPos = _machineState.GetEmplPos(_manState.manType);
					manController.SetPath(Singleton.Instance.workshop.GetPath(_manState.curIsoPos, _manState.targetIsoPos));
				}
			}
		}
        
        // Raised on every call. RecruitMan's engineer loop depends on this reaching
        // ENGINEER_MACHINE_SERVICE to stop.
        if (_manState.manType == ManState.ManType.Engineer)
        {
        	_manState.maintainedMachineCount += 1;
        }
        
        // An empty OrderId means the machine has no order. Otherwise the man records the order and
        // the machine drops its EmplLeave stop reason.
        if (_machineState.OrderId != String.Empty)
        {
			_manState.SetLastOrderId(_machineState.OrderId);
        	_machineState.DelStopReason(_machineState, MachineState.Status.EmplLeave);
        }

        _machineState.AttachMan(_manState);		
	}
	
	/// <summary>
	/// Next salary point after the moment. Before SALARY_TIME this is today's, from SALARY_TIME on
	/// it is tomorrow's, so 19:59 gives the same day 20:00 and 20:00 gives the next day 20:00.
	/// </summary>
	public static DateTime GetNextSalaryTime(DateTime _dateTime)
	{
		DateTime salaryDate = _dateTime;
		if (_dateTime.Hour >= SALARY_TIME) salaryDate = _dateTime.AddDays(1);
		return GetCurretSalaryPaymentDateTime(salaryDate);
	}

	/// <summary>
	/// Hires a man. His new state is added outside only if its SceneObjectId passes
	/// GameManager.ValidateObjectName against the outside list; otherwise the error is logged and
	/// nothing is charged. The advance salary is then charged as a negative amount in the salary
	/// currency, together with the experience gain. Afterwards the man is optionally placed, and
	/// the staff panels, the education target and optionally the orders window are refreshed.
	/// </summary>
	public void RecruitMan(ManDescription _manDescription, bool _updateOrderInfoWindow = true, bool _findMachine = true)
	{
		ManState manState = new ManState(_manDescription.ManType, _manDescription.Lvl, _manDescription.ItemId);
		if (GameManager.ValidateObjectName(manState.SceneObjectId ,Singleton.Instance.gameDataManager.workersOutsideList.OfType<SceneObjectState>().ToList()))
		{
			Singleton.Instance.gameDataManager.workersOutsideList.Add(manState);
		}
		else
		{
			Debug.LogError("Ошибка покупки раобочего");
			return;
		}
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_manDescription.salaryCurrency, -_manDescription.AdvanceSalary(), _manDescription.expUp);
		
		if (_findMachine)
		{
			FindMachine4NewMan(manState, _manDescription);
			// After the first match an engineer keeps searching until his count reaches
			// ENGINEER_MACHINE_SERVICE, no machine matches, or 10000 more tries have passed. For
			// example, three matches in a row raise the count to 1, 2, then 3 and the loop ends.
			if (_manDescription.ManType == ManState.ManType.Engineer)
			{
				int iter = 0;
				while (manState.maintainedMachineCount < ENGINEER_MACHINE_SERVICE)
				{
					bool cont = FindMachine4NewMan(manState, _manDescription);

					if (!cont) break;
					iter++;
					if (iter > 10000) break;
				}
			}
		}

		InfoPanelController.Instance().InitEmplInfoPanel();
		UIManager.UpdateEmplInfoContentPanelControllers();

		// While education is active, the first-employee target is told of the hire, but only when
		// that target is itself active.
		if (Singleton.Instance.gameDataManager.educationIsActive)
		{
			PlayersTargetEduState_FirstEmpl playersTargetEduFirstEmpl = (PlayersTargetEduState_FirstEmpl)PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduFirstEmpl);
			if (playersTargetEduFirstEmpl != null && playersTargetEduFirstEmpl.IsActive())
			{
				playersTargetEduFirstEmpl.RecruitMan(_manDescription);
			}
		}

		if (_updateOrderInfoWindow)
		{
			WindowOrdersInfoController.Instance().InitWindowControlsIfActive();
		}
	}
	
	/// <summary>
	/// Searches only the current workshop's machines, with a clone of the man (without id)
	/// supplying the match predicate. Repairers are never placed and get false. It returns true
	/// whenever a matching machine state exists, even when attaching is skipped because no
	/// GameObject named by its SceneObjectId or no MachineController is found.
	/// </summary>
	protected bool FindMachine4NewMan(ManState _manState, ManDescription _manDescription)
	{
		MachineState machineState = null;
		if (_manDescription.ManType != ManState.ManType.Repairer)
		{
			ManState newMan = (ManState)_manState.CloneWithoutId();
			machineState = Singleton.Instance.workshopState.machinesInsideList.Find(newMan.FindMachineByManId);
		}
		if (machineState != null)
		{
			GameObject machineGO = GameObject.Find(machineState.SceneObjectId);
			if (machineGO != null)
			{
                MachineController machineController = machineGO.GetComponent<MachineController>();
                if (machineController != null)
                {
                    AttachMan2Machine(_manState, machineController, machineState);
                }
                else
                {
                    Debug.LogError(String.Format("Станок {0}, не имеет контроллера", machineState.SceneObjectId));
                }
			}
			else
			{
				Debug.LogError(String.Format("Не найден станок с идентификатором {0}", machineState.SceneObjectId));
			}
		}
		return machineState != null;
	}

	/// <summary>
	/// One worker per non-robot machine, summed over all workshops.
	/// </summary>
	public int CalcNeedWorkers()
	{
		int result = 0;

        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
        	result += workshopState.machinesInsideList.FindAll(x => !x.MachineDescription.isRobot).Count;
        }
		return result;
	}
	
	/// <summary>
	/// For each workshop, machines are grouped by workersLvl in ascending level order. Each group
	/// needs ceil(count/3) engineers. One engineer is saved when the previous group's leftover
	/// (freeDiff) fits into this group's unused slots. Example with groups {1: 4, 2: 2}: level 1
	/// needs 2 and leaves freeDiff 1. Level 2 has 3-2=1 unused slot, and 1 &gt;= 1 saves one
	/// engineer; adding ceil(2/3)=1 gives 2 engineers for 6 machines.
	/// </summary>
	public int CalcNeedEngineers()
	{
		int result = 0;
		
        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
			int _needEngineersOfLvl = 0;
			// SortedDictionary keeps levels ascending, so the leftover always passes from a lower
			// level to the next higher one.
			SortedDictionary<int, int> machinesOfLvlList = new SortedDictionary<int, int>();
			foreach (MachineState machineState in workshopState.machinesInsideList)
			{
				int countMachines = 0;
				if (machinesOfLvlList.ContainsKey(machineState.MachineDescription.workersLvl))
				{
					countMachines = machinesOfLvlList[machineState.MachineDescription.workersLvl];
				}
				countMachines += 1;
				if (machinesOfLvlList.ContainsKey(machineState.MachineDescription.workersLvl))
				{
					machinesOfLvlList[machineState.MachineDescription.workersLvl] = countMachines;
				}
				else
				{
					machinesOfLvlList.Add(machineState.MachineDescription.workersLvl, countMachines);
				}
				
			}
			int freeDiff = 0;
			
			foreach(int count in machinesOfLvlList.Values)
			{
				int carried = 0;
				if (freeDiff > 0)
				{
					int diff = count % ENGINEER_MACHINE_SERVICE;
					if (diff > 0)
					{
						diff = ENGINEER_MACHINE_SERVICE - diff;
						if (diff >= freeDiff)
						{
							_needEngineersOfLvl-=1;
							carried = freeDiff;
						}
					}
				}
				_needEngineersOfLvl += Mathf.CeilToInt((float)count/ENGINEER_MACHINE_SERVICE);			
				// Leftover handed to the next group: what was carried in plus this group's
				// remainder, modulo 3. In the example above, (1+2)%3 gives 0.
				freeDiff = (carried + count % ENGINEER_MACHINE_SERVICE) % ENGINEER_MACHINE_SERVICE;
			}
			
			result += _needEngineersOfLvl;
        }        
		return result;
	}
	
	public int CalcNeedEmpl()
	{
		return CalcNeedWorkers() + CalcNeedEngineers();
	}
	
	/// <summary>
	/// Counts men outside and in every workshop. Without _byType every type except Repairer counts;
	/// with it only _manType counts, so repairers are counted if asked for.
	/// </summary>
	public int CalcAllEmpl(bool _byType = false, ManState.ManType _manType = ManState.ManType.Worker)
	{
		int result = 0;
		result += Singleton.Instance.gameDataManager.workersOutsideList.FindAll(x => (!_byType && x.manType != ManState.ManType.Repairer) || (_byType && x.manType == _manType)).Count;
        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
        	result += workshopState.workersInsideList.FindAll(x => (!_byType && x.manType != ManState.ManType.Repairer) || (_byType && x.manType == _manType)).Count;
        }
		return result;
	}

	/// <summary>
	/// Releases the machine's engineer by lowering his maintained count by one. At zero or below he
	/// is sent outside; otherwise he walks to another machine in the current workshop that still
	/// lists him. engineerId is cleared even when the engineer is not found.
	/// </summary>
	protected void SetFreeEngineerMachine(MachineState _machineState)
	{
		if (_machineState.engineerId != String.Empty)
		{
			ManState engineerState = GetEmpsList(ManState.ManType.Engineer).Find(x => ((x.manType == ManState.ManType.Engineer) && x.SceneObjectId == _machineState.engineerId));
			if (engineerState != null)
			{
				engineerState.maintainedMachineCount -= 1;
				if (engineerState.maintainedMachineCount <= 0)
				{
					MoveToOutsideMan(engineerState);
				}
				else
				{
					MachineState nextMachineState = Singleton.Instance.workshopState.machinesInsideList.Find(x => ((x.engineerId == engineerState.SceneObjectId)&& (x.SceneObjectId != _machineState.SceneObjectId)));
					if (nextMachineState != null)
					{
						ManController manController = engineerState.GetController<ManController>();
						if (manController)
						{
							manController.SetPath(Singleton.Instance.workshop.GetPath(engineerState.curIsoPos, nextMachineState.GetEmplPos(engineerState.manType)));
						} 
					}
				}
			}
			_machineState.engineerId = String.Empty;
		}
	}		

	/// <summary>
	/// Sends the machine's worker outside and clears workerId, even when the worker is not found.
	/// </summary>
	protected void SetFreeWorkerMachine(MachineState _machineState)
	{
		if (_machineState.workerId != String.Empty)
		{
			ManState workerState = GetEmpsList(ManState.ManType.Worker).Find(x => ((x.manType == ManState.ManType.Worker) && x.SceneObjectId == _machineState.workerId));
			if (workerState != null)
			{
				MoveToOutsideMan(workerState);
			}
			_machineState.workerId = String.Empty;
		}
	}
	
	/// <summary>
	/// Does the same as the worker case, and also clears the machine's repaired flag and its
	/// current repairer.
	/// </summary>
	protected void SetFreeRepairerMachine(MachineState _machineState)
	{
		if (_machineState.repairerId != String.Empty)
		{
			ManState workerState = GetEmpsList(ManState.ManType.Repairer).Find(x => ((x.manType == ManState.ManType.Repairer) && x.SceneObjectId == _machineState.repairerId));
			if (workerState != null)
			{
				MoveToOutsideMan(workerState);
			}
			_machineState.repairerId = String.Empty;
			_machineState.IsRepaired = false;
			_machineState.ResetCurrentRepairer();
		}
	}	
		
	public void SetFreeEmplMachine(MachineState _machineState, ManState.ManType _manType)
	{
		switch (_manType)
		{
			case ManState.ManType.Engineer:
				SetFreeEngineerMachine(_machineState);
				break;
			case ManState.ManType.Worker:
				SetFreeWorkerMachine(_machineState);
				break;
			case ManState.ManType.Repairer:
				SetFreeRepairerMachine(_machineState);
				break;
			default:
				Debug.LogError(String.Format("Неизвестный тип рабочего {0}", _manType));
				break;
		}
	}
	
	/// <summary>
	/// Frees the worker, the engineer and the repairer in that order, then lets machineManager
	/// staff free machines again, which may include this one.
	/// </summary>
	public void SetFreeEmplsMachine(MachineState _machineState)
	{
		SetFreeEmplMachine(_machineState, ManState.ManType.Worker);		
		SetFreeEmplMachine(_machineState, ManState.ManType.Engineer);
		SetFreeEmplMachine(_machineState, ManState.ManType.Repairer);		
        Singleton.Instance.machineManager.FindEmpls4FreeMachines();        
	}	
	
	/// <summary>
	/// Acts only on a man found in some workshop's inside list. He is marked in transit and moved
	/// to the outside list. If a GameObject named by his SceneObjectId carries a ManController, he
	/// walks to its spawn position.
	/// </summary>
	public void MoveToOutsideMan(ManState _manState)
	{
		WorkshopState workshopState = FindWorkshopByManState(_manState);
		if (workshopState != null)
		{
			_manState.inTransit = true;
			workshopState.workersInsideList.Remove(_manState);
			Singleton.Instance.gameDataManager.workersOutsideList.Add(_manState);
			GameObject manGO = GameObject.Find(_manState.SceneObjectId);
            if (manGO)
            {
                ManController manController = manGO.GetComponent<ManController>();
                if (manController != null)
                {
                    manController.SetPath(Singleton.Instance.workshop.GetPath(_manState.curIsoPos, manController.GetSpawnPos()), true);
                }
            }
		}
	}

	/// <summary>
	/// Returns the first workshop in workshopList whose inside list holds this exact instance, or
	/// null.
	/// </summary>
	public WorkshopState FindWorkshopByManState(ManState _manState)
	{
		WorkshopState result = null;
        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
			if (workshopState.workersInsideList.Contains(_manState))
			{
				result = workshopState;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Counts calendar days from _fromDate's date up to but not including _toDate's date, giving 0
	/// when _toDate is the same day or earlier. Example: day 1 at 23:00 to day 4 at 01:00 gives 3.
	/// </summary>
	protected int CalcDiffDays(DateTime _fromDate, DateTime _toDate)
	{
		int i = 0;
		for(DateTime date = _fromDate; date.Date < _toDate.Date; date = date.AddDays(1))
		{
			i++;
		}
		return i;
	}

	/// <summary>
	/// Salary debt and age grow by the same number of days.
	/// </summary>
	protected void UpdateManState(ManState _manState, int _diffDays)
	{
		_manState.AddSalaryDebt(_diffDays);
		_manState.AddAge(_diffDays);
	}

	/// <summary>
	/// Salary point for a notification. It is tomorrow's when the hour is already SALARY_TIME or
	/// later, or when today matches the stored install date; otherwise it is today's.
	/// </summary>
	public static DateTime GetNextPaySalaryDateTime4Notification()
	{
		DateTime retDT = Singleton.CurrentDateTime;

		if (retDT.Hour >= HRManager.SALARY_TIME ||	
			((SettingManager.InstallDateShort != String.Empty) && 
			 (SettingManager.InstallDateShort == SettingManager.Date2Str(Singleton.CurrentDateTime))
		    			)
		   )
		{
			retDT = retDT.AddDays(1f);
		}
		
		retDT = GetCurretSalaryPaymentDateTime(retDT);
		return retDT;
	}

	/// <summary>
	/// Most recent salary point at or before the moment: 19:30 gives the previous day's
	/// SALARY_TIME, 21:00 gives the same day's.
	/// </summary>
	public static DateTime GetCurrentWithTimeSalaryPaymentDateTime(DateTime _dateTime)
	{
		DateTime salaryDate = _dateTime;
		if (_dateTime.Hour < HRManager.SALARY_TIME)
		{
			salaryDate = _dateTime.AddDays(-1);
		}
		return GetCurretSalaryPaymentDateTime(salaryDate);
	}	
	
    /// <summary>
    /// Keeps the date and sets the time to SALARY_TIME:00:00.
    /// </summary>
    public static DateTime GetCurretSalaryPaymentDateTime(DateTime _dateTime)
    {
        return new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, SALARY_TIME, 0, 0);
    }
    
	public static DateTime GetCurretSalaryPaymentDateTime()
	{
		return GetCurretSalaryPaymentDateTime(Singleton.CurrentDateTime);
	}

    public static DateTime GetNextSalaryPaymentDateTime()
    {
        return Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime.AddDays(1);
    }

	/// <summary>
	/// Runs only once more than a day has passed since the last payment. Days are counted from the
	/// last payment date to the latest salary point, every employee accrues them, and the last
	/// payment moves to that point. Example: last payment on day 1 at 20:00, now day 3 at 21:00.
	/// Day 2 at 20:00 has passed, the latest point is day 3 at 20:00, so 2 days accrue. The old
	/// value is kept first because SalaryLog receives the previous payment time.
	/// </summary>
	public void UpdateStates()
	{
		DateTime curDateTime = Singleton.CurrentDateTime;
		
		if (curDateTime > GetNextSalaryPaymentDateTime())
		{
			int curDiffDays = CalcDiffDays(Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime.Date, GetCurrentWithTimeSalaryPaymentDateTime(curDateTime));
            foreach (ManState manState in GetEmpsList())
            {
                UpdateManState(manState, curDiffDays);
            }
			DateTime prevSalaryPaymentDateTime = Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime;
			
			Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime = GetCurrentWithTimeSalaryPaymentDateTime(curDateTime);
			
			SalaryLog.SaveLog(prevSalaryPaymentDateTime);
		}
	}

	/// <summary>
	/// Builds a new list of that type: outside men first, then each workshop's inside men in
	/// workshopList order.
	/// </summary>
	public List<ManState> GetEmpsList(ManState.ManType _manType)
	{		
		List<ManState> empsList = new List<ManState>();
		
		empsList.AddRange(Singleton.Instance.gameDataManager.workersOutsideList.FindAll(x => (x.manType == _manType)));

        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
			empsList.AddRange((workshopState.workersInsideList.FindAll(x => (x.manType == _manType))));
		}
		return empsList;
	}
	
	public List<ManState> GetEmpsList()
	{		
		List<ManState> empsList = new List<ManState>();
		
		empsList.AddRange(Singleton.Instance.gameDataManager.workersOutsideList);

        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
			empsList.AddRange((workshopState.workersInsideList));
		}
		return empsList;
	}
	
	/// <summary>
	/// Sums debts per currency; debts in any currency other than RUB and Gold are not added. It
	/// stops with a dialog when nothing is owed. It also stops with the add-money dialog when
	/// rubles do not cover the ruble sum, or gold does not cover the gold sum plus the service
	/// price. Otherwise each debtor is paid, the service price is charged in gold, analytics is
	/// told, and the engineer message window closes if open.
	/// </summary>
	public void PaySalaryAll()
	{
		float rubsSum = 0f;
		float goldSum = 0f;
		
		foreach (ManState manState in GetEmpsList().FindAll(x => x.SalaryDebt > 0f))
		{
			switch (manState.ManDescription.salaryCurrency)
			{
				case Singleton.Currency.RUB:
					rubsSum += manState.SalaryDebt;
					break;
				case Singleton.Currency.Gold:
					goldSum += manState.SalaryDebt;
					break;
			}
		}
		
		if (rubsSum == 0f && goldSum == 0f)
		{
			InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0474"));
			return;
		}
		
        PayableServiceItemDescription serviceItem = PayableServiceItemDescription.PayAllSalaryService();

		if ((rubsSum > Singleton.Instance.gameDataManager.playerState.MoneyRUB) ||
		    ((goldSum  + serviceItem.PriceValue(Singleton.Currency.Gold)) > Singleton.Instance.gameDataManager.playerState.MoneyGold))
		{
			InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0475"));
			return;
		}
		
		Singleton.Instance.gameDataManager.paySalaryAllIsDone = true;
		
		foreach (ManState manState in GetEmpsList().FindAll(x => x.SalaryDebt > 0f))
		{
			manState.PaySalary();
		}
		
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -serviceItem.PriceValue(Singleton.Currency.Gold), serviceItem.expUp);

        AnalyticsController.Instance.PaySalaryAllEvent();

        if (MainEngineerMessageWindowController.Instance.gameObject.activeSelf)
        {
            MainEngineerMessageWindowController.Instance.CloseWindow();
        }
	}
	
	/// <summary>
	/// Checks the outside list first, then workshops until the first match.
	/// </summary>
	public static bool HasEmpl(ManState.ManType _manType)
	{
		bool result = Singleton.Instance.gameDataManager.workersOutsideList.Exists(x => x.manType == _manType);
		if (!result)
		{
			foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
			{
				result = workshopState.workersInsideList.Exists(x => x.manType == _manType);
				if (result) break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Counts employees who have any debt, not the amount owed.
	/// </summary>
	public int CountAllEmplsSalaryDebt()
	{
		int result = 0;
		result += Singleton.Instance.gameDataManager.workersOutsideList.FindAll(x => x.SalaryDebt > 0f).Count;
        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
			result += workshopState.workersInsideList.FindAll(x => x.SalaryDebt > 0f).Count;
		}
		return result;
	}
	
	/// <summary>
	/// Gives the same result as GetCurretSalaryPaymentDateTime(DateTime).
	/// </summary>
	public static DateTime InitGetCurretSalaryPaymentDateTime(DateTime _dateTime)
	{
        return new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, SALARY_TIME, 0, 0);
	}
	
	/// <summary>
	/// Gives the same result as GetCurrentWithTimeSalaryPaymentDateTime for the current time.
	/// </summary>
	public static DateTime InitGetCurretSalaryPaymentDateTime()
	{
		DateTime salaryDate = Singleton.CurrentDateTime;
		if (salaryDate.Hour < HRManager.SALARY_TIME)
		{
			salaryDate = salaryDate.AddDays(-1);
		}
		return InitGetCurretSalaryPaymentDateTime(salaryDate);
	}
}
