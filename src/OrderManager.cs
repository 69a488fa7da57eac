/*
 * Coordinates taking, cancelling and ticking production orders, and remembers where the order list
 * window was so it can be reopened later. Taking an order stamps the order id onto the chosen
 * machines and their staff, spends materials, registers a new OrderActiveState in the game data's
 * active list, and then refreshes hints, the order card and the alarm badge. Cancelling goes
 * through a confirmation dialog and refuses orders that are already completed. The static
 * open-state fields are filled by OrderInfoOpendStateSave and read by OrderInfoOpendStateShow;
 * both methods reset them, so a saved state can be shown only once.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OrderManager
{
    #region Опенд-стейт
    /// <summary>
    /// Shared across all instances: the order list scroll position, the order shown in the info
    /// window, the active tab number (-1 means none) and a flag that marks the set as valid.
    /// OrderInfoOpendStateReset restores these defaults.
    /// </summary>
    protected static Vector2 orderListWindowPos = Vector2.zero;
    protected static OrderDescription orderDescriptionOpendState = null;
    protected static int activeTabNumOpendState = -1;
    protected static bool isOrderStateOpend = false;
        
    #endregion

    public void RunOrderSelectMode(OrderDescription _orderDescription)
    {
        OrderSelectMode.Instance.Run(_orderDescription, false);
    }

    /// <summary>
    /// Выставляет OderId на заданные станы
    /// </summary>
    public void SetOrderId2States(List<MachineState> _machineList, string _orderId, bool _isCancel)
    {
        // When cancelling, the machine's OrderId is set to the empty string, but the ManStates
        // still receive the real _orderId together with the cancel flag, and SetLastOrderId
        // decides what to do with it.
        foreach (var item in _machineList)
        {
            item.OrderId = (_isCancel) ? string.Empty : _orderId;

            SetOrderId2ManState(item.GetEmplState(ManState.ManType.Worker), _orderId, _isCancel);
            SetOrderId2ManState(item.GetEmplState(ManState.ManType.Engineer), _orderId, _isCancel);
        }                
    }

    /// <summary>
    /// Only the worker and engineer states that actually exist on a machine are updated; a null
    /// ManState is skipped.
    /// </summary>
    protected void SetOrderId2ManState(ManState _manState, string _orderId, bool _isCancel)
    {
        if (_manState != null)
        {
            _manState.SetLastOrderId(_orderId, _isCancel);
        }
    }

    /// <summary>
    /// If _workshopId is empty, the current workshop's id is used instead. The order is hidden from
    /// both the "all" tab and the stop-list tab before its active state is built.
    /// </summary>
    public void TakeOrder(OrderDescription _orderDescription, List<MachineState> _selectedMachines, string _workshopId)
    {
        // Both flags are set here and cleared again at the end of the method, so they cover every
        // step of creating the order.
        Singleton.isTakeOrderTime = true;
        GameManager.canSave = false;

        Singleton.Instance.uiManager.HideUITileOrder(_orderDescription, "TAB_NAME_ORDER_ALL");
        Singleton.Instance.uiManager.HideUITileOrder(_orderDescription, "TAB_NAME_ORDER_STOPLIST");

        // The active state is built from the same _selectedMachines list that SetOrderId2States
        // then stamps with the order's ItemId.
        OrderActiveState orderActiveState = new OrderActiveState(_orderDescription.ItemId,
                                                                  AbstractDataSaveManager.StrIsNull(_workshopId) ? Singleton.Instance.workshopState.WorkshopId : _workshopId,
                                                                  _selectedMachines); // список станов заказа                                                                                                                                                                                                                                                            

        // Сначала выставляем станы из _selectedMachines
        SetOrderId2States(_selectedMachines, _orderDescription.ItemId, false);

        // Меняем количество материалов
        Singleton.Instance.materialManager.SpendMaterials(_orderDescription);

        // Сохраняем
        Singleton.Instance.gameDataManager.orderActiveList.Add(orderActiveState); // Добавляем в список активных заказов        

        // Выполняем стартовые действия с данными для создания заказа        
        orderActiveState.CalcStopIntervals();
        // The status is set to Process before InitStates and CalcNewStatus run on the new state.
        orderActiveState.SetStatus(OrderActiveState.Status.Process, false);
        orderActiveState.InitStates();

        // расчитываем новый статус
        orderActiveState.CalcNewStatus();

        // инициализируем и выполняем пошаговую проводку, если еще не было ни одного заказа
        PlayersTargetEduState.DoneEducation();
        // подсказка для взятия первого заказа закрывается к хренам
        PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.FirstOrderIsTaken);
        // подсказка прибыли от первого заказа
        PlayersTargetEduState_OrderProfit.ProcessThis();

        // подсказка плашки фабричной прибавки после первого взятого заказа, если нужно
        PlayersTargetEduState_FactoryFame.ActivateIfReady();

        // Визуализация (один из обсерверов)
        OrderCard.InitFromOrderActiveState(orderActiveState);        

        // Recounts the visible white-list orders, so the badge reflects that this order was hidden
        // above.
        RefrashOrdersAlarmCircle();

        // factoryFameAlarm only ever goes up: it keeps the larger of its current value and this
        // order's famePercent.
        if (Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.factoryFameAlarm < _orderDescription.famePercent)
        {
            Singleton.Instance.gameDataManager.factoryFameAlarm = _orderDescription.famePercent;
        }

        GameManager.canSave = true;
        Singleton.isTakeOrderTime = false;
    }

    public void CancelOrderDialog(OrderActiveState _orderActiveState)
    {

        // The title, message and button label are looked up through LangManager. Confirming calls
        // CancelOrder with _showError left at true.
        InfoActionDialogController.Instance().ShowDialog(
            LangManager.Translate("LBLY0480"),
            LangManager.Translate("LBLY0307"),
            LangManager.Translate("LBLY0308"),
            delegate
            {
                CancelOrder(_orderActiveState);
            }
        );
    }

    /// <summary>
    /// A completed order cannot be cancelled. In both branches the orders info window is closed if
    /// it is open, and only the completed branch can show an error dialog.
    /// </summary>
    public void CancelOrder(OrderActiveState _orderActiveState, bool _showError=true)
    {
        if (_orderActiveState.CurStatus != OrderActiveState.Status.Completed)
        {
            _orderActiveState.SetStatus(OrderActiveState.Status.Cancelled, false);
            WindowOrdersInfoController.Instance().CloseIfActive();

            // выключаем звук
            if (SoundManager.Instance())
            {
                SoundManager.Instance().StopMachineSound();
            }

        }
        else
        {
            WindowOrdersInfoController.Instance().CloseIfActive();
            if (_showError)
            {
               InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0481"), LangManager.Translate("LBLY0424"));
            }
            
        }
    }

    public void UpdateStates()
    {
        // The loop runs over a ToList copy, so it keeps working even if orderActiveList changes
        // during IncProcessedTime.
        List<OrderActiveState> redyOrders = Singleton.Instance.gameDataManager.orderActiveList.ToList();
        // 1. Пробегаем по всем взятым заказам
        foreach (var orderActiveState in redyOrders)
        {
            // 1.1. Фиксируем время для каждого заказа
            orderActiveState.IncProcessedTime(true);
        }
    }

    /// <summary>
    /// The badge is shown only when at least one white-list order is visible. Its text is set to
    /// the count either way, for example "0" when hidden or "3" with three visible orders.
    /// </summary>
    public static void RefrashOrdersAlarmCircle()
    {
        // Выполняем корректировку зеленого кружка
        int whiteListCount = Singleton.Instance.orderItemRepository.GetWhiteList().FindAll(x => x.Visible()).Count;
        Singleton.Instance.uiManager.orderAlarmCircle.SetActive(whiteListCount > 0);
        Singleton.Instance.uiManager.orderAlarmText.text = Singleton.Int2Str(whiteListCount);
    }

    /// <summary>
    /// Clears the saved open state, so OrderInfoOpendStateShow will do nothing until the next
    /// successful save.
    /// </summary>
    public static void OrderInfoOpendStateReset()
    {
        orderListWindowPos = Vector2.zero;
        orderDescriptionOpendState = null;
        isOrderStateOpend = false;
        activeTabNumOpendState = -1;
    }

    public static void OrderInfoOpendStateInit(WindowContentScrollVController _scrollController)
    {
        // Nothing is recorded, and the flag stays false, when the scroll place has no
        // RectTransform.
        RectTransform rt = _scrollController.scrollPlace.GetComponent<RectTransform>();
        if (rt)
        {
            orderListWindowPos = rt.localPosition;
            orderDescriptionOpendState = WindowOrdersInfoController.Instance().OrderDescription;
            activeTabNumOpendState = _scrollController.windowController.activeTab.tabNum;

            isOrderStateOpend = true;
        }
    }

    /// <summary>
    /// Resets first, so the saved state is left empty whenever the info window is closed, has no
    /// order, or no matching controller is found. Exceptions are only logged.
    /// </summary>
    public static void OrderInfoOpendStateSave()
    {
        try
        {
            OrderInfoOpendStateReset();
            
            if (WindowOrdersInfoController.Instance().gameObject.activeSelf &&
                WindowOrdersInfoController.Instance().OrderDescription != null)
            {
                // The first scroll controller in the scene that belongs to the OrderList window,
                // has an active tab and has a scroll place is used, and the search stops there.
                WindowContentScrollVController[] objects = Object.FindObjectsOfType<WindowContentScrollVController>();
                foreach (WindowContentScrollVController item in objects)
                {
                    if (item.windowController && item.windowController.activeTab != null &&
                        item.windowTabContentScrollV.defaultWindowType == WindowDefaultController.DefaultWindowType.OrderList &&
                        item.scrollPlace)
                    {
                        OrderInfoOpendStateInit(item);
                        break;
                    }
                }
            }
        }
        catch (System.Exception _ex)
        {
            Debug.LogError("OrderManager.OrderInfoOpendStateSave() | " + _ex.Message);
        }
    }

    /// <summary>
    /// Requires a prior successful OrderInfoOpendStateSave. The order list window is reopened on
    /// the saved tab, then its scroll position and the order info window are restored.
    /// </summary>
    public static void OrderInfoOpendStateShow()
    {
        try
        {
            if (isOrderStateOpend && orderDescriptionOpendState != null && Singleton.Instance.uiManager != null)
            {                
                Singleton.Instance.uiManager.ShowDefaultWindow(3, activeTabNumOpendState);
                WindowContentScrollVController[] objects = Object.FindObjectsOfType<WindowContentScrollVController>();
                foreach (WindowContentScrollVController item in objects)
                {
                    if (item.windowController && item.windowController.activeTab != null &&
                        item.windowTabContentScrollV.defaultWindowType == WindowDefaultController.DefaultWindowType.OrderList &&
                        item.scrollPlace)
                    {                        
                        RectTransform rt = item.scrollPlace.GetComponent<RectTransform>();
                        if (rt)
                        {
                            // Restores the scroll offset that OrderInfoOpendStateInit captured
                            // from localPosition.
                            rt.localPosition = orderListWindowPos;
                        }
                        break;
                    }
                }

                WindowOrdersInfoController.Instance().ShowOrderInfoWindowAll(orderDescriptionOpendState);
            }
            // Runs whether or not anything was shown, so each saved state is used at most once.
            OrderInfoOpendStateReset();
        }
        catch (System.Exception _ex)
        {
            Debug.LogError("OrderManager.OrderInfoOpendStateShow() | " + _ex.Message);
        }
    }
}
