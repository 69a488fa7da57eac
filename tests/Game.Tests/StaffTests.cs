// Hiring staff, the staff list (pay a salary, level up, fire) and the daily salaries
// (debt at the salary time, machines stopped by unpaid hands, paying all).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with TestGame.Start, drives the game through its windows and buttons, and then
/// runs TestGame.Frames so the click or tick can take effect before the asserts read the shared
/// game state from Singleton.Instance.
/// </summary>
public class StaffTests
{
    [Fact]
    public void HiringChargesTheAdvanceAndPutsTheHandOnAFreeMachine()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        // Only one machine is bought, so every hire below has just this machine to be placed on.
        BuyMachine("CT16k20");
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();

        // The tab matches the type of hand: 0 for workers, 1 for engineers and 2 for repairers.
        // Hire itself checks the advance and the experience.
        ManState worker = Hire("Worker0", 0);
        ManState engineer = Hire("Engineer0", 1);
        ManState repairer = Hire("Repairer0", 2);

        Assert.Equal(worker.SceneObjectId, machine.workerId);
        Assert.Equal(engineer.SceneObjectId, machine.engineerId);
        Assert.Equal(1, engineer.maintainedMachineCount);
        Assert.Contains(worker, Singleton.Instance.workshopState.workersInsideList);
        Assert.NotNull(GameObject.Find(worker.SceneObjectId));
        // A repairer waits outside until a machine breaks.
        Assert.Contains(repairer, gdm.workersOutsideList);
        // A free slot is an empty string, not null, here and in the later asserts.
        Assert.Equal(string.Empty, machine.repairerId);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void HiringWithoutMoneyForTheAdvanceOffersToAddMoney()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        Singleton.Instance.uiManager.ShowRecruitEmplWindow();
        TestGame.Frames(3);
        WindowTileIniterRecruitMan tile = UnityEngine.Object.FindObjectsOfType<WindowTileIniterRecruitMan>().First(t => t.itemDescription.ItemId == "Worker0");
        int advance = ((ManDescription)tile.itemDescription).AdvanceSalary();
        // One below the advance is the smallest shortfall, so the check has to compare against the
        // whole advance.
        gdm.playerState.MoneyRUB = advance - 1;

        // The click must not hire anyone; it should open the dialog with the message checked below
        // instead.
        tile.recruitButton.onClick.Invoke();
        TestGame.Frames(1);

        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(LangManager.Translate("LBLY0419"), dialog.messageText.text);
        Assert.Empty(Singleton.Instance.hrManager.GetEmpsList());
        // Nothing is charged when the hire fails.
        Assert.Equal(advance - 1, gdm.playerState.MoneyRUB);
    }

    [Fact]
    public void AnEngineerServesAtMostThreeMachines()
    {
        TestGame.Start();
        // Four machines means one engineer can fill his limit of three and one machine is left
        // over for a second engineer.
        for (int i = 0; i < 4; i++)
            BuyMachine("CT16k20");
        List<MachineState> machines = Singleton.Instance.workshopState.machinesInsideList;

        ManState first = Hire("Engineer0", 1);
        Assert.Equal(3, first.maintainedMachineCount);
        Assert.Equal(3, machines.Count(m => m.engineerId == first.SceneObjectId));

        ManState second = Hire("Engineer0", 1);
        Assert.Equal(1, second.maintainedMachineCount);
        // Single also proves that exactly one machine is outside the first engineer's three.
        MachineState fourth = machines.Single(m => m.engineerId != first.SceneObjectId);
        Assert.Equal(second.SceneObjectId, fourth.engineerId);

        // With the second fired and nobody outside, selling one of the first's machines puts him
        // on the fourth as well.
        Singleton.Instance.uiManager.ShowDefaultWindow(5, 1);
        TestGame.Frames(3);
        // Window 5 is the staff list, as in the later tests. The second engineer is fired from his
        // row.
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterEmplList>().Single(t => t.sceneObjectState == second).leaveButton.onClick.Invoke();
        Confirm("LBLY0660");
        UIManager.CloseAllWindows();
        // Firing clears the engineer slot on the fourth machine, and nobody takes it while the
        // first engineer is full.
        Assert.Equal(string.Empty, fourth.engineerId);
        // Tapping one of the first engineer's machines opens its state window, where the sell
        // button is pressed and the sale is confirmed with the left button.
        GameObject.Find(machines.First(m => m.engineerId == first.SceneObjectId).SceneObjectId).GetComponent<MachineController>().OnClick();
        TestGame.Frames(2);
        WindowMachineStateController.Instance().sellMachineButton.onClick.Invoke();
        TestGame.Frames(1);
        InfoActionDialogController.Instance().leftButton.onClick.Invoke();
        TestGame.Frames(2);
        // Selling drops him to 2 of 3, and he then takes the free fourth machine: 3 - 1 + 1 = 3.
        Assert.Equal(first.SceneObjectId, fourth.engineerId);
        Assert.Equal(3, first.maintainedMachineCount);
    }

    [Fact]
    public void StaffListPaysASalaryLevelsUpAndFires()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        OrderActiveState order = StartOrder();
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();
        // StartOrder hired this worker and put him on the only machine.
        ManState worker = machine.GetEmplState(ManState.ManType.Worker);
        // After one salary time the worker owes a day's salary, which is what makes the pay button
        // usable.
        PassSalaryTime();

        Singleton.Instance.uiManager.ShowDefaultWindow(5);
        TestGame.Frames(3);
        WindowTileIniterEmplList row = UnityEngine.Object.FindObjectsOfType<WindowTileIniterEmplList>().Single(t => t.sceneObjectState == worker);

        // Pay his salary.
        double rub = gdm.playerState.MoneyRUB;
        Assert.True(row.paySalaryButton.interactable);
        row.paySalaryButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(0f, worker.SalaryDebt);
        // The money drops by exactly one priceRUB, which is the whole debt after a single salary
        // time.
        Assert.Equal(rub - worker.ManDescription.priceRUB, gdm.playerState.MoneyRUB);
        // With no debt left, the pay button turns off.
        Assert.False(row.paySalaryButton.interactable);

        // Level up once his experience is full (it comes from the orders he works on).
        worker.AddExp(worker.ManDescription.lvlUpExp);
        // One frame lets the row pick up the new experience before the button is read.
        TestGame.Frames(1);
        Assert.True(row.lvlUpButton.interactable);
        row.lvlUpButton.onClick.Invoke();
        Confirm("LBLY0306");
        Assert.Equal(1, worker.lvl);
        Assert.Equal("Worker1", worker.ItemId);
        // Level 1 swaps the description to Worker1, and the experience bar starts again from zero.
        Assert.Equal(0f, worker.CalcExpValuePartOfOne());

        // Fire him: the order he was on is cancelled.
        row.leaveButton.onClick.Invoke();
        Confirm("LBLY0659");
        // Three frames give the firing time to cancel the order and clear the machine slots.
        TestGame.Frames(3);
        Assert.DoesNotContain(worker, Singleton.Instance.hrManager.GetEmpsList());
        Assert.DoesNotContain(order, gdm.orderActiveList);
        Assert.Equal(string.Empty, machine.workerId);
        Assert.Equal(string.Empty, machine.OrderId);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void LevelUpNeedsFullExperienceAndStopsAtTheTopLevel()
    {
        TestGame.Start();
        ManState worker = Hire("Worker0", 0);
        Singleton.Instance.uiManager.ShowDefaultWindow(5);
        TestGame.Frames(3);
        WindowTileIniterEmplList row = UnityEngine.Object.FindObjectsOfType<WindowTileIniterEmplList>().Single(t => t.sceneObjectState == worker);

        // One point short of lvlUpExp must keep the button off.
        worker.AddExp(worker.ManDescription.lvlUpExp - 1f);
        TestGame.Frames(1);
        Assert.False(row.lvlUpButton.interactable);
        // Calling the dialog directly still shows the confirmation, but confirming it leaves the
        // level at 0.
        worker.LvlUpDialog();
        Confirm("LBLY0306");
        Assert.Equal(0, worker.lvl);

        // LvlUp is called directly up to MAX_EMPL_LVLUP. Each step gets a full lvlUpExp first,
        // because a level up resets the experience.
        for (int lvl = 1; lvl <= ManState.MAX_EMPL_LVLUP; lvl++)
        {
            worker.AddExp(worker.ManDescription.lvlUpExp);
            worker.LvlUp();
            Assert.Equal(lvl, worker.lvl);
        }
        // At the top level, full experience still leaves the button off.
        worker.AddExp(worker.ManDescription.lvlUpExp);
        TestGame.Frames(1);
        Assert.False(row.lvlUpButton.interactable);
        worker.LvlUpDialog();
        Confirm("LBLY0306");
        Assert.Equal(ManState.MAX_EMPL_LVLUP, worker.lvl);
        // After the confirmation, the same dialog shows a second message and the level stays at
        // the cap.
        Assert.Equal(LangManager.Translate("LBLY0309"), InfoActionDialogController.Instance().messageText.text);
    }

    [Fact]
    public void UnpaidSalaryStopsTheMachineAndPayingAllRestartsIt()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        OrderActiveState order = StartOrder();
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList.Single();
        ManState worker = machine.GetEmplState(ManState.ManType.Worker);
        ManState engineer = machine.GetEmplState(ManState.ManType.Engineer);
        // The log count is saved so the test can tell that a salary time adds exactly one entry.
        int logs = gdm.SalaryLogList.Count;

        PassSalaryTime();
        // The stored time becomes today's salary time, with its hour at SALARY_TIME.
        Assert.Equal(HRManager.GetCurrentWithTimeSalaryPaymentDateTime(Singleton.CurrentDateTime), gdm.lastSalaryPaymentDateTime);
        Assert.Equal(HRManager.SALARY_TIME, gdm.lastSalaryPaymentDateTime.Hour);
        Assert.Equal(logs + 1, gdm.SalaryLogList.Count);
        // Each hand owes one day's priceRUB.
        Assert.Equal(worker.ManDescription.priceRUB, worker.SalaryDebt);
        Assert.Equal(engineer.ManDescription.priceRUB, engineer.SalaryDebt);
        // A day passing also ages each man by one from START_AGE.
        Assert.Equal(ManState.START_AGE + 1, worker.Age);
        // The debt stops the machine, and its order waits for the salary.
        Assert.Equal(MachineState.Status.EmplDebtSalary, machine.CurStatus);
        Assert.Equal(OrderActiveState.Status.WaitEmplSalary, order.CurStatus);
        // The next ticks of the same day add nothing.
        TestGame.Frames(2, 1f);
        Assert.Equal(worker.ManDescription.priceRUB, worker.SalaryDebt);
        Assert.Equal(logs + 1, gdm.SalaryLogList.Count);

        double rub = gdm.playerState.MoneyRUB;
        double gold = gdm.playerState.MoneyGold;
        // Paying everyone goes through a paid service message. Its big button pays with gold and
        // closes the message window.
        UnityEngine.Object.FindObjectOfType<BotButtonsController>().PayAllSalary();
        TestGame.Frames(2);
        MEMessagePayableServiceController service = UnityEngine.Object.FindObjectOfType<MEMessagePayableServiceController>();
        Assert.True(service.buyGoldButtonBig.interactable);
        service.buyGoldButtonBig.onClick.Invoke();
        Assert.False(MainEngineerMessageWindowController.Instance.gameObject.activeSelf);
        // These frames with a one-second step let the payment restart the machine and the order.
        TestGame.Frames(2, 1f);

        Assert.Equal(0f, worker.SalaryDebt);
        Assert.Equal(0f, engineer.SalaryDebt);
        Assert.Equal(rub - worker.ManDescription.priceRUB - engineer.ManDescription.priceRUB, gdm.playerState.MoneyRUB);
        // The gold cost is Math.Ceiling of the two indebted men divided by PayAllSalaryPrice; for
        // example, a price of 4 gives ceil(0.5) = 1 gold, and a price of 1 gives 2.
        Assert.Equal(gold - Math.Ceiling(2.0 / StockManager.Instance.PayAllSalaryPrice), gdm.playerState.MoneyGold);
        Assert.True(gdm.paySalaryAllIsDone);
        Assert.Equal(MachineState.Status.Work, machine.CurStatus);
        Assert.Equal(OrderActiveState.Status.Process, order.CurStatus);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void ASalaryTimeThatDoesNotMoveOnIsReported()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            TestGame.Start(null, new HostSettings { ServerUrl = server.BaseUrl });
            GameDataManager gdm = Singleton.Instance.gameDataManager;
            // The remote setting that turns the report on.
            StockManager.Instance.SendSalaryLog = true;
            PassSalaryTime();
            // This is the salary time that the report is expected to carry.
            DateTime salaryTime = gdm.lastSalaryPaymentDateTime;

            // The stored salary time set back (as the fraud check does after the clock was moved
            // on): the next payment time is no later than the logged one. Only this is reported.
            gdm.lastSalaryPaymentDateTime = salaryTime.AddDays(-2);
            TestGame.Frames(2, 1f);
            // The report may not have arrived by the end of the tick, so the loop waits up to 50
            // rounds of 20 ms plus a frame, stopping early once a request arrives.
            for (int i = 0; i < 50 && server.Received("salary_log.php").Count == 0; i++)
            {
                System.Threading.Thread.Sleep(20);
                TestGame.Frames(1);
            }

            // Single asserts that exactly one report was sent.
            IReadOnlyList<KeyValuePair<string, string>> report = server.Received("salary_log.php").Single();
            Assert.Equal(SettingManager.DateTime2Str(salaryTime), report.First(f => f.Key == "LastPayDateTime").Value);
            // Both date fields carry the salary time saved before it was set back.
            Assert.Equal(SettingManager.DateTime2Str(salaryTime), report.First(f => f.Key == "PreLastPayDateTime").Value);
        }
    }

    // The shop's machine tile, then OK on the placement dialog.
    private static void BuyMachine(string itemId)
    {
        TestGame.BuyMachine(itemId);
        // Any message window left open after the purchase is closed, so it does not cover the next
        // window.
        MainEngineerMessageWindowController.Instance.CloseIfActive();
    }

    // The recruit window's tile on the given tab, then yes; checks the advance salary was charged.
    private static ManState Hire(string itemId, int tab)
    {
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        // The list before the hire lets Except pick out the new man afterwards.
        List<ManState> before = Singleton.Instance.hrManager.GetEmpsList();
        Singleton.Instance.uiManager.ShowDefaultWindow(1, tab);
        TestGame.Frames(3);
        WindowTileIniterRecruitMan tile = UnityEngine.Object.FindObjectsOfType<WindowTileIniterRecruitMan>().First(t => t.itemDescription.ItemId == itemId);
        ManDescription man = (ManDescription)tile.itemDescription;
        double rub = player.MoneyRUB;
        int exp = player.Experience;
        // The advance is read before the click, because it shrinks as the salary time nears.
        int advanceBefore = man.AdvanceSalary();
        tile.recruitButton.onClick.Invoke();
        Confirm("LBLY0418");
        // The advance is the salary for the time left to the salary time, counted at the click.
        Assert.InRange(rub - player.MoneyRUB, man.AdvanceSalary(), advanceBefore);
        // Each hire also adds the description's expUp to the player's experience.
        Assert.Equal(exp + man.expUp, player.Experience);
        // Except plus Single with the ItemId returns exactly the one newly hired man.
        return Singleton.Instance.hrManager.GetEmpsList().Except(before).Single(m => m.ItemId == itemId);
    }

    // Yes on the dialog showing the message.
    private static void Confirm(string label)
    {
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        // The dialog must be open and showing the translated label before it is confirmed.
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(LangManager.Translate(label), dialog.messageText.text);
        dialog.leftButton.onClick.Invoke();
        // Two frames let the confirmed action run.
        TestGame.Frames(2);
    }

    // A machine with a worker and an engineer, the material from the shop, and order 1 taken from
    // the order list by tapping the machine.
    private static OrderActiveState StartOrder()
    {
        BuyMachine("CT16k20");
        Hire("Worker0", 0);
        Hire("Engineer0", 1);
        // The material, the amount and the order tile are all found through this order
        // description.
        OrderDescription order = Singleton.Instance.orderItemRepository.FindOrder("OrderId_1");
        KeyValuePair<MaterialDescription, int> material = order.materialList.First();
        Singleton.Instance.uiManager.ShowDefaultWindow(0, 1);
        TestGame.Frames(3);
        // Window 0 with tab 1 is the material shop. The material is bought for rubles, with the
        // dialog slider set to the order's amount.
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterBuyItem>().First(t => t.itemDescription == material.Key).buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        InfoActionDialogController.Instance().slider.value = material.Value;
        InfoActionDialogController.Instance().leftButton.onClick.Invoke();
        Singleton.Instance.uiManager.ShowDefaultWindow(3);
        TestGame.Frames(3);
        // Window 3 is the order list. The order tile is opened there and the order is taken.
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterOrderListAll>().First(t => t.itemDescription == order).getOrderButton.onClick.Invoke();
        TestGame.Frames(2);
        WindowOrdersInfoController.Instance().TakeOrder();
        TestGame.Frames(2);
        // Tapping the machine puts the taken order on it. The frames with a one-second step start
        // the processing.
        Singleton.Instance.workshopState.machinesInsideList.Single().MachineController.OnClick();
        TestGame.Frames(2, 1f);
        OrderActiveState active = Singleton.Instance.gameDataManager.orderActiveList.Single();
        Assert.Equal(OrderActiveState.Status.Process, active.CurStatus);
        return active;
    }

    // A day passes: the last salary time moves back a day, as it stands when the clock has moved on,
    // and the tick runs.
    private static void PassSalaryTime()
    {
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        // Moving the stored time back a day makes the next tick find a salary time due.
        gdm.lastSalaryPaymentDateTime = gdm.lastSalaryPaymentDateTime.AddDays(-1);
        TestGame.Frames(2, 1f);
    }
}
