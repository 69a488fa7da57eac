/*
 * These tests drive orders end to end on a freshly started game. The helpers prepare an order by
 * buying its machines in RUB (each placement confirmed with OK), hiring its staff and buying its
 * materials. They then open the order list and its info window and take the order by tapping
 * machines in select mode. Pass moves an active order's last tick back with TestGame.Elapse, and a
 * one-second frame then processes that time. The tests check how taking, completing, cancelling,
 * the stop list, full boxes, breakdowns and the gold services change the lists in GameDataManager
 * and the states of the machines. The helpers must run in the order GetReady, then TakeByTaps,
 * then Pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OrderTests
{
    /// <summary>
    /// Gdm reads the singleton on every use, so it follows the game started by each test.
    /// </summary>
    private static GameDataManager Gdm { get { return Singleton.Instance.gameDataManager; } }

    private static OrderDescription Order(string _id)
    {
        // The short id such as "1" goes through Id2OrderId before the lookup.
        return Singleton.Instance.orderItemRepository.FindOrder(OrderItemRepository.Id2OrderId(_id));
    }

    // What the player gets ready before taking an order: the machines bought in the shop and
    // placed (the placement dialog's OK), the staff hired and the materials bought.
    private static void BuyMachines(OrderDescription _order)
    {
        foreach (KeyValuePair<MachineDescription, int> machine in _order.machineList)
            for (int i = 0; i < machine.Value; i++)
            {
                Assert.True(Singleton.Instance.machineManager.BuyMachine(machine.Key, Singleton.Currency.RUB));
                // Each purchase opens a placement dialog, and its OK places the machine before the
                // next one is bought.
                OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
            }
    }

    private static void HireStaff(OrderDescription _order)
    {
        // Only the keys are read, so one man is recruited per entry whatever count manList holds.
        foreach (ManDescription man in _order.manList.Keys)
            Singleton.Instance.hrManager.RecruitMan(man);
    }

    private static void BuyMaterials(OrderDescription _order)
    {
        foreach (KeyValuePair<MaterialDescription, int> material in _order.materialList)
            Assert.True(Singleton.Instance.materialManager.BuyMaterial(material.Key, Singleton.Currency.RUB, false, material.Value));
    }

    private static void GetReady(OrderDescription _order)
    {
        BuyMachines(_order);
        HireStaff(_order);
        BuyMaterials(_order);
        TestGame.Frames(2);
    }

    private static MachineController Controller(MachineState _machine)
    {
        return GameObject.Find(_machine.SceneObjectId).GetComponent<MachineController>();
    }

    // The order list's tile of the order on the open tab.
    private static WindowTileIniterOrderListAll Tile(OrderDescription _order)
    {
        // This returns null when the order is not on the open tab, and the stop-list test relies
        // on that.
        return UnityEngine.Object.FindObjectsOfType<WindowTileIniterOrderListAll>().FirstOrDefault(x => x.itemDescription == _order);
    }

    // The order list → the order's tile → its info window.
    private static WindowOrdersInfoController OpenInfo(OrderDescription _order)
    {
        // Tab 0 of window 3 lists the orders that can be taken. The tests use tab 1 for active
        // orders and tab 2 for the stop list.
        Singleton.Instance.uiManager.ShowDefaultWindow(3);
        TestGame.Frames(2);
        Tile(_order).getOrderButton.onClick.Invoke();
        TestGame.Frames(1);
        return WindowOrdersInfoController.Instance();
    }

    // The info window's accept, the order list closed to see the workshop, then a tap on each
    // machine.
    private static OrderActiveState TakeByTaps(OrderDescription _order)
    {
        OpenInfo(_order).TakeOrder();
        // The order list is closed so that the machines in the workshop can be tapped.
        UnityEngine.Object.FindObjectOfType<WindowDefaultController>().CloseWindow();
        foreach (MachineState machine in _order.GetAvailableMachines())
            Controller(machine).OnClick();
        TestGame.Frames(2);
        return OrderActiveState.Find(_order.ItemId);
    }

    // Lets _seconds of wall time pass for the order (its last tick moved back), then runs a tick.
    private static void Pass(OrderActiveState _order, float _seconds)
    {
        TestGame.Elapse(_order, _seconds);
        // The one-second frame is the tick that processes the elapsed time.
        TestGame.Frames(1, 1f);
    }

    [Fact]
    public void OrderGoesToTheStopListAndBack()
    {
        TestGame.Start();
        // Level 2 makes order "2" available. The first order offers neither list button, and the
        // second can be put on the stop list.
        Gdm.playerState.Lvl = 2;
        OrderDescription first = Order("1"), second = Order("2");
        Singleton.Instance.uiManager.ordersButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        TestGame.Frames(2);
        Assert.False(Tile(first).orderToStopListButton.gameObject.activeSelf);
        Assert.False(Tile(first).orderToWhiteListButton.gameObject.activeSelf);
        Assert.True(Tile(second).orderToStopListButton.gameObject.activeSelf);
        Assert.False(Tile(second).orderToWhiteListButton.gameObject.activeSelf);

        Tile(second).orderToStopListButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.Contains(second.ItemId, Gdm.ordersStopList);
        Assert.DoesNotContain(second, Singleton.Instance.orderItemRepository.GetWhiteList());
        // A stopped order leaves the open tab, so Tile returns null. On tab 2 it shows the button
        // to bring it back.
        Assert.Null(Tile(second));

        Singleton.Instance.uiManager.ShowDefaultWindow(3, 2);
        TestGame.Frames(2);
        Assert.False(Tile(second).orderToStopListButton.gameObject.activeSelf);
        Assert.True(Tile(second).orderToWhiteListButton.gameObject.activeSelf);
        Tile(second).orderToWhiteListButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.DoesNotContain(second.ItemId, Gdm.ordersStopList);
        Assert.Contains(second, Singleton.Instance.orderItemRepository.GetWhiteList());
        Assert.Null(Tile(second));
    }

    [Fact]
    public void OrderIsTakenWithTheMachinesTapped()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        // Order "1" needs one machine, so the workshop holds exactly that one.
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();

        Singleton.Instance.uiManager.ShowDefaultWindow(3);
        TestGame.Frames(2);
        Tile(order).getOrderButton.onClick.Invoke();
        WindowOrdersInfoController window = WindowOrdersInfoController.Instance();
        Assert.True(window.gameObject.activeSelf);
        Assert.True(window.acceptButton.interactable);
        // Taking the order closes the window and starts select mode. No active order exists until
        // a machine is tapped.
        window.TakeOrder();
        Assert.False(window.gameObject.activeSelf);
        Assert.True(OrderSelectMode.Instance.IsRunned);
        Assert.Empty(Gdm.orderActiveList);

        Controller(machine).OnClick();
        Assert.False(OrderSelectMode.Instance.IsRunned);
        OrderActiveState active = OrderActiveState.Find(order.ItemId);
        Assert.NotNull(active);
        Assert.Equal(OrderActiveState.Status.Process, active.CurStatus);
        Assert.Equal(order.ItemId, machine.OrderId);
        Assert.Equal(MachineState.Status.Work, machine.CurStatus);
        // The two materials bought are used up, so none are left available, and the taken order is
        // no longer offered.
        Assert.Equal(0f, order.CountMaterialAvailable(order.materialList.Keys.Single()));
        Assert.False(order.Visible());
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TickCompletesTheOrderAndTheMachineHoldsItsProfit()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        OrderActiveState active = TakeByTaps(order);
        MachineState machine = active.MachineList.Single();
        Pass(active, active.TotalTime / 2);
        Assert.Equal(OrderActiveState.Status.Process, active.CurStatus);
        // Half of TotalTime has to be processed, give or take 2.
        Assert.InRange(active.ProcessedTime, active.TotalTime / 2 - 2, active.TotalTime / 2 + 2);
        // The machine holds profit only once the order is complete.
        Assert.Equal(0f, machine.ProfitRub);

        // Passing a full TotalTime on top of the half goes past the end and completes the order.
        Pass(active, active.TotalTime);
        Assert.Equal(OrderActiveState.Status.Completed, active.CurStatus);
        Assert.Empty(Gdm.orderActiveList);
        Assert.Contains(order.ItemId, Gdm.orderDoneList);
        Assert.Equal(1, Gdm.doneOrderCounter);
        Assert.Equal(1, Gdm.factoryStatsManager.DoneOrders);
        Assert.Equal(string.Empty, machine.OrderId);
        // The defect share of the pure profit is held back (the pure profit as Complete takes it).
        float defect = FactoryState.DefectPercent(active.CalcFactoryEmplsValueAvg(), true);
        // Worked example: with Profit 1000, PureProfit 400 and a defect of 0.1, the machine holds
        // Round(1000 - 40) = 960.
        float profit = Mathf.Round(order.Profit(Singleton.Currency.RUB) - order.PureProfit(Singleton.Currency.RUB, active) * defect);
        Assert.True(defect > 0f && profit < order.Profit(Singleton.Currency.RUB));
        Assert.Equal(profit, machine.ProfitRub);
        Assert.True(order.Visible());

        double money = Gdm.playerState.MoneyRUB;
        TestGame.Frames(2);
        // Tapping the machine moves the profit it holds into MoneyRUB and sets its ProfitRub back
        // to 0.
        Controller(machine).OnClick();
        Assert.Equal(money + profit, Gdm.playerState.MoneyRUB);
        Assert.Equal(0f, machine.ProfitRub);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void ActiveOrderIsCancelled()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        OrderActiveState active = TakeByTaps(order);
        MachineState machine = active.MachineList.Single();

        Singleton.Instance.uiManager.ShowDefaultWindow(3, 1);
        TestGame.Frames(2);
        WindowTileIniterOrderListActive tile = UnityEngine.Object.FindObjectsOfType<WindowTileIniterOrderListActive>().Single();
        // The cancel button only asks first: the order still exists until the dialog's left button
        // confirms.
        tile.cancelOrderButton.onClick.Invoke();
        Assert.NotNull(OrderActiveState.Find(order.ItemId));
        InfoActionDialogController.Instance().leftButton.onClick.Invoke();

        Assert.Equal(OrderActiveState.Status.Cancelled, active.CurStatus);
        Assert.Empty(Gdm.orderActiveList);
        Assert.Empty(Gdm.orderDoneList);
        Assert.Equal(string.Empty, machine.OrderId);
        Assert.True(machine.IsAivailable4Order());
        Assert.Equal(0f, machine.ProfitRub);
        Assert.True(order.Visible());
    }

    // The order's item tiles in its info window: the count text of each item it needs.
    private static Dictionary<ItemDescription, string> ItemCounts()
    {
        // ToDictionary throws if two tiles show the same item.
        return UnityEngine.Object.FindObjectsOfType<WindowTileIniterOrderInfoItem>().ToDictionary(x => x.itemDescription, x => x.itemCountText.text);
    }

    [Fact]
    public void OrderThatCannotBeTakenShowsWhatIsMissing()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        MachineDescription machine = order.machineList.Keys.Single();
        MaterialDescription material = order.materialList.Keys.Single();
        ManDescription worker = order.manList.Keys.Single(x => x.ManType == ManState.ManType.Worker);
        WindowOrdersInfoController window = OpenInfo(order);
        Assert.False(window.acceptButton.interactable);
        // Each count reads as what the player has over what the order needs: one machine, one
        // worker and two of the material.
        Assert.Equal("0/1", ItemCounts()[machine]);
        Assert.Equal("0/1", ItemCounts()[worker]);
        Assert.Equal("0/2", ItemCounts()[material]);

        window.CloseWindow();
        BuyMachines(order);
        HireStaff(order);
        OpenInfo(order);
        Assert.Equal("1/1", ItemCounts()[machine]);
        Assert.Equal("1/1", ItemCounts()[worker]);
        Assert.Equal("0/2", ItemCounts()[material]);
        // window is the same controller that OpenInfo reaches again, and the asserts rely on that.
        Assert.False(window.acceptButton.interactable);
        Assert.False(order.CanTake());

        Assert.True(Singleton.Instance.materialManager.BuyMaterial(material, Singleton.Currency.RUB, false, 2f));
        OpenInfo(order);
        Assert.Equal("2/2", ItemCounts()[material]);
        Assert.True(window.acceptButton.interactable);

        // An order asking for more fame than the factory has is not offered at all.
        Gdm.playerState.Lvl = 15;
        OrderDescription famous = Order("11");
        Assert.True(famous.famePercent > Gdm.factoryState.Fame);
        Assert.False(famous.Visible());
        Gdm.factoryState.AddDirectionValue(famous.famePercent - Gdm.factoryState.Fame, ImproveFactoryServiceDescription.FactoryDirection.Fame);
        Assert.True(famous.Visible());
    }

    [Fact]
    public void SelectModeIsCancelledAndTapsOnlyPickMachinesTheOrderNeeds()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        // STM_V is a machine the order does not need, so a tap on it must not be taken as a
        // choice.
        Assert.True(Singleton.Instance.machineManager.BuyMachine(Singleton.Instance.machineItemRepository.Find("STM_V") as MachineDescription, Singleton.Currency.RUB));
        OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
        MachineState other = Singleton.Instance.workshopState.machinesInsideList.Single(x => x.typeOfMachine != order.machineList.Keys.Single().typeOfMachine);
        MachineState needed = Singleton.Instance.workshopState.machinesInsideList.Single(x => x != other);

        Singleton.Instance.orderManager.RunOrderSelectMode(order);
        Assert.True(OrderSelectMode.Instance.IsRunned);
        // Cancelling the dialog ends select mode, and a tap on the needed machine afterwards takes
        // nothing.
        OkCancelGlobalDialogController.Instance().cancelButton.onClick.Invoke();
        Assert.False(OrderSelectMode.Instance.IsRunned);
        Controller(needed).OnClick();
        Assert.Empty(Gdm.orderActiveList);

        Singleton.Instance.orderManager.RunOrderSelectMode(order);
        // A tap on a machine the order does not use leaves select mode running.
        Controller(other).OnClick();
        Assert.True(OrderSelectMode.Instance.IsRunned);
        Assert.Empty(Gdm.orderActiveList);
        Controller(needed).OnClick();
        Assert.Equal(order.ItemId, needed.OrderId);
        Assert.Equal(string.Empty, other.OrderId);
    }

    [Fact]
    public void FullBoxStopsTheOrderUntilEmptied()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        OrderActiveState active = TakeByTaps(order);
        MachineState machine = active.MachineList.Single();
        // Nothing in this version fills a box (AddBoxValue has no caller and ActivateVersion_1_1
        // clears box events); a box event is what a save from before 1.1 carries.
        float split = active.TotalTime / 4;
        // The full-box event is placed at split, a quarter of TotalTime of processing.
        machine.AddEvent(MachineEvent.New(MachineState.Status.ProductBoxFull, machine), split);

        Pass(active, active.TotalTime / 2);
        Assert.True(machine.BoxIsFull(MachineController.BoxType.Product));
        Assert.Equal(MachineState.Status.ProductBoxFull, machine.CurStatus);
        Assert.Equal(OrderActiveState.Status.WaitProductBoxFull, active.CurStatus);
        // Processing stops at split, to one decimal, and stays there after a further full
        // TotalTime.
        Assert.Equal(split, active.ProcessedTime, 1);
        Pass(active, active.TotalTime);
        Assert.Equal(split, active.ProcessedTime, 1);
        Assert.NotEmpty(Gdm.orderActiveList);

        // Tapping the machine empties its box, and the order goes on to completion.
        Controller(machine).OnClick();
        Assert.False(machine.BoxIsFull(MachineController.BoxType.Product));
        Assert.Equal(OrderActiveState.Status.Process, active.CurStatus);
        Pass(active, active.TotalTime);
        Assert.Equal(OrderActiveState.Status.Completed, active.CurStatus);
    }

    [Fact]
    public void OnlyAWornMachineBreaksAndOnlyAfterTheFirstOrder()
    {
        TestGame.Start();
        OrderDescription order = Order("1");
        GetReady(order);
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();
        // No breakdown is rolled for the first order, however worn the machine.
        StockManager.Instance.OrderBrokeChanceFactorV2 = 0f;
        machine.degradation = machine.LifeTime() - 300;
        OrderActiveState active = TakeByTaps(order);
        Assert.Empty(machine.EventList);
        Pass(active, active.TotalTime);
        Assert.Equal(OrderActiveState.Status.Completed, active.CurStatus);
        TestGame.Frames(2);
        Controller(machine).OnClick();

        // A machine still within the remote factor's share of its life never breaks.
        StockManager.Instance.OrderBrokeChanceFactorV2 = 0.2f;
        machine.degradation = 0f;
        BuyMaterials(order);
        active = TakeByTaps(order);
        Assert.Empty(machine.EventList);
        Singleton.Instance.orderManager.CancelOrder(active);

        StockManager.Instance.OrderBrokeChanceFactorV2 = 0f;
        // One short of LifeTime with a factor of 0, a break is scheduled between 0.2 × TotalTime
        // and TotalTime. Processing halts there with the machine broken.
        machine.degradation = machine.LifeTime() - 1;
        BuyMaterials(order);
        active = TakeByTaps(order);
        float split = machine.EventList.Keys.Single();
        Assert.InRange(split, active.TotalTime * 0.2f, active.TotalTime);
        Pass(active, active.TotalTime);
        Assert.True(machine.IsBroken);
        Assert.Equal(MachineState.Status.Broke, machine.CurStatus);
        Assert.Equal(OrderActiveState.Status.WaitMachineBroke, active.CurStatus);
        Assert.Equal(split, active.ProcessedTime, 1);
    }

    // The main engineer's window for a paid service: its gold button that is shown.
    private static void PayGold()
    {
        MEMessagePayableServiceController panel = MainEngineerMessageWindowController.Instance.payableServiceInfoPanel.GetComponent<MEMessagePayableServiceController>();
        Assert.True(panel.gameObject.activeInHierarchy);
        (panel.buyGoldButton.gameObject.activeSelf ? panel.buyGoldButton : panel.buyGoldButtonBig).onClick.Invoke();
    }

    private static void DoFirstOrder()
    {
        OrderDescription order = Order("1");
        GetReady(order);
        OrderActiveState active = TakeByTaps(order);
        Pass(active, active.TotalTime);
        Assert.Equal(OrderActiveState.Status.Completed, active.CurStatus);
        TestGame.Frames(2);
        Controller(active.MachineList.Single()).OnClick();
        Assert.Equal(0f, active.MachineList.Single().ProfitRub);
    }

    [Fact]
    public void BuyAllGetsWhatTheOrderLacksAndTakesIt()
    {
        TestGame.Start();
        DoFirstOrder();
        Gdm.playerState.Lvl = 2;
        OrderDescription order = Order("2");
        MachineDescription machine = order.machineList.Keys.Single();
        double gold = Gdm.playerState.MoneyGold, rub = Gdm.playerState.MoneyRUB;

        WindowOrdersInfoController window = OpenInfo(order);
        Assert.True(window.buyAllButton.gameObject.activeSelf);
        Assert.False(window.acceptButton.interactable);
        window.BuyAll4Order();
        PayGold();

        OrderActiveState active = OrderActiveState.Find(order.ItemId);
        Assert.NotNull(active);
        Assert.Equal(machine.typeOfMachine, active.MachineList.Single().typeOfMachine);
        Assert.Equal(order.ItemId, active.MachineList.Single().OrderId);
        Assert.Equal(0f, order.CountMaterialAvailable(order.materialList.Keys.Single()));
        // Buying all costs GET_ALL_PROFIT_PRICE_GOLD in gold. It also spends more RUB than the
        // machine's price alone.
        Assert.Equal(gold - PayableServiceItemDescription.GET_ALL_PROFIT_PRICE_GOLD, Gdm.playerState.MoneyGold);
        Assert.True(Gdm.playerState.MoneyRUB < rub - machine.priceRUB);
        Assert.False(window.gameObject.activeSelf);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void BuyAllWithTooLittleGoldBuysNothing()
    {
        TestGame.Start();
        DoFirstOrder();
        Gdm.playerState.Lvl = 2;
        // With no gold, paying only opens a dialog. The order is not taken, no RUB is spent and no
        // machine is added.
        Gdm.playerState.MoneyGold = 0;
        OrderDescription order = Order("2");
        double rub = Gdm.playerState.MoneyRUB;
        int machines = Singleton.Instance.workshopState.machinesInsideList.Count;

        OpenInfo(order).BuyAll4Order();
        PayGold();

        Assert.True(InfoActionDialogController.Instance().gameObject.activeSelf);
        Assert.Null(OrderActiveState.Find(order.ItemId));
        Assert.Equal(rub, Gdm.playerState.MoneyRUB);
        Assert.Equal(machines, Singleton.Instance.workshopState.machinesInsideList.Count);
    }

    [Fact]
    public void AllReadyOrdersAreTakenAgainOnTheirMachines()
    {
        TestGame.Start();
        DoFirstOrder();
        OrderDescription order = Order("1");
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();
        // After the first order, order "1" counts as ready to take again. Taking all ready orders
        // costs 1 gold here and reuses the same machine.
        Assert.Equal(1, OrderCard.ReadyCounter);
        double gold = Gdm.playerState.MoneyGold;

        BotButtonsController.Instance.GetAllOrdersOnClick();
        PayGold();

        OrderActiveState active = OrderActiveState.Find(order.ItemId);
        Assert.NotNull(active);
        Assert.Same(machine, active.MachineList.Single());
        Assert.Equal(0f, order.CountMaterialAvailable(order.materialList.Keys.Single()));
        Assert.Equal(gold - 1, Gdm.playerState.MoneyGold);
        Assert.Equal(0, OrderCard.ReadyCounter);
    }
}
