/*
 * Handles machines across their life in the workshop: buying, placing, moving, storing, selling,
 * staffing and repair ticks. Buying, placing from the store and moving all follow the same
 * pattern: spawn or unlock the machine, show an OK/Cancel dialog, and let the chosen delegate
 * finish or undo the step. Removal goes through RemoveMachineFromWorkshop, which selling and
 * storing both build on. All state is reached through Singleton.Instance. The current workshop,
 * the workshop list, the outside workers list and the machine store list are read and changed in
 * place.
 */
using UnityEngine;
public class MachineManager {
 /// <summary>
 /// Callers pass -1 to mean no extra level requirement: the check x.lvl &gt;= _emplLvl then passes
 /// for any level of 0 or more, so only the machine's WorkersLvl limits the choice.
 /// </summary>
 public const int DEFAULT_NEED_EMPL_LVL = -1;
 public MachineManager() {
 }
 /// <summary>
 /// Only machines in the current workshop are staffed. A machine with a resolvable order passes
 /// that order's level and reattach=true, so busy workers inside may be pulled onto it. Any other
 /// machine uses the default level and no reattach.
 /// </summary>
 public void FindEmpls4FreeMachines() {
  // With nobody outside and nobody inside there is nothing to assign, so the loop is skipped entirely.
  if (Singleton.Instance.gameDataManager.workersOutsideList.Count <= 0 && Singleton.Instance.workshopState.workersInsideList.Count <= 0) {
    return;
   }
  foreach (MachineState m in Singleton.Instance.workshopState.machinesInsideList) {
    try
    {           
        bool orderIsActive = false;
        int needLvl = DEFAULT_NEED_EMPL_LVL;
        // A machine whose OrderId is set but whose order description cannot be found is treated
        // like one with no order.
        if (m.OrderId != string.Empty) {
            OrderDescription orderDescription = m.GetCurOrderDescription();
            if (orderDescription != null) {
             orderIsActive = true;
             needLvl = orderDescription.NeedEmplsLvl();
            }
        }      
        FindEmpls4Machine(m.GetController<MachineController>(), needLvl, orderIsActive);
    }
    catch
    { 
        // The bare catch keeps one failing machine from stopping the loop for the rest.
        Debug.LogError("MachineManager.FindEmpls4FreeMachines() ошибка внутри цикла");
    }    
  }
 }
 /// <summary>
 /// Order matters. The state leaves the workshop list first, then its employees are freed and its
 /// tiles cleared, and the game object is destroyed last. The MachineState object is still used
 /// afterwards by SellMachineFromWorkshop and ToStoreMachine.
 /// </summary>
 public void RemoveMachineFromWorkshop(MachineController _machineController) {
  MachineState machineState = _machineController.MachineState;
  Singleton.Instance.workshopState.machinesInsideList.Remove(machineState);
  Singleton.Instance.hrManager.SetFreeEmplsMachine(machineState);
  machineState.ClearMachineTiles();
  Singleton.Instance.camController.DestroyObject(_machineController.gameObject);
 }
 /// <summary>
 /// An active order is cancelled before the machine is removed, while its order state is still
 /// reachable from the controller.
 /// </summary>
 public void SellMachineFromWorkshop(MachineController _machineController) {
  if (_machineController.MachineState.HasOrder) {
   OrderActiveState orderActiveState = _machineController.MachineState.OrderActiveState;
   if (orderActiveState != null) {
    Singleton.Instance.orderManager.CancelOrder(orderActiveState, false);
   }
  }
  RemoveMachineFromWorkshop(_machineController);
  SellMachine(_machineController.MachineState);
 }
 /// <summary>
 /// The store cell is not removed. It is reset in place from an empty "none" state, so the store
 /// keeps its cell count.
 /// </summary>
 public void SellMachineFromStore(MachineStoreCellState _machineStoreCellState) {
  SellMachine(_machineStoreCellState.machineState);
  _machineStoreCellState.InitFromMachineState(MachineState.ConstructNone());
 }
 /// <summary>
 /// A positive amount credits the player (buying passes a negative one), with 0 experience. Order
 /// cards tied to this machine's id are then refreshed.
 /// </summary>
 protected void SellMachine(MachineState _machineState) {
  Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.RUB, _machineState.CalcSellPrice(), 0, true);
  InfoPanelController.Instance().InitPanels();
  OrderCard.ReinitStatusByMachine(_machineState.SceneObjectId);
 }
 /// <summary>
 /// Takes the first empty cell (type None), drops it and appends a new cell holding this machine.
 /// The store size stays the same, but the stored machine moves to the end of the list. Without an
 /// empty cell nothing changes and false is returned.
 /// </summary>
 public bool ToStoreMachine(MachineController _machineController) {
  bool canStore = true;
  MachineState machineState = _machineController.MachineState;
  MachineStoreCellState machineStoreCellState = Singleton.Instance.gameDataManager.machineStoreList.Find((MachineStoreCellState x) => {
   return x.typeOfMachine == MachineDescription.TypeOfMachine.None;
  });
  if (machineStoreCellState == null) {
   canStore = false;
  }
  if (canStore) {
   Singleton.Instance.gameDataManager.machineStoreList.Remove(machineStoreCellState);
   MachineStoreCellState machineStoreCellStateNew = new MachineStoreCellState(machineState);
   Singleton.Instance.gameDataManager.machineStoreList.Add(machineStoreCellStateNew);
   RemoveMachineFromWorkshop(_machineController);
   OrderCard.ReinitStatusByMachine(_machineController.MachineId);
  }
  return canStore;
 }
 /// <summary>
 /// No money is taken here. Payment happens only if the player confirms the dialog, in
 /// SaveBoughtMachinePos. Cancel destroys the spawned object. The true result means the placement
 /// dialog was shown, not that the purchase finished.
 /// </summary>
 public bool BuyMachine(MachineDescription _machineDescription, Singleton.Currency _currency) {
  if (!Singleton.Instance.gameManager.ValidateBuy(_machineDescription, _currency, LangManager.Translate("LBLY0409"))) {
   return false;
  }
  MachineState machineState = MachineState.ConstructFromMachineDescription(_machineDescription);
  MachineController newMachineController = Singleton.Instance.workshop.SpawnMachine(_machineDescription, machineState);
  newMachineController.MovebleMode(true);
  OkCancelGlobalDialogController.Instance().ShowDialog(delegate() {
   this.SaveBoughtMachinePos(newMachineController, _currency);
  }, delegate() {
   this.DestroyBoughtMachine(newMachineController);
  }, LangManager.Translate("LBLY0476"), true, false);
  PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.MoveMachine);
  return true;
 }
 /// <summary>
 /// Also used as the cancel branch when placing from the store. The store cell is only cleared on
 /// confirm, so a cancel there leaves the machine in storage.
 /// </summary>
 protected void DestroyBoughtMachine(MachineController _machineController) {
  _machineController.MovebleMode(false);
  Singleton.Instance.camController.DestroyObject(_machineController.gameObject);
  OrderManager.OrderInfoOpendStateShow();
 }
 /// <summary>
 /// Robots get no worker. Workers are searched among outside workers in transit, then any outside
 /// worker, then, with _reattach, inside workers available for an order. Engineers are searched
 /// first among inside engineers still below HRManager.ENGINEER_MACHINE_SERVICE maintained
 /// machines, then follow the same outside and reattach order. Every candidate must meet both
 /// WorkersLvl and _emplLvl, so the higher one rules. For example, WorkersLvl 2 and _emplLvl 3 need
 /// level 3 or more.
 /// </summary>
 public void FindEmpls4Machine(MachineController _machineController, int _emplLvl = DEFAULT_NEED_EMPL_LVL, bool _reattach = false) {
  MachineState machineState = _machineController.MachineState;
  if (machineState.workerId == string.Empty && !_machineController.machineDescription.isRobot) {
   ManState manState = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
    return x.manType == ManState.ManType.Worker && x.lvl >= machineState.WorkersLvl && x.inTransit == true && x.lvl >= _emplLvl;
   });
   if (manState == null) {
    manState = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Worker && x.lvl >= machineState.WorkersLvl && x.lvl >= _emplLvl;
    });
   }
   // The inside worker found here goes through SetFree before AttachMan2Machine attaches it to
   // this machine.
   if (_reattach && manState == null) {
    manState = Singleton.Instance.workshopState.workersInsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Worker && x.lvl >= machineState.WorkersLvl && x.lvl >= _emplLvl && x.Available4Order(false);
    });
    if (manState != null) {
     manState.SetFree(false, false);
    }
   }
   if (manState != null) {
    Singleton.Instance.hrManager.AttachMan2Machine(manState, _machineController, machineState, null);
   }
  }
  if (machineState.engineerId == string.Empty) {
   ManState manState2 = Singleton.Instance.workshopState.workersInsideList.Find((ManState x) => {
    return x.manType == ManState.ManType.Engineer && x.lvl >= machineState.WorkersLvl && x.maintainedMachineCount < HRManager.ENGINEER_MACHINE_SERVICE && x.lvl >= _emplLvl;
   });
   if (manState2 == null) {
    manState2 = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Engineer && x.lvl >= machineState.WorkersLvl && x.inTransit == true && x.lvl >= _emplLvl;
    });
   }
   if (manState2 == null) {
    manState2 = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Engineer && x.lvl >= machineState.WorkersLvl && x.lvl >= _emplLvl;
    });
   }
   if (_reattach && manState2 == null) {
    manState2 = Singleton.Instance.workshopState.workersInsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Engineer && x.lvl >= machineState.WorkersLvl && x.lvl >= _emplLvl && x.Available4Order(false);
    });
    if (manState2 != null) {
     manState2.SetFree(false, _reattach);
    }
   }
   if (manState2 != null) {
    Singleton.Instance.hrManager.AttachMan2Machine(manState2, _machineController, machineState, null);
   }
  }
  // Runs whether or not anyone was attached, so the employee panel always reflects the outcome.
  InfoPanelController.Instance().InitEmplInfoPanel();
 }
 /// <summary>
 /// Tiles are computed and the state is added to the workshop list before staffing.
 /// FindEmpls4Machine then sees the machine as placed.
 /// </summary>
 protected void SaveNewMachinePos(MachineController _machineController) {
  _machineController.MovebleMode(false);
  MachineState machineState = _machineController.MachineState;
  machineState.CalcMachineTiles();
  Singleton.Instance.workshopState.machinesInsideList.Add(machineState);
  FindEmpls4Machine(_machineController, DEFAULT_NEED_EMPL_LVL, false);
  SoundManager.Instance().PlayMachineSetPos();
 }
 /// <summary>
 /// canSave is cleared for the whole placement, payment and target update, and set again at the
 /// end. The debit is the negative price in the chosen currency, and the description's expUp is
 /// granted.
 /// </summary>
 public void SaveBoughtMachinePos(MachineController _machineController, Singleton.Currency _currency) {
        GameManager.canSave = false;
        SaveNewMachinePos(_machineController);
        Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -_machineController.machineDescription.PriceValue(_currency), _machineController.machineDescription.expUp, true);
        AnalyticsController.Instance.BuySpecOferEvent(_machineController.MachineState.MachineDescription);
        // The tutorial "first machine" target completes only for a CT16k20 machine while education
        // is active.
        if (Singleton.Instance.gameDataManager.educationIsActive && _machineController.machineDescription.typeOfMachine == MachineDescription.TypeOfMachine.CT16k20) {
            PlayersTargetState playersTargetState = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduFirstMachine);
            if (playersTargetState != null && playersTargetState.IsActive()) {
              playersTargetState.SetDone(true, true);
            }
        }
        PlayersTargetState.ProcessAllActive();
        // CountMachines already includes this machine, because SaveNewMachinePos added it. For
        // example, with specOfferMaxCount 1 the first purchase gives a count of 1 and moves the
        // offer to Waiting.
        if (_machineController.machineDescription.isSpecOffer && CountMachines(_machineController.machineDescription.typeOfMachine) >= _machineController.machineDescription.specOfferMaxCount) {
            Singleton.Instance.gameDataManager.specOfferManager.SetStage(SpecOfferManager.SpecOfferStage.Waiting);
        }
            InfoPanelController.Instance().InitMachineInfoPanel();
            OrderManager.OrderInfoOpendStateShow();
            GameManager.canSave = true;
        }
 /// <summary>
 /// The stored state gets a fresh spawn position before spawning, since its old position belongs to
 /// wherever it stood before storage.
 /// </summary>
 public void SetMachine2WorkshopFromStore(MachineStoreCellState _machineStoreCellState) {
  MachineState machineState = _machineStoreCellState.machineState;
  MachineDescription machineDescription = machineState.GetMachineDescription();
  machineState.curIsoPos = Singleton.Instance.workshop.CalcSpawnPosMachine(machineDescription);
  MachineController newMachineController = Singleton.Instance.workshop.SpawnMachine(machineDescription, machineState);
  newMachineController.MovebleMode(true);
  OkCancelGlobalDialogController.Instance().ShowDialog(delegate() {
   this.SaveFromStoreMachinePos(newMachineController, _machineStoreCellState);
  }, delegate() {
   this.DestroyBoughtMachine(newMachineController);
  }, LangManager.Translate("LBLY0476"), true, false);
 }
 /// <summary>
 /// The cell is blanked only after the machine has been placed in the workshop.
 /// </summary>
 public void SaveFromStoreMachinePos(MachineController _machineController, MachineStoreCellState _machineStoreCellState) {
  SaveNewMachinePos(_machineController);
  _machineStoreCellState.InitFromMachineState(MachineState.ConstructNone());
  OrderCard.ReinitStatusByMachine(_machineController.MachineId);
 }
 /// <summary>
 /// The old position is kept and the tiles are cleared while the machine is dragged. Both dialog
 /// branches recompute the tiles and reset posBeforeMove to Vector2.zero.
 /// </summary>
 public void MoveMachine(MachineController _machineController) {
  MachineState machineState = _machineController.MachineState;
  machineState.posBeforeMove = machineState.curIsoPos;
  machineState.ClearMachineTiles();
  _machineController.MovebleMode(true);
  OkCancelGlobalDialogController.Instance().ShowDialog(delegate() {
   this.SaveMovedMachinePos(_machineController);
  }, delegate() {
   this.CancelMoveMachine(_machineController);
  }, LangManager.Translate("LBLY0477"), true, false);
 }
 /// <summary>
 /// Restores the saved position before rebuilding the tiles, so they match the old footprint again.
 /// </summary>
 public void CancelMoveMachine(MachineController _machineController) {
  MachineState machineState = _machineController.MachineState;
  _machineController.SetPositionIso(machineState.posBeforeMove);
  _machineController.MovebleMode(false);
  machineState.CalcMachineTiles();
  machineState.posBeforeMove = Vector2.zero;
 }
 /// <summary>
 /// Engineer, repairer and worker are each sent to their post at the new position. Any empty slot
 /// is skipped inside MoveEmployeeWitMachine.
 /// </summary>
 protected void SaveMovedMachinePos(MachineController _machineController) {
  _machineController.MovebleMode(false);
  MachineState machineState = _machineController.MachineState;
  machineState.CalcMachineTiles();
  this.MoveEmployeeWitMachine(_machineController, ManState.ManType.Engineer);
  this.MoveEmployeeWitMachine(_machineController, ManState.ManType.Repairer);
  this.MoveEmployeeWitMachine(_machineController, ManState.ManType.Worker);
  machineState.posBeforeMove = Vector2.zero;
  SoundManager.Instance().PlayMachineSetPos();
 }
 /// <summary>
 /// The employee's scene object is looked up by a GameObject name equal to the stored id. For an
 /// employee in transit, the path starts at the machine's employee post rather than the man's
 /// IsoPos. A path is requested only when the man's curIsoPos differs from that post.
 /// </summary>
 protected void MoveEmployeeWitMachine(MachineController _machineController, ManState.ManType _manType) {
  MachineState machineState = _machineController.MachineState;
  string text = machineState.EmplIdByType(_manType);
  if (text != string.Empty) {
   ManController component = GameObject.Find(text).GetComponent<ManController>();
   Vector2 curIsoPos = component.IsoPos;
   ManState manState = component.ManState;
   if (manState.inTransit) {
    curIsoPos = _machineController.GetEmplPos(_manType);
   }
   if (manState.curIsoPos != _machineController.GetEmplPos(_manType)) {
    component.SetPath(Singleton.Instance.workshop.GetPath(curIsoPos, _machineController.GetEmplPos(_manType)), false);
   }
  }
 }
 /// <summary>
 /// Covers every workshop, not just the current one. The first pass advances repair time, or
 /// restore time for full degradation, on machines under repair. Broken takes precedence when both
 /// apply, and the flag tells whether a repairer is attached. The second pass frees the repairer of
 /// any machine that is neither broken nor degraded but still has a repairerId. FindAll returns a
 /// new list, so SetFree can change machine state during iteration.
 /// </summary>
 public void UpdateRepairedMachines() {
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   foreach (MachineState machineState in workshopState.machinesInsideList.FindAll((MachineState x) => {
    return (x.IsBroken || x.IsFullDegradation) && x.IsRepaired;
   })) {
    ManState emplState = machineState.GetEmplState(ManState.ManType.Repairer);
    if (machineState.IsBroken) {
     machineState.IncRepairTime(emplState != null);
    } else if (machineState.IsFullDegradation) {
     machineState.IncRestoreTime(emplState != null);
    }
   }
   foreach (MachineState machineState2 in workshopState.machinesInsideList.FindAll((MachineState x) => {
    return !x.IsBroken && !x.IsFullDegradation && x.repairerId != string.Empty;
   })) {
    ManState emplState2 = machineState2.GetEmplState(ManState.ManType.Repairer);
    if (emplState2 != null) {
     emplState2.SetFree(false, false);
    }
   }
  }
 }
 /// <summary>
 /// The default is false, but a call with no arguments binds to the parameterless overload below,
 /// because C# prefers the candidate that needs no default arguments. Stored machines come only
 /// from non-blank store cells.
 /// </summary>
 public System.Collections.Generic.List<MachineState> GetMachineList(bool _withStored = false) {
  System.Collections.Generic.List<MachineState> list = new System.Collections.Generic.List<MachineState>();
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   list.AddRange(workshopState.machinesInsideList);
  }
  if (_withStored) {
   foreach (MachineStoreCellState machineStoreCellState in Singleton.Instance.gameDataManager.machineStoreList.FindAll((MachineStoreCellState x) => {
    return !x.IsBlank();
   })) {
    list.Add(machineStoreCellState.machineState);
   }
  }
  return list;
 }
 public System.Collections.Generic.List<MachineState> GetMachineList4ManState(ManState _manState) {
  return Singleton.Instance.machineManager.GetMachineList().FindAll((MachineState x) => {
   // && binds tighter than ||, so each of the three alternatives pairs an id field with the man's
   // matching type.
   return x.workerId == _manState.SceneObjectId && _manState.manType == ManState.ManType.Worker || (x.engineerId == _manState.SceneObjectId && _manState.manType == ManState.ManType.Engineer) || (x.repairerId == _manState.SceneObjectId && _manState.manType == ManState.ManType.Repairer);
  });
 }
 public System.Collections.Generic.List<MachineState> GetMachineList() {
  System.Collections.Generic.List<MachineState> list = new System.Collections.Generic.List<MachineState>();
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   list.AddRange(workshopState.machinesInsideList);
  }
  return list;
 }
 /// <summary>
 /// Counts machines in all workshops plus store cells with a non-null state of that type.
 /// </summary>
 public static int CountMachines(MachineDescription.TypeOfMachine _typeOfMachine) {
  int num = 0;
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   num += workshopState.machinesInsideList.FindAll((MachineState x) => {
    return x.typeOfMachine == _typeOfMachine;
   }).Count;
  }
  num += Singleton.Instance.gameDataManager.machineStoreList.FindAll((MachineStoreCellState x) => {
   return x.machineState != null && x.machineState.typeOfMachine == _typeOfMachine;
  }).Count;
  return num;
 }
 /// <summary>
 /// A store cell counts only if it has a state and is not blank.
 /// </summary>
 public static int CountMachines() {
  int num = 0;
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   num += workshopState.machinesInsideList.Count;
  }
  num += Singleton.Instance.gameDataManager.machineStoreList.FindAll((MachineStoreCellState x) => {
   return x.machineState != null && !x.IsBlank();
  }).Count;
  return num;
 }
 /// <summary>
 /// Stops at the first workshop with a match and checks the store only if none was found.
 /// </summary>
 public static bool HasMachine(MachineDescription.TypeOfMachine _typeOfMachine) {
  bool result = false;
  foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList) {
   result = workshopState.machinesInsideList.Exists((MachineState x) => {
    return x.typeOfMachine == _typeOfMachine;
   });
   if (result) {
    break;
   }
  }
  if (!result) {
   result = Singleton.Instance.gameDataManager.machineStoreList.Exists((MachineStoreCellState x) => {
    return x.machineState != null && x.machineState.typeOfMachine == _typeOfMachine;
   });
  }
  return result;
 }
 /// <summary>
 /// Only machines under repair while broken are recalculated; degraded-only ones are skipped. Any
 /// exception is logged with its message and ends the pass.
 /// </summary>
 public static void RecalcRepairedTime() {
  try {
   foreach (MachineState machineState in Singleton.Instance.machineManager.GetMachineList().FindAll((MachineState x) => {
    return x.IsRepaired && x.IsBroken;
   })) {
    machineState.RecalcRepairedDateTime();
   }
  } catch (System.Exception ex) {
   Debug.LogError(string.Format("MachineManager.RecalcRepairedTime() | {0}", ex.Message));
  }
 }
 /// <summary>
 /// Searches workshop and stored machines by SceneObjectId and returns the first match. It returns
 /// null when no game data manager exists or nothing matches.
 /// </summary>
 public static MachineState FindMachine(string _machineId) {
  MachineState result = null;
  if (Singleton.Instance.IsGameDataManagerNotNull()) {
   result = Singleton.Instance.machineManager.GetMachineList(true).Find((MachineState x) => {
    return x.SceneObjectId == _machineId;
   });
  }
  return result;
 }
 /// <summary>
 /// A state-only variant of FindEmpls4Machine for any workshop. It uses _workshopState's inside
 /// list, does not prefer workers in transit, and passes a null controller with the workshop state
 /// to AttachMan2Machine. A null argument returns before anything else.
 /// </summary>
 public void FindEmpls4MachineByStates(MachineState _machineState, WorkshopState _workshopState, int _emplLvl = DEFAULT_NEED_EMPL_LVL, bool _reattach = false) {
  if (_machineState == null || _workshopState == null) {
   return;
  }
  if (_machineState.workerId == string.Empty && !_machineState.MachineDescription.isRobot) {
   ManState manState = null;
   if (manState == null) {
    manState = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Worker && x.lvl >= _machineState.WorkersLvl && x.lvl >= _emplLvl;
    });
   }
   if (_reattach && manState == null) {
    manState = _workshopState.workersInsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Worker && x.lvl >= _machineState.WorkersLvl && x.lvl >= _emplLvl && x.Available4Order(false);
    });
    if (manState != null) {
     manState.SetFree(false, false);
    }
   }
   if (manState != null) {
    Singleton.Instance.hrManager.AttachMan2Machine(manState, null, _machineState, _workshopState);
   }
  }
  if (_machineState.engineerId == string.Empty) {
   ManState manState2 = _workshopState.workersInsideList.Find((ManState x) => {
    return x.manType == ManState.ManType.Engineer && x.lvl >= _machineState.WorkersLvl && x.maintainedMachineCount < HRManager.ENGINEER_MACHINE_SERVICE && x.lvl >= _emplLvl;
   });
   if (manState2 == null) {
    manState2 = Singleton.Instance.gameDataManager.workersOutsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Engineer && x.lvl >= _machineState.WorkersLvl && x.lvl >= _emplLvl;
    });
   }
   if (_reattach && manState2 == null) {
    manState2 = _workshopState.workersInsideList.Find((ManState x) => {
     return x.manType == ManState.ManType.Engineer && x.lvl >= _machineState.WorkersLvl && x.lvl >= _emplLvl && x.Available4Order(false);
    });
    if (manState2 != null) {
     manState2.SetFree(false, _reattach);
    }
   }
   if (manState2 != null) {
    Singleton.Instance.hrManager.AttachMan2Machine(manState2, null, _machineState, _workshopState);
   }
  }
  InfoPanelController.Instance().InitEmplInfoPanel();
 }
}
