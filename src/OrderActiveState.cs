/*
 * Tracks one order while it runs on a set of machines. Update advances the order's processed time
 * and hands each working machine its share of the interval. Along the way it fires machine events
 * queued at time splits, charges experience and degradation, and caps the order at its slowest
 * working machine. CalcStopIntervals fixes totalTime and may queue a random breakdown for each
 * machine, while CalcNewStatus maps machine statuses to an order status that SetStatus applies.
 * Reaching Completed runs Complete, which pays RUB and Gold profit minus a factory defect
 * deduction, splits money and experience across the machines and removes the order from the shared
 * active list; Cancelled removes it without payout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[Serializable]
public class OrderActiveState : SceneObjectState, IUIWindowTile 
{
	public const int NO_TIME_VALUE = -1;
	public const float DEFAULT_DEFECT_FACTOR = 0.15f;
	public const string SCENEOBJECTID_PREFIX = "OrderActive_"; 

	/// <summary>
	/// Process is the working state and the zero value. The Wait values mirror blocking machine
	/// statuses through GetNewStatusByMachineStatus, and CalcNewStatus never leaves Cancelled or
	/// Completed.
	/// </summary>
	public enum Status { 
		[EnumDisplayTxt("LBLY0028")]	Process=0,
		[EnumDisplayTxt("LBLY0029")]	WaitProductBoxFull,
		[EnumDisplayTxt("LBLY0030")]	WaitTrashBoxFull,
		[EnumDisplayTxt("LBLY0031")]	WaitEmplSalary,
		[EnumDisplayTxt("LBLY0032")]	WaitEmplLeave,
		[EnumDisplayTxt("LBLY0033")]	WaitMachineBroke,
		[EnumDisplayTxt("LBLY0034")]	Cancelled,
		[EnumDisplayTxt("LBLY0035")]	Completed
	};


	/// <summary>
	/// Starts as DateTime.Now, but the constructor and every SetStatus call overwrite it with
	/// Singleton.CurrentDateTime.
	/// </summary>
	protected System.DateTime statusTime = DateTime.Now;


	protected string workshopId;
	protected List<MachineState> machineList;
	/// <summary>
	/// Starts as Process, the enum's zero value, because the constructor never assigns it.
	/// </summary>
	protected Status curStatus;
	protected DateTime startTime;
	protected bool premiumMainEngineerIsActive;

	/// <summary>
	/// Snapshot of the factory's Empls value when the order starts; CalcFactoryEmplsValueAvg
	/// averages it with the value at completion.
	/// </summary>
	protected double factoryEmplsValue;

	public OrderActiveState( string _orderId, string _workshopId, List<MachineState> _machineList )
		: base( _orderId ) 
    {
		workshopId = _workshopId;
		// Copies the caller's list, so later changes to that list do not add machines to this
		// order or remove them from it.
		machineList = new List<MachineState>( _machineList );
		startTime = Singleton.CurrentDateTime;
		statusTime = Singleton.CurrentDateTime;

		factoryEmplsValue = Singleton.Instance.gameDataManager.factoryState.Empls;
    }

	public string WorkshopId
	{
		get { return workshopId; }
	}

	public DateTime StartTime
	{
		get { return startTime; }
	}

	public Status CurStatus
	{
		get { return curStatus; }
	}

	public OrderDescription OrderDescription
	{
		// Casts the base ItemDescription, which throws InvalidCastException when it is not an
		// OrderDescription.
		get { return (OrderDescription)ItemDescription; }
	}


	public List<MachineState> MachineList
	{
		get { return machineList; }
	}

	public string OrderId
	{
		get { return itemId; }
	}

	/// <summary>
	/// Returns the first order in the shared active list with this id, or null when none matches.
	/// </summary>
	public static OrderActiveState Find( string _orderId )
	{

		return Singleton.Instance.gameDataManager.orderActiveList.Find( x => x.OrderId == _orderId );
	}


	#region IWindowTile

	public override string SceneObjectIdPrefix()
	{
		return SCENEOBJECTID_PREFIX;
	}


	public bool Visible()
	{
		return true;
	}

	public SceneObjectState GetSceneObjectState()
	{
		return this;
	}

	public ItemDescription GetItemDescription()
	{
		return ItemDescription;
	}

	public GameObject GetTilePrefab( ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default )
	{
		return Singleton.Instance.uiManager.prefabWindowTileOrderListActive;
	}

	/// <summary>
	/// Example: ProcessedTime 30 of totalTime 120 gives 0.25; a zero ProcessedTime returns 0
	/// without dividing.
	/// </summary>
	public float ProgressPartOfOne()
	{
		return ( ProcessedTime == 0f ? 0f : ProcessedTime / totalTime );
	}

	/// <summary>
	/// Returns 5 only while the order is in Process; every other status gives 0.
	/// </summary>
	public int GetEmplAnimation()
	{ 

		int emplAnimation = 0;

		switch ( CurStatus )
		{
		case Status.Process:
			emplAnimation = 5;
			break;
		}
			
		return emplAnimation;
	}


	#endregion IWindowTile


	/// <summary>
	/// Records the change time and applies the new status. Completed and Cancelled also run
	/// Complete or Cancel and then recompute each machine's status after the order has left the
	/// active list. A Process-to-Process call changes nothing but the time.
	/// </summary>
	public void SetStatus( Status _newStatus, bool _resetLastTickTime=false )
	{
		Status oldStatus = curStatus;

		statusTime = Singleton.CurrentDateTime; 

		curStatus = _newStatus;

		switch ( _newStatus )
		{
		case Status.Process:
			DateTime repairedMachineTime = DateTime.MinValue;

			// Only a resume from WaitMachineBroke looks up the latest repair time; otherwise it
			// stays MinValue and fails the first test below.
			if ( oldStatus == Status.WaitMachineBroke )
			{
				repairedMachineTime = FindRepairedMachineTime();
			}

			// With the reset flag, a resume after a breakdown moves lastTickTime forward to the
			// repair moment when that moment is after the current lastTickTime and not in the
			// future; e.g. lastTickTime 10:00, repair 10:20 and now 10:45 give 10:20. Any other
			// resume from a non-Process status with the flag set takes the current time.
			if ( _resetLastTickTime && 
				oldStatus == Status.WaitMachineBroke &&
				repairedMachineTime != DateTime.MinValue &&
				repairedMachineTime <= Singleton.CurrentDateTime &&
				repairedMachineTime > lastTickTime )
			{
				lastTickTime = repairedMachineTime;
			}
			else
				if ( _resetLastTickTime && oldStatus != Status.Process )
			{
				lastTickTime = Singleton.CurrentDateTime;
			}

			break;

		case Status.Completed:
			// Complete runs first because it pays out over the machine list and removes the order
			// from the active list; InitStates then recomputes each machine's status, passing null
			// as the order.
			Complete();
			InitStates();
			break;

		case Status.Cancelled:
			Cancel();
			InitStates();
			break;
		}
	}

	/// <summary>
	/// Shared by Complete and Cancel. It hides the order's tile in the active-orders tab, calls
	/// SetOrderId2States for this order's machines with a true flag and removes this instance from
	/// the shared active list.
	/// </summary>
	protected void RemoveFromActive()
	{
		// !!! скрыть карточку из списка активных заказов
		Singleton.Instance.uiManager.HideUITileOrder( OrderDescription, "TAB_NAME_ORDER_ACTIVE" );


		Singleton.Instance.orderManager.SetOrderId2States( 
			this.MachineList, 
			this.OrderId, 
			true );

		Singleton.Instance.gameDataManager.orderActiveList.Remove( this );
	}


	public void Cancel()
	{
		// Removes the order without any payout, then refreshes the order card and the alarm
		// circle.
		RemoveFromActive();
		OrderCard.ReinitStatus( OrderId );
		OrderManager.RefrashOrdersAlarmCircle();
	}



	/// <summary>
	/// Starts from the mean worker defects across the machines, or DEFAULT_DEFECT_FACTOR when there
	/// are no workers. A mean engineer value strictly between -1 and 0 scales it down; means of 0
	/// or above change nothing. Example: workers 0.2 and 0.1 give 0.15, and an engineer at -0.4
	/// gives 0.15 + 0.15 × -0.4 = 0.09. The result is clamped to 0..1.
	/// </summary>
	public float CalcDefectFactor()
	{
		float _defectFactor = DEFAULT_DEFECT_FACTOR;
		float _engDefects = 0f;
		float _worDefects = 0f;

		int _engCount = 0;
		int _worCount = 0;

		foreach ( var machineState in machineList )
		{
			var engManState = machineState.GetEmplState( ManState.ManType.Engineer );
			if ( engManState != null )
			{
				_engCount++;
				_engDefects += engManState.ManDescription.defects;
			}

			var worManState = machineState.GetEmplState( ManState.ManType.Worker );
			if ( worManState != null )
			{
				_worCount++;
				_worDefects += worManState.ManDescription.defects;
			}
		}



		float worAvg = ( _worCount > 0 ? _worDefects / _worCount : DEFAULT_DEFECT_FACTOR );
		float engAvg = ( _engCount > 0 ? _engDefects / _engCount : 0f );

		_defectFactor = worAvg;

		if ( engAvg > -1f && engAvg < 0f )
			_defectFactor = _defectFactor + worAvg * engAvg;

		if ( _defectFactor < 0f )
			_defectFactor = 0f;

		if ( _defectFactor > 1f )
			_defectFactor = 1f;
		


		return _defectFactor;
	}


	/// <summary>
	/// Gives each machine the integer share of the amount and adds the whole remainder to the first
	/// machine only; e.g. 100 over 3 machines gives 34, 33, 33. The fractional part of the amount
	/// is dropped, and nothing is paid when the list is empty or the amount is not positive.
	/// </summary>
	protected void SplitProfitToMachines( float _amount, Singleton.Currency _currency )
	{
		if ( machineList.Count == 0 || _amount <= 0f )
			return;

		int _profit = (int)(_amount / (float)machineList.Count);
		int _profitOstatok = (int)_amount % machineList.Count;

		foreach ( var machineState in machineList )
		{
			if ( _profitOstatok > 0 )
			{
				machineState.AddProfitMoney( _profitOstatok, _currency );
				_profitOstatok = 0;
			}

			machineState.AddProfitMoney( _profit, _currency );
		}
	}

	/// <summary>
	/// Same split as SplitProfitToMachines, applied to experience: 10 over 4 machines gives 4, 2,
	/// 2, 2.
	/// </summary>
	protected void SplitExpToMachines( float _expValue )
	{
		if ( machineList.Count == 0 || _expValue <= 0f )
			return;

		int _exp = (int)(_expValue / (float)machineList.Count);
		int _expOstatok = (int)_expValue % machineList.Count;

		foreach ( var machineState in machineList )
		{
			if ( _expOstatok > 0 )
			{
				machineState.AddProfitExp( _expOstatok );
				_expOstatok = 0;
			}

			machineState.AddProfitExp( _exp );
		}
	}


	/// <summary>
	/// Выполнение любого заказа
	/// </summary>
	public void Complete()
	{
		// The flag stays true for the whole payout and is cleared at the end.
		Singleton.isCompleteOrderTime = true;

		// начисление прибыли за заказ
		float _doneProfitRub = Profit( Singleton.Currency.RUB );


		// процент брака на фабрике
		float _factoryDefectPercent = FactoryState.DefectPercent( CalcFactoryEmplsValueAvg(), _isPartOfOne: true );

		// !!! учесть качество
		if ( _factoryDefectPercent > 0f && OrderDescription.currencyType != OrderDescription.CurrencyType.None )
		{
			// The deduction is the pure profit times the factory defect fraction, which comes from
			// the average of the Empls values at start and now. E.g. profit 1000, pure profit 600
			// and fraction 0.1 leave 1000 - 60 = 940. Orders with CurrencyType None or a zero
			// fraction keep the full profit.
			float _needManSecExp = OrderDescription.PureProfit( Singleton.Currency.RUB, this );

			// - вычитается процент брака от чистой прибыли
			if ( _needManSecExp > 0f )
			{
				_doneProfitRub = _doneProfitRub - ( _needManSecExp * _factoryDefectPercent );
			}
		}


		// Rounds to a whole amount because the split works in integers.
		_doneProfitRub = (float)Mathf.Round( _doneProfitRub );

		// Разделение прибыли на станки
		SplitProfitToMachines( _doneProfitRub, Singleton.Currency.RUB );


		// Experience is split without any defect deduction.
		SplitExpToMachines( OrderDescription.ExpValue() );



		// начисление игре прибыли за любой заказ в ГОЛДА
		int _doneProfitGold = Profit( Singleton.Currency.Gold );

		// Gold takes the same deduction, but PureProfit is called with two extra flags and the
		// deduction is rounded to an integer before subtracting. Gold is split only while the
		// result stays positive.
		if ( _doneProfitGold > 0 )
		{
			// !!! учесть качество
			if ( _factoryDefectPercent > 0f && OrderDescription.currencyType != OrderDescription.CurrencyType.None )
			{
				float _needManSecExp = OrderDescription.PureProfit( Singleton.Currency.Gold, this, false, true );

				// - вычитается процент брака от чистой прибыли
				if ( _needManSecExp > 0f )
				{
					_doneProfitGold = _doneProfitGold - (int)Mathf.Round( ( _needManSecExp * _factoryDefectPercent ) );
				}
			}

			if ( _doneProfitGold > 0 )
			SplitProfitToMachines( _doneProfitGold, Singleton.Currency.Gold );
		}



		RemoveFromActive();
	

		// The done list keeps each order id once, while doneOrderCounter counts every completion,
		// repeats included. CalcStopIntervals allows breakdowns only once this counter is above
		// zero.
		if ( !Singleton.Instance.gameDataManager.orderDoneList.Contains( OrderDescription.ItemId ) )
		{
			Singleton.Instance.gameDataManager.orderDoneList.Add( OrderDescription.ItemId );
		}

		Singleton.Instance.gameDataManager.doneOrderCounter++;

		// Увеличиваем счетчик заказа фабрики
		Singleton.Instance.gameDataManager.factoryStatsManager.DoneOrder();

		// отслеживаем первое выполненное задание для игрока
		PlayersTargetHintManager.ShowHint( PlayersTargetHintManager.HintType.FirstOrderIsDone );

		PlayersTargetState.ProcessAll();

		OrderManager.RefrashOrdersAlarmCircle();

		OrderCard.ReinitStatus( OrderId );

		Singleton.isCompleteOrderTime = false;
	}

	public void ClearMachineEventList()
	{
		foreach (var machineState in MachineList)
		{
			// Passes false, while CalcStopIntervals passes true before queuing new events.
			machineState.ClearEventList(false);
		}
	}

	public void ClearBoxEvents()
	{
		foreach (var machineState in MachineList)
		{
			machineState.ClearBoxEvents();
		}
	}

	/// <summary>
	/// Empties every full product and trash box on all machines, then clears box events on every
	/// active order. With _setV_1_1 true it runs only while isVersion_1_1 is unset and then sets
	/// it, so that pass happens once; with false it runs on every call.
	/// </summary>
	public static void ClearAllBoxEvents(bool _setV_1_1)
	{
		if (Singleton.Instance.IsGameDataManagerNotNull())
		{
			if (!_setV_1_1 || (_setV_1_1 && ! Singleton.Instance.gameDataManager.isVersion_1_1 ))
			{
				try
				{
					foreach (var machine in Singleton.Instance.machineManager.GetMachineList())
					{
						if (machine.BoxIsFull(MachineController.BoxType.Product))
						{
							machine.ClearBox(MachineController.BoxType.Product);
						}

						if (machine.BoxIsFull(MachineController.BoxType.Trash))
						{
							machine.ClearBox(MachineController.BoxType.Trash);
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogError(string.Format("OrderActiveState.ClearAllBoxEvents() ClearCurrentBoxes | {0}", e.Message));
				}
				
				// A separate try keeps a failure in the box pass from skipping the per-order event
				// clearing.
				try {
					if (Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.orderActiveList != null)
						foreach (var oas in Singleton.Instance.gameDataManager.orderActiveList)
						{
							oas.ClearBoxEvents();
						}
				}
				catch (Exception e)
				{
					Debug.LogError(string.Format("OrderActiveState.ClearAllBoxEvents() | {0}", e.Message));
				}
				


				if (_setV_1_1)
				{
					Singleton.Instance.gameDataManager.isVersion_1_1 = true;
				}
			}
		}
	}

	/// <summary>
	/// Clears the machine event lists of every active order, passing false to ClearEventList; any
	/// exception is logged and swallowed.
	/// </summary>
	public static void StartPremiumRepairers()
	{
		try
		{
			if (Singleton.Instance.gameDataManager != null && Singleton.Instance.gameDataManager.orderActiveList != null)
			foreach (var oas in Singleton.Instance.gameDataManager.orderActiveList)
			{
				oas.ClearMachineEventList();
			}
		}
		catch
		{
			Debug.LogError( "OrderActiveState.ClearMachineEventList4AllOrders() error" );
		}
	}

	/// <summary>
	/// Sets totalTime from the production time and clears each machine's events. Once at least one
	/// order has been completed, it may also queue one Broke event per machine.
	/// </summary>
	public void CalcStopIntervals()
	{
		
		float _totalTime = OrderDescription.CalcProductionTime( this );
		totalTime = _totalTime;

		foreach (var _machineState in MachineList)
		{
			_machineState.ClearEventList(true);

			if ( Singleton.Instance.gameDataManager.doneOrderCounter > 0 )
			{
				int _lifeTime = _machineState.LifeTime();

				float _degr = _machineState.degradation;
				if (_degr > _lifeTime)
				{
					_degr = _lifeTime;
				}

				// Degradation is first capped at the machine's lifetime, then reduced by a share
				// of the lifetime and floored at 0; e.g. lifetime 100, degradation 80 and factor
				// 0.3 give 80 - 30 = 50.
				_degr = _degr - _lifeTime*StockManager.Instance.OrderBrokeChanceFactorV2;
				if (_degr<0)
				{
					_degr = 0;
				}

				// A larger value makes a breakdown more likely, because it is the threshold a
				// random integer is compared against below.
				float _no_broke_chance = _degr*_machineState.BreakChanceLess();

				// Если есть бонус - то мы делаем актив более положительным
				if (ResearchDescription.PremiumRepairerIsActive() && 
					StockManager.Instance.PremiumRepairerBreakDecrease > 0 &&
					StockManager.Instance.PremiumRepairerBreakDecrease <=100)
				{
					// Lowers the threshold by the given percent, so 50 with a 20 percent decrease
					// becomes 40. Percentages outside 1..100 are ignored.
					_no_broke_chance = _no_broke_chance - _no_broke_chance * 
						(StockManager.Instance.PremiumRepairerBreakDecrease/100f);
				}


				// Random.Range with integers excludes the upper bound, so with lifetime 100 and
				// threshold 40 the draw from 0..99 breaks the machine in 40 of 100 cases.
				bool _isBroke =  UnityEngine.Random.Range(0, _lifeTime) < _no_broke_chance;

				if ( _isBroke )
				{
					// The breakdown lands at a random processed time between 20 percent of
					// totalTime and all of it; e.g. totalTime 600 gives a split in 120..600.
					float split = UnityEngine.Random.Range(_totalTime * 0.2f, _totalTime);
					_machineState.AddEvent(
						MachineEvent.New(
								MachineState.Status.Broke,
								_machineState),
							split);
				}
			}
		}
	}


	/// <summary>
	/// Добавляет событие с заданным статусом на полночь
	/// </summary>
	/// <param name="_status"></param>
	public void AddEvent4StatusMidNight( MachineState.Status _status)
	{

		// Adding one second to 23:59:59 of lastTickTime's day gives the next midnight; e.g.
		// lastTickTime 22:00:00 yields 3600 seconds.
		DateTime midnight = new DateTime(lastTickTime.Year, lastTickTime.Month, lastTickTime.Day, 23, 59, 59);
		TimeSpan deltaWithMidnight = midnight.AddSeconds(1) - lastTickTime;

		foreach (var machineState in MachineList)
		{
			bool isNeedForAdd = false;
			
			// The split is measured in order processed time: processedTime 500 with 3600 seconds
			// to midnight puts the event at 4100.
			float _split = (float)deltaWithMidnight.TotalSeconds + this.processedTime;

			// A machine whose first event already has this status gets nothing. A machine whose
			// first event differs gets the new event, pulled to one unit before that event when
			// the midnight split would fall later. A machine with no events gets it only when the
			// split fits within totalTime.
			if (machineState.EventList.Count > 0)
			{
				var event4ThisMachine = machineState.EventList.Values.First();
				if (event4ThisMachine.MachineStatus != _status)
				{
					float eventSplit = machineState.EventList.Keys.First();

					if(_split > eventSplit) _split = eventSplit-1;
					isNeedForAdd=true;
				}
			}
			else if (_split <= this.totalTime) isNeedForAdd=true;

			if (isNeedForAdd)
			{
				// A machine that has already reached totalTime runs the event at once and
				// recomputes its status instead of queuing it.
				if (machineState.ProcessedTime >= this.totalTime)
				{
					MachineEvent.New(_status, machineState).DoEvent();
					machineState.CalcNewStatus(false, null);
				}
				else
					machineState.AddEvent( MachineEvent.New(_status, machineState), _split);
			}

		}
	}

	/// <summary>
	/// Деградация станка за интервал
	/// </summary>
	/// <param name="_interval"></param>
	/// <param name="_machineState"></param>
	/// <returns></returns>
	public float MachineDegradation4Interval( float _interval, MachineState _machineState )
	{
		// Degradation equals the interval length, so 2.5 seconds of work adds 2.5.
		float _degradValue = 0f;

		_degradValue = _interval;

		return _degradValue;
	}
	
	public float ExpPerSec(float _deltaTime)
	{
		// Spreads expUp evenly across totalTime: expUp 100, totalTime 200 and a 4-second step give
		// 2. A zero or negative totalTime gives 0.
		return totalTime > 0 ? (OrderDescription.expUp / totalTime)*_deltaTime : 0;
	}



	/// <summary>
	/// Обновление ItemState.processedTime и его отображение, а так же разделение обновления на всех ManState и MachineState, находящихся в работе
	/// </summary>
	/// <param name="_deltaTime">Интервал времени, к-ый надо добавить</param>
	public override void Update(float _deltaTime, float _preProcessedTime)
	{

		// base.Update runs first; the steps below then adjust processedTime for events, waiting
		// states and the slowest machine.
		base.Update( _deltaTime, _preProcessedTime );
		float deltaTime = _deltaTime;

		// In Process with no events queued and the order already at totalTime, machines get only
		// the time from the previous processed time up to totalTime; e.g. previous 580 and total
		// 600 give 20.
		if ( curStatus == Status.Process )
		{
			// если есть станки, которые что то ещё делают - проверяем, можно ли делать заказ дальше
			if ( machineList.Exists( x=>x.EventList.Count > 0 ) )
			{
				// With events queued, processedTime stops at the largest first split among the
				// machines; e.g. first splits 300 and 450 cap it at 450.
				float eventSplit = -1f;

				foreach ( var _machineState in machineList.FindAll( x => x.EventList.Count > 0 ) )
				{
					float _curMachineSplit = _machineState.EventList.Keys.First();

					if ( _curMachineSplit > eventSplit )
						eventSplit = _curMachineSplit;
				}

				// если заказ уже сделан для текущего состояния его можно не обновлять
				if (eventSplit >= 0f && processedTime >= eventSplit)
				{
					processedTime = eventSplit;
				}
			}
			else
			if ( processedTime >= totalTime )
			{
				// когда станки ничего не делают - ограничиваем время заказа totalTime
				deltaTime = totalTime - _preProcessedTime;
			}

		}
		else
		{
			// While waiting, cancelled or completed, the order keeps the processed time it had
			// before this update, but machines in Work below still run.
			processedTime = _preProcessedTime;
		}

		// Collects the smallest processed time among working machines still below totalTime.
		// float.MaxValue means no such machine, which leaves processedTime unchanged.
		float _maxIntervalTime = float.MaxValue;

		List<ManState> adminManStates = new List<ManState>();

		// Only machines in Work advance. Each gets its own copy of the step, which events,
		// totalTime and salary debts can shorten.
		foreach (var _machineState in machineList.FindAll( x => x.CurStatus == MachineState.Status.Work ) )
		{
			float _deltaTime2 = deltaTime;

			bool _machineIsBusy = false;

			MachineState.Status newManStatus = MachineState.Status.Work;

			if ( _machineState.ProcessedTime < totalTime )
			{
				if ( _machineState.EventList.Count > 0 )
				{
					// Example: a machine at 90 with a 20-second step and a first split at 100 runs
					// that event, drops it from the list and advances only 10, ending exactly at
					// the split.
					float _intervalSplit = _machineState.EventList.Keys.First();

					// закончился интревал времени для выполнения заказа на текущем станке
					if ( _machineState.ProcessedTime + _deltaTime2 >= _intervalSplit )
					{
						MachineEvent _machineEvent = _machineState.EventList[_intervalSplit];

						// обработка события на станке
						_machineEvent.DoEvent();

						newManStatus = _machineEvent.MachineStatus;

						_machineState.EventList.Remove( _intervalSplit );

						// оставшееся время интервала выполнения заказа завершим после обработки
						_deltaTime2 = _intervalSplit - _machineState.ProcessedTime;
					}
				}
				else if ( _machineState.ProcessedTime + _deltaTime2 >= totalTime )
				{
					// Without events the machine stops at totalTime: at 590 of 600, a 20-second
					// step becomes 10.
					_deltaTime2 = (float)(totalTime - _machineState.ProcessedTime);
				}


				_deltaTime2 = (_deltaTime2 > 0f ? _deltaTime2 : 0f);

				var _emplWorkerState = _machineState.GetEmplState( ManState.ManType.Worker );

				// Начисление опыта сотруднику
				if ( _emplWorkerState != null )
				{
					// Experience uses the step as shortened by events, before a salary debt
					// shortens it further.
					_emplWorkerState.AddExp( ExpPerSec( _deltaTime2 ) );

					// отслеживаем невыплаченную зарплату рабочему
					if ( _emplWorkerState.SalaryDebt > 0f )
					{
						// AddStopReasonSalaryDebt returns the time the machine still works in this
						// step. Marking the machine busy makes the order's processedTime follow it
						// below.
						_deltaTime2 = _machineState.AddStopReasonSalaryDebt(
							_emplWorkerState,
							_preProcessedTime,
							_deltaTime2,
							this );

						_machineIsBusy = true;
					}
				}


				var _emplOtkState = _machineState.GetEmplState( ManState.ManType.Engineer );


				// Начисление опыта админам
				if ( _emplOtkState != null && !adminManStates.Contains( _emplOtkState ) )
				{
					// An engineer shared by several machines earns experience, and is checked for
					// salary debt, only at the first of those machines in each update;
					// adminManStates tracks this.
					_emplOtkState.AddExp( ExpPerSec( _deltaTime2 ) );
					adminManStates.Add( _emplOtkState );

					// Невыплаченная зарплата инженера ОТК
					if ( _emplOtkState.SalaryDebt > 0f )
					{
						// должен быть в заказе
						if ( OrderDescription.manList.Keys.ToList().Exists( x => x.ManType == ManState.ManType.Engineer ) )
						{
							// The debt stops the machine only when the order's manList has an
							// Engineer entry.
							_deltaTime2 = _machineState.AddStopReasonSalaryDebt(
								_emplOtkState,
								_preProcessedTime,
								_deltaTime2,
								this );

							_machineIsBusy = true;
						}
					}

				}




				_deltaTime2 = (_deltaTime2 > 0f ? _deltaTime2 : 0f);

				// A machine held up by a debt, with time still left, sets the order's
				// processedTime to the previous value plus that time, overriding the value set
				// earlier.
				if (_machineIsBusy && _deltaTime2 > 0f)
				{
					processedTime = _preProcessedTime + _deltaTime2;
				}

				// Если заказ изготавливался в этом периоде - начисляем деградацию
				_machineState.AddDegradationValue( MachineDegradation4Interval( _deltaTime2, _machineState ) );
				// Degradation and processed time grow by the same final step, then the machine
				// recomputes its status with this order attached.
				_machineState.IncProcessedTime( _deltaTime2 );

				_machineState.CalcNewStatus( true, this );
				

				// The order cannot pass its slowest working machine: machines at 40 and 55 cap
				// processedTime at 40 below.
				if ( _maxIntervalTime > _machineState.ProcessedTime )
					_maxIntervalTime = (float)_machineState.ProcessedTime;
			}
			else
			{
				// Невыплаченная зарплата рабочего
				var _emplWorkerState = _machineState.GetEmplState( ManState.ManType.Worker );

				if ( _emplWorkerState != null )
				{
					if ( _emplWorkerState.SalaryDebt > 0f )
					{
						// A machine already at totalTime does not advance, but unpaid salary of
						// its worker or engineer still adds a stop reason and forces a status
						// recompute.
						_machineState.AddStopReason( MachineStopReason.New(
								_emplWorkerState,
								MachineState.Status.EmplDebtSalary ) );

						_machineIsBusy = true;
					}
				}


				// Невыплаченная зарплата инженера
				var _emplOtkState = _machineState.GetEmplState( ManState.ManType.Engineer );
			
				if ( _emplOtkState != null )
				{
					if ( _emplOtkState.SalaryDebt > 0f )
					{
						_machineState.AddStopReason( MachineStopReason.New(
								_emplOtkState,
								MachineState.Status.EmplDebtSalary ) );

						_machineIsBusy = true;
					}
				}


				if ( _machineIsBusy)
				{
					_machineState.CalcNewStatus( true, null );
				}
			}


		}

	


		if (processedTime > _maxIntervalTime)
		{
			processedTime = _maxIntervalTime;
		}

		// Completion is triggered only from Process and only after the cap, so a waiting order
		// never completes here.
		if (this.curStatus == Status.Process && processedTime >= totalTime)
		{
			SetStatus( Status.Completed );
		}

	}

	/// <summary>
	/// Вычисление нового статуса по статусу станка
	/// </summary>
	/// <param name="_machineState"></param>
	/// <returns></returns>
	protected Status GetNewStatusByMachineStatus( MachineState _machineState)
	{
		// Maps the five blocking machine statuses to their waiting order statuses; every other
		// machine status, Work included, maps to Process.
		Status newOrderStatus = Status.Process;

		switch ( _machineState.CurStatus )
		{
		case MachineState.Status.Broke:
			newOrderStatus = Status.WaitMachineBroke;
			break;
		case MachineState.Status.EmplDebtSalary:
			newOrderStatus = Status.WaitEmplSalary;
			break;
		case MachineState.Status.EmplLeave:
			newOrderStatus = Status.WaitEmplLeave;
			break;
		case MachineState.Status.ProductBoxFull:
			newOrderStatus = Status.WaitProductBoxFull;
			break;
		case MachineState.Status.TrashBoxFull:
			newOrderStatus = Status.WaitTrashBoxFull;
			break;
		}

		return newOrderStatus;

	}


	public void CalcNewStatus()
	{
		// Completed and Cancelled are kept. Otherwise the first machine in list order with a
		// blocking status decides, so machines in Work, TrashBoxFull and Broke give
		// WaitTrashBoxFull. SetStatus runs, with the reset flag, only on a change.
		var newStatus = Status.Process;
		
		
		if (curStatus == Status.Cancelled || curStatus == Status.Completed)
		{
			newStatus = curStatus;
		}
		else
		{
			foreach (var _machineState in machineList)
			{
				newStatus = GetNewStatusByMachineStatus( _machineState );
				if( newStatus != Status.Process)
					break;
			}
		}

		if( newStatus != curStatus)
			SetStatus(newStatus, true  );

	}

	public void InitStates()
	{
		foreach (var _machineState in machineList)
		{
			// Passes false and no order, as used after completion or cancellation once the order
			// has left the active list.
			_machineState.CalcNewStatus(false, null);
		}
	}

	public void SetProcessedTime(float _processedTime)
	{
		processedTime = _processedTime;
	}

	public string TimeLeftStr()
	{
		// Gives the same string as TimeLeftStrWithNoDays, since both format TimeLeftInt through
		// the same helper.
		return UIManager.Int2TimeStrWithNoDays(TimeLeftInt());
	}

	public string TimeLeftStrWithNoDays()
	{
		return UIManager.Int2TimeStrWithNoDays(TimeLeftInt());
	}

	public OrderActiveState GetNext()
	{
		// Returns the next visible order after this one in the shared list, or null at the end, or
		// the first order when this one is not in the list. Visible always returns true here, so
		// this is simply the following entry. Errors are logged and give null.
		OrderActiveState st = null;
		try
		{
			if (Singleton.Instance.gameDataManager.orderActiveList.Contains( this ))
			{
				var ind = Singleton.Instance.gameDataManager.orderActiveList.IndexOf(this);

				if (ind != Singleton.Instance.gameDataManager.orderActiveList.Count - 1)
				{
					var ind2 = ind;

					while (st == null && ind2 < Singleton.Instance.gameDataManager.orderActiveList.Count-1)
					{
						ind2++;
						var oas = Singleton.Instance.gameDataManager.orderActiveList[ind2];
						if (oas.Visible()) st = oas;
					}
				}
			}
			else
			{
				if (Singleton.Instance.gameDataManager.orderActiveList.Count > 0)
				{
					st = Singleton.Instance.gameDataManager.orderActiveList[0];
				}
			}
		}
		catch
		{
			Debug.LogError("Ошибка поиска следующего заказа OrderActiveState.GetNext()");
		}
		
		return st;	
	}	
	
	public OrderActiveState GetPrevious()
	{
		// Mirrors GetNext backwards and returns null at the start; an order outside the list also
		// gets the first entry, not the last.
		OrderActiveState st = null;
		try
		{
			if (Singleton.Instance.gameDataManager.orderActiveList.Contains( this ))
			{
				var ind = Singleton.Instance.gameDataManager.orderActiveList.IndexOf(this);

				if (ind != 0)
				{
					var ind2 = ind;

					while (st == null && ind2 > 0)
					{
						ind2--;
						var oas = Singleton.Instance.gameDataManager.orderActiveList[ind2];
						if (oas.Visible()) st = oas;
					}
				}
			}
			else
			{
				if (Singleton.Instance.gameDataManager.orderActiveList.Count > 0)
				{
					st = Singleton.Instance.gameDataManager.orderActiveList[0];
				}
			}
		}
		catch
		{
			Debug.LogError("Ошибка поиска предыдущего заказа OrderActiveState.GetPrevious()");
		}
		
		return st;	
	}


	public int Profit(Singleton.Currency _currency)
	{
			// Passes true as the third argument to OrderDescription.Profit for this running order.
			return OrderDescription.Profit( _currency, this, true ); 
	}

	public double CalcFactoryEmplsValueAvg()
	{
		// Averages the Empls value stored at start with the current one; 40 and 60 give 50.
		return ( factoryEmplsValue + Singleton.Instance.gameDataManager.factoryState.Empls ) / 2; 

	}

	protected DateTime FindRepairedMachineTime()
	{
		// Finds the latest repairedDateTime among the machines, skipping MinValue entries. It
		// returns DateTime.MinValue when none was repaired, which SetStatus reads as no repair.
		DateTime _maxRepairedDT = DateTime.MinValue;

		foreach ( var machineState in
			MachineList.FindAll( x => x.repairedDateTime != DateTime.MinValue ) )
		{
			if ( machineState.repairedDateTime > _maxRepairedDT )
				_maxRepairedDT = machineState.repairedDateTime;
		}

		return _maxRepairedDT;
	}
}
