/*
 * Keeps a saved card for each repeatable order, recording the workshop and machines that last ran
 * it so the order can be offered again. InitFromOrderActiveState copies workshop and machine ids
 * from a running order and gives each machine to this card alone. InitStatus then checks the
 * order, each machine, the stop list, the active orders and factory fame to set one status. It
 * removes the card from the game data list when a machine is busy or missing. RecalcReady counts
 * Ready cards into a shared static counter, and the Reinit helpers rerun the check by order, by
 * machine, for all cards or for cards short of fame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OrderCard
{
  /// <summary>
  /// Count of Ready cards in the game data list; only RecalcReady refreshes it.
  /// </summary>
  protected static int readyCounter;
  public List<string> machineIdList = new List<string>();
  public string orderId = string.Empty;
  public string workshopId = string.Empty;
  /// <summary>
  /// These caches are not saved. Each is looked up again after the language change counter moves,
  /// so the looked-up objects match the current language.
  /// </summary>
  [NonSerialized]
  protected OrderDescription orderDescription;
  public OrderCard.OrderCardStatus status;
  [NonSerialized]
  protected WorkshopState curWorkshopState;
  [NonSerialized]
  protected int langChangeNumOrderDescription;
  [NonSerialized]
  protected int langChangeNumWorkshopState;

  public OrderCard(string _orderId)
  {
    this.orderId = _orderId;
  }

  public static int ReadyCounter
  {
    get
    {
      return OrderCard.readyCounter;
    }
  }

  public OrderDescription OrderDescription
  {
    get
    {
      // With an empty orderId the cache is left as it is, which after loading is null.
      if (this.orderDescription == null || this.langChangeNumOrderDescription != LangManager.Instance.ChangeCounter)
      {
        if (!AbstractDataSaveManager.StrIsNull(this.orderId))
        {
          this.orderDescription = Singleton.Instance.orderItemRepository.FindOrder(this.orderId, false);
          this.langChangeNumOrderDescription = LangManager.Instance.ChangeCounter;
        }
      }
      return this.orderDescription;
    }
  }

  public WorkshopState WorkshopState
  {
    get
    {
      if (this.curWorkshopState == null || this.langChangeNumWorkshopState != LangManager.Instance.ChangeCounter)
      {
        if (Singleton.Instance.IsGameDataManagerNotNull() && !AbstractDataSaveManager.StrIsNull(this.workshopId))
        {
          this.curWorkshopState = Singleton.Instance.gameDataManager.workshopList.Find(x => x.WorkshopId == this.workshopId);
          this.langChangeNumWorkshopState = LangManager.Instance.ChangeCounter;
        }
      }
      return this.curWorkshopState;
    }
  }

  public static void InitFromOrderActiveState(OrderActiveState _orderActiveState)
  {
    try
    {
      // One-off orders never get a card.
      if (!Singleton.Instance.IsGameDataManagerNotNull() || _orderActiveState.OrderDescription.oneOff)
        return;
      OrderCard orderCard = OrderCard.FindOrCreate(_orderActiveState.OrderId);
      if (orderCard == null)
        return;
      orderCard.workshopId = _orderActiveState.WorkshopId;
      // The machine list is rebuilt from scratch from the active order.
      orderCard.machineIdList.Clear();
      using (List<MachineState>.Enumerator machineEnumerator = _orderActiveState.MachineList.GetEnumerator())
      {
        while (machineEnumerator.MoveNext())
        {
          MachineState machineState = machineEnumerator.Current;
          orderCard.machineIdList.Add(machineState.SceneObjectId);
          // Any other card listing this machine is removed, so a machine belongs to at most one
          // card. FindAll returns a new list, which lets the loop remove from orderCardList while
          // iterating.
          foreach (OrderCard otherCard in Singleton.Instance.gameDataManager.orderCardList.FindAll(x =>
          {
            if (x.orderId != orderCard.orderId)
              return x.machineIdList.Contains(machineState.SceneObjectId);
            return false;
          }))
            Singleton.Instance.gameDataManager.orderCardList.Remove(otherCard);
        }
      }
      orderCard.InitStatus(true);
    }
    catch (Exception ex)
    {
      Debug.LogError(string.Format("OrderCard.InitFromOrderActiveState() | {0}", ex.Message));
    }
  }

  public bool IsNeedToDelete()
  {
    // Only MachineIsBusy and MachineNotFound mark a card for removal.
    if (this.status != OrderCard.OrderCardStatus.MachineIsBusy && this.status != OrderCard.OrderCardStatus.MachineNotFound)
      return this.status == OrderCard.OrderCardStatus.MachineNotFound;
    return true;
  }

  public bool IsMachinesOk()
  {
    // Returns false for the four machine problems (busy, not found, invalid, moved); any other
    // status lets InitStatus go on to the order-level checks.
    if (this.status != OrderCard.OrderCardStatus.MachineIsBusy && this.status != OrderCard.OrderCardStatus.MachineNotFound && (this.status != OrderCard.OrderCardStatus.HasInvalidMachine && this.status != OrderCard.OrderCardStatus.MachineWasMoved))
      return this.status != OrderCard.OrderCardStatus.MachineWasMoved;
    return false;
  }

  public void InitStatus(bool _recalcReady = true)
  {
    try
    {
      if (!Singleton.Instance.IsGameDataManagerNotNull())
        return;
      // The status starts as Ready, and each check below may overwrite it.
      this.status = OrderCard.OrderCardStatus.Ready;
      if (this.OrderDescription == null)
      {
        this.status = OrderCard.OrderCardStatus.OrderNotFound;
      }
      else
      {
        foreach (string machineId in this.machineIdList)
        {
          // Machines are checked in list order. A later problem overwrites an earlier one, a
          // healthy machine leaves the status unchanged, and the loop stops at the first busy or
          // missing machine.
          MachineState machineState = MachineManager.FindMachine(machineId);
          if (machineState != null)
          {
            // A machine counts as busy only when it holds a different order; holding this same
            // order is fine.
            if (machineState.HasOrder && machineState.OrderId != this.orderId)
              this.status = OrderCard.OrderCardStatus.MachineIsBusy;
            else if (machineState.IsBroken || machineState.IsFullDegradation)
              this.status = OrderCard.OrderCardStatus.HasInvalidMachine;
            else if (Singleton.Instance.gameDataManager.workshopList.Find(x => x.WorkshopId == this.workshopId) == null || !Singleton.Instance.gameDataManager.workshopList.Find(x => x.WorkshopId == this.workshopId).machinesInsideList.Exists(x => x.SceneObjectId == machineState.SceneObjectId))
              this.status = OrderCard.OrderCardStatus.MachineWasMoved;
          }
          else
            this.status = OrderCard.OrderCardStatus.MachineNotFound;
          if (this.IsNeedToDelete())
            break;
        }
        // Order-level checks run only if no machine problem was found, in priority order: stop
        // list, then already active, then fame. An active order with too little fame therefore
        // still shows Active.
        if (this.IsMachinesOk())
        {
          if (Singleton.Instance.gameDataManager.ordersStopList.Contains(this.orderId))
            this.status = OrderCard.OrderCardStatus.InStopList;
          else if (Singleton.Instance.gameDataManager.orderActiveList.Exists(x => x.OrderId == this.orderId))
            this.status = OrderCard.OrderCardStatus.Active;
          else if (!this.IsFameEnough())
            this.status = OrderCard.OrderCardStatus.FactoryFameNotEnough;
        }
      }
      // A removed card keeps its status, so a caller still holding it can read why it was dropped.
      if (this.IsNeedToDelete() && Singleton.Instance.gameDataManager.orderCardList.Contains(this))
        Singleton.Instance.gameDataManager.orderCardList.Remove(this);
      // Batch callers pass false and recount once at the end.
      if (!_recalcReady)
        return;
      OrderCard.RecalcReady();
    }
    catch (Exception ex)
    {
      Debug.LogError(string.Format("OrderCard.InitStatus() | {0}", ex.Message));
    }
  }

  public static void RecalcReady()
  {
    OrderCard.readyCounter = Singleton.Instance.gameDataManager.orderCardList.FindAll(x => x.IsReady()).Count;
  }

  public bool IsReady()
  {
    return this.status == OrderCard.OrderCardStatus.Ready;
  }

  public bool IsFameEnough()
  {
    if (Singleton.Instance.IsGameDataManagerNotNull() && this.OrderDescription != null)
      return (double) this.OrderDescription.famePercent <= Singleton.Instance.gameDataManager.factoryState.Fame;
    return false;
  }

  public static bool ReinitStatusByMachine(string _machineId)
  {
    // Only the first card listing this machine is rechecked; the result says whether such a card
    // was found.
    OrderCard orderCard = OrderCard.FindByMachine(_machineId);
    if (orderCard != null)
      orderCard.InitStatus(true);
    return orderCard != null;
  }

  public static bool ReinitStatus(string _orderId)
  {
    OrderCard orderCard = OrderCard.Find(_orderId);
    if (orderCard != null)
      orderCard.InitStatus(true);
    return orderCard != null;
  }

  /// <summary>
  /// Creates and registers a card only when the repository knows the order and it is not one-off.
  /// Otherwise it returns null, as it also does when game data is missing.
  /// </summary>
  public static OrderCard FindOrCreate(string _orderId)
  {
    OrderCard orderCard = null;
    if (Singleton.Instance.IsGameDataManagerNotNull())
    {
      orderCard = Singleton.Instance.gameDataManager.orderCardList.Find(x => x.orderId == _orderId);
      if (orderCard == null)
      {
        OrderDescription orderDescription = Singleton.Instance.orderItemRepository.FindOrder(_orderId, false);
        if (orderDescription != null && !orderDescription.oneOff)
        {
          orderCard = new OrderCard(_orderId);
          Singleton.Instance.gameDataManager.orderCardList.Add(orderCard);
        }
      }
    }
    return orderCard;
  }

  public static OrderCard Find(string _orderId)
  {
    OrderCard orderCard = null;
    if (Singleton.Instance.IsGameDataManagerNotNull())
      orderCard = Singleton.Instance.gameDataManager.orderCardList.Find(x => x.orderId == _orderId);
    return orderCard;
  }

  public static OrderCard FindByMachine(string _machineId)
  {
    OrderCard orderCard = null;
    if (Singleton.Instance.IsGameDataManagerNotNull())
      orderCard = Singleton.Instance.gameDataManager.orderCardList.Find(x => x.machineIdList.Contains(_machineId));
    return orderCard;
  }

  public static void ReinitStatusAll()
  {
    try
    {
      if (!Singleton.Instance.IsGameDataManagerNotNull())
        return;
      // Iterates a copy made by FindAll because InitStatus may remove the card from orderCardList.
      // Each card skips its own recount, and one recount follows.
      foreach (OrderCard orderCard in Singleton.Instance.gameDataManager.orderCardList.FindAll(x => true))
        orderCard.InitStatus(false);
      OrderCard.RecalcReady();
    }
    catch
    {
    }
  }

  public static void ReinitStatusFameNotEnough()
  {
    try
    {
      if (!Singleton.Instance.IsGameDataManagerNotNull())
        return;
      // Rechecks only the cards held back by fame, for example after factory fame rises; other
      // errors are swallowed silently here.
      foreach (OrderCard orderCard in Singleton.Instance.gameDataManager.orderCardList.FindAll(x => x.status == OrderCard.OrderCardStatus.FactoryFameNotEnough))
        orderCard.InitStatus(false);
      OrderCard.RecalcReady();
    }
    catch
    {
    }
  }

  public enum OrderCardStatus
  {
    [EnumDisplayTxt("LBLY0003")] Ready,
    [EnumDisplayTxt("LBLY0004")] Active,
    [EnumDisplayTxt("LBLY0005")] InStopList,
    [EnumDisplayTxt("LBLY0006")] HasInvalidMachine,
    [EnumDisplayTxt("LBLY0007")] MachineWasMoved,
    [EnumDisplayTxt("LBLY0008")] MachineNotFound,
    [EnumDisplayTxt("LBLY0009")] MachineIsBusy,
    [EnumDisplayTxt("LBLY0010")] FactoryFameNotEnough,
    [EnumDisplayTxt("LBLY0011")] OrderNotFound,
    [EnumDisplayTxt("LBLY0012")] StoreIsFull,
    [EnumDisplayTxt("LBLY0013")] MoneyNotEnough,
  }
}
