// Buying and placing a machine, the machine window, profit and full boxes, repair and overhaul,
// materials and the stores; each run from the start as a player does it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts a fresh game through TestGame.Start and drives it through the same button
/// handlers the UI uses, stepping frames after each press so windows open and state updates; xUnit
/// calls Dispose after every test, which turns any logged error into a failure.
/// </summary>
public class ShopTests : IDisposable
{
    // No error or exception logged while a test runs (the engine logs what Update throws).
    public void Dispose()
    {
        Assert.Empty(TestGame.Errors);
    }

    // The player closes the main engineer's message (the tutorial shows one at start and after steps).
    private static void CloseMessage()
    {
        MainEngineerMessageWindowController.Instance.CloseIfActive();
        // One frame lets the closing take effect before the next step.
        TestGame.Frames(1);
    }

    private static WindowTileIniterBuyItem ShopTile(int tab, string itemId)
    {
        // Opens window 0 at the given tab; the tests use tab 0 for machines and tab 1 for
        // materials. Two frames let the tiles be built before the search, which throws if no tile
        // has the item id.
        Singleton.Instance.uiManager.ShowDefaultWindow(0, tab);
        TestGame.Frames(2);
        return Object.FindObjectsOfType<WindowTileIniterBuyItem>().First(t => t.itemDescription.ItemId == itemId);
    }

    // Shop, machine tile, RUB button, OK on the placement dialog.
    private static MachineController BuyAndPlace()
    {
        // TestGame.BuyMachine goes through the shop; the new machine is the last entry of the
        // workshop list, and its scene object id names the GameObject holding its controller.
        TestGame.BuyMachine("CT16k20");
        CloseMessage();
        MachineState state = Singleton.Instance.workshopState.machinesInsideList.Last();
        return GameObject.Find(state.SceneObjectId).GetComponent<MachineController>();
    }

    // A machine window button, as the player presses it.
    private static void Press(Button button)
    {
        // Fails the test if the button is hidden or disabled, so a press never reaches a handler
        // the player could not reach.
        Assert.True(button.gameObject.activeInHierarchy && button.interactable);
        button.onClick.Invoke();
        TestGame.Frames(1);
    }

    /// <summary>
    /// Taps the machine to open its window, then presses the button the selector picks from that
    /// window.
    /// </summary>
    private static void TapAndPress(MachineController machine, Func<WindowMachineStateController, Button> button)
    {
        Press(button(Tap(machine)));
    }

    private static WindowMachineStateController Tap(MachineController machine)
    {
        // Calling OnClick stands for the player's tap and two frames let the window open; a tap
        // that only collects profit leaves the window closed, so callers check activeSelf when it
        // matters.
        machine.OnClick();
        TestGame.Frames(2);
        return WindowMachineStateController.Instance();
    }

    private static InfoActionDialogController Dialog()
    {
        return InfoActionDialogController.Instance();
    }

    // The left (yes / buy / hire) button of the info dialog, with the slider at the value given.
    private static void DialogYes(float sliderValue = -1f)
    {
        InfoActionDialogController dialog = Dialog();
        Assert.True(dialog.gameObject.activeSelf);
        // A negative default leaves the slider at whatever value the dialog set.
        if (sliderValue >= 0f)
            dialog.slider.value = sliderValue;
        dialog.leftButton.onClick.Invoke();
        TestGame.Frames(2);
    }

    private static void SetField(object target, string name, object value)
    {
        // Writes a private instance field by reflection, used to move a timestamp into the past; a
        // wrong name makes GetField return null and the SetValue call throw.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Repair without a free repairer: the dialog's hire button opens the repairer tab of the
    // employee shop, where the player hires the first repairer.
    private static void HireRepairerFromDialog()
    {
        InfoActionDialogController dialog = Dialog();
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("LBLY0301", dialog.messageText.text);
        dialog.leftButton.onClick.Invoke();
        TestGame.Frames(2);
        // Repairer0 is the repairer tile that must be shown after the hire button; its recruit
        // button raises a confirm dialog that DialogYes accepts.
        WindowTileIniterRecruitMan tile = Object.FindObjectsOfType<WindowTileIniterRecruitMan>().First(t => t.itemDescription.ItemId == "Repairer0");
        Assert.True(tile.gameObject.activeInHierarchy);
        tile.recruitButton.onClick.Invoke();
        TestGame.Frames(1);
        DialogYes();
        // Closes the employee shop and any other window, then the tutorial message the hire may
        // bring up.
        UIManager.CloseAllWindows();
        CloseMessage();
    }

    [Fact]
    public void BuyMachineInShopAndPlaceIt()
    {
        // The returned save data lets the test restart from it after quitting.
        string data = TestGame.Start();
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        CloseMessage();
        double rub = player.MoneyRUB;
        int exp = player.Experience;

        WindowTileIniterBuyItem tile = ShopTile(0, "CT16k20");
        tile.buyRUBButton.onClick.Invoke();
        TestGame.Frames(2);
        // Pressing buy spawns the machine and opens the placement dialog; nothing is charged until
        // OK.
        OkCancelGlobalDialogController placement = OkCancelGlobalDialogController.Instance();
        Assert.True(placement.gameObject.activeSelf);
        Assert.True(placement.okButton.interactable);
        Assert.Equal(rub, player.MoneyRUB);
        placement.okButton.onClick.Invoke();
        TestGame.Frames(2);

        // OK charges the 5000 RUB price of CT16k20 and adds 2 experience.
        Assert.Equal(rub - 5000, player.MoneyRUB);
        Assert.Equal(exp + 2, player.Experience);
        MachineState machine = Assert.Single(Singleton.Instance.workshopState.machinesInsideList);
        Assert.Equal(MachineDescription.TypeOfMachine.CT16k20, machine.typeOfMachine);
        Assert.NotNull(GameObject.Find(machine.SceneObjectId));

        // Quitting must log no error; the game restarted with the data must hold the same single
        // machine at the same iso position, with the balance after the purchase.
        EngineLoop.SendApplicationQuit();
        Assert.Empty(TestGame.Errors);
        TestGame.Start(data);
        MachineState loaded = Assert.Single(Singleton.Instance.workshopState.machinesInsideList);
        Assert.Equal(machine.SceneObjectId, loaded.SceneObjectId);
        Assert.Equal(machine.curIsoPos, loaded.curIsoPos);
        Assert.NotNull(GameObject.Find(loaded.SceneObjectId));
        Assert.Equal(rub - 5000, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
    }

    [Fact]
    public void BuyMachineCancelGoldNoMoneyAndLockedKind()
    {
        TestGame.Start();
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        CloseMessage();
        double rub = player.MoneyRUB;
        double gold = player.MoneyGold;
        int exp = player.Experience;

        // Cancel on the placement dialog: nothing charged, the spawned machine gone.
        ShopTile(0, "CT16k20").buyRUBButton.onClick.Invoke();
        TestGame.Frames(2);
        // Single throws unless exactly one machine exists, which holds because nothing was placed
        // yet.
        string spawned = Object.FindObjectsOfType<MachineController>().Single().MachineId;
        OkCancelGlobalDialogController.Instance().cancelButton.onClick.Invoke();
        TestGame.Frames(2);
        Assert.Equal(rub, player.MoneyRUB);
        Assert.Equal(exp, player.Experience);
        Assert.Empty(Singleton.Instance.workshopState.machinesInsideList);
        // Cancel removes the spawned GameObject too, not only the workshop entry.
        Assert.Null(GameObject.Find(spawned));

        // Gold: the buy request is confirmed first, then the machine placed; only gold is charged.
        ShopTile(0, "CT16k20").buyGoldButton.onClick.Invoke();
        TestGame.Frames(1);
        // The gold purchase is confirmed in the info dialog before the placement dialog; it costs
        // 10 gold and leaves RUB untouched.
        DialogYes();
        OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
        TestGame.Frames(2);
        Assert.Equal(gold - 10, player.MoneyGold);
        Assert.Equal(rub, player.MoneyRUB);
        Assert.Single(Singleton.Instance.workshopState.machinesInsideList);
        CloseMessage();

        // Not enough money: the add-money dialog, whose button opens the donate window; no machine.
        player.MoneyRUB = 4000;
        ShopTile(0, "CT16k20").buyRUBButton.onClick.Invoke();
        TestGame.Frames(2);
        Assert.False(OkCancelGlobalDialogController.Instance().gameObject.activeSelf);
        Assert.Equal("LBLY0409", Dialog().messageText.text);
        DialogYes();
        Assert.True(DonateWindowController.Instance.gameObject.activeSelf);
        Assert.Equal(4000, player.MoneyRUB);
        // Only the machine bought with gold exists.
        Assert.Single(Object.FindObjectsOfType<MachineController>());
        DonateWindowController.Instance.CloseWindow();

        // A kind not yet available: its tile is locked and its buttons can't be pressed.
        player.MoneyRUB = rub;
        // STM_V is not yet available in a new game, so its tile shows the lock.
        WindowTileIniterBuyItem locked = ShopTile(0, "STM_V");
        Assert.False(locked.itemDescription.IsAvailable());
        Assert.True(locked.lockIcon.gameObject.activeSelf);
        Assert.False(locked.buyRUBButton.interactable);
        Assert.False(locked.buyGoldButton.interactable);
    }

    [Fact]
    public void MachineWindowImprovesAndMovesTheMachine()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        PlayerState player = gdm.playerState;
        CloseMessage();
        MachineController machine = BuyAndPlace();
        MachineState state = machine.MachineState;

        // Reached through the machine list; improvements are locked until the tutorial unlocks them.
        Singleton.Instance.uiManager.ShowDefaultWindow(8);
        TestGame.Frames(2);
        WindowTileIniterMachineList listTile = Object.FindObjectsOfType<WindowTileIniterMachineList>().Single();
        listTile.manageButton.onClick.Invoke();
        TestGame.Frames(2);
        WindowMachineStateController window = WindowMachineStateController.Instance();
        Assert.True(window.gameObject.activeSelf);
        // The sell price text is the price, a space, then the RUB currency description.
        Assert.Equal(state.CalcSellPrice() + " " + Singleton.Currency.RUB.ToDescription(), window.salesPriceText.text);
        Assert.False(window.addPerformanceButton.interactable);
        window.CloseWindow();
        UIManager.CloseAllWindows();
        TestGame.Frames(1);

        // Improve each kind once for RUB through the main engineer's message.
        gdm.isMachineImprovementUnlocked = gdm.isMachineImprovementDone = true;
        window = Tap(machine);
        double rub = player.MoneyRUB;
        int exp = player.Experience;
        Button[] buttons = { window.addPerformanceButton, window.addReliabilityButton, window.addDurabilityButton };
        for (int i = 0; i < 3; i++)
        {
            Press(buttons[i]);
            // An extra frame lets the main engineer's improvement message appear after the press.
            TestGame.Frames(1);
            MEMessageMachineImprovementController message = Object.FindObjectsOfType<MEMessageMachineImprovementController>().Single();
            // Each improvement costs 200 RUB, so the three cost 600 and add 1 experience each.
            Assert.Equal("200", WindowTileIniter.GetTextButton(message.buyRUBButton));
            message.buyRUBButton.onClick.Invoke();
            // The message closes inside the click handler itself, before any frame passes.
            Assert.False(MainEngineerMessageWindowController.Instance.gameObject.activeSelf);
            TestGame.Frames(1);
            CloseMessage();
        }
        Assert.Equal(new[] { 1, 1, 1 }, new[] { state.PerformanceLvl, state.ReliabilityLvl, state.DurabilityLvl });
        Assert.Equal(rub - 600, player.MoneyRUB);
        Assert.Equal(exp + 3, player.Experience);

        // Move: drag and cancel puts it back; drag and OK keeps the new place.
        Vector2 start = state.curIsoPos;
        Press(window.moveMachineButton);
        Assert.False(window.gameObject.activeSelf);
        // The drag moves the controller's IsoPos while the placement dialog waits; curIsoPos in
        // the state is only set on OK.
        TestGame.Drag(new Vector2(50f, 0f), 1);
        Assert.NotEqual(start, machine.IsoPos);
        OkCancelGlobalDialogController.Instance().cancelButton.onClick.Invoke();
        TestGame.Frames(1);
        // Cancel restores both the saved state and the controller's position.
        Assert.Equal(start, state.curIsoPos);
        Assert.Equal(start, machine.IsoPos);

        TapAndPress(machine, w => w.moveMachineButton);
        TestGame.Drag(new Vector2(50f, 0f), 1);
        Vector2 moved = machine.IsoPos;
        Assert.NotEqual(start, moved);
        Assert.True(OkCancelGlobalDialogController.Instance().okButton.interactable);
        OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(moved, state.curIsoPos);
        // posBeforeMove is reset to zero once the move is confirmed.
        Assert.Equal(Vector2.zero, state.posBeforeMove);

        // A second machine dragged onto the first: the OK button is disabled.
        MachineController other = BuyAndPlace();
        TapAndPress(other, w => w.moveMachineButton);
        Vector2 otherStart = other.IsoPos;
        TestGame.Drag(new Vector2(50f, 0f), 1);
        // The drag ends on the first machine's cell, as the equality shows, so the overlap
        // disables OK and cancel puts the second machine back.
        Assert.Equal(moved, other.IsoPos);
        Assert.False(OkCancelGlobalDialogController.Instance().okButton.interactable);
        OkCancelGlobalDialogController.Instance().cancelButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(otherStart, other.MachineState.curIsoPos);
    }

    [Fact]
    public void MachineWindowSellsAndStoresTheMachine()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        PlayerState player = gdm.playerState;
        CloseMessage();
        MachineController sold = BuyAndPlace();
        MachineController stored = BuyAndPlace();
        MachineController kept = BuyAndPlace();

        // Sell: the dialog's yes credits the sell price in RUB and takes the machine away.
        string soldId = sold.MachineId;
        float price = sold.MachineState.CalcSellPrice();
        // CT16k20 sells for 2500, half its 5000 purchase price.
        Assert.Equal(2500f, price);
        double rub = player.MoneyRUB;
        TapAndPress(sold, w => w.sellMachineButton);
        DialogYes();
        Assert.Equal(rub + price, player.MoneyRUB);
        // Selling removes the machine from the manager and the scene, and closes the machine
        // window.
        Assert.Null(MachineManager.FindMachine(soldId));
        Assert.Null(GameObject.Find(soldId));
        Assert.False(WindowMachineStateController.Instance().gameObject.activeSelf);

        // To the store: the free cell now holds it and it leaves the workshop.
        string storedId = stored.MachineId;
        TapAndPress(stored, w => w.toStoreMachineButton);
        // Moving to the store is confirmed in the dialog as well.
        DialogYes();
        // A new game has a single machine store cell, which this machine fills.
        MachineStoreCellState cell = Assert.Single(gdm.machineStoreList);
        Assert.Equal(storedId, cell.machineState.SceneObjectId);
        Assert.DoesNotContain(Singleton.Instance.workshopState.machinesInsideList, m => m.SceneObjectId == storedId);
        Assert.Null(GameObject.Find(storedId));

        // The store is full: a dialog offers the store window, the machine stays in the workshop.
        WindowMachineStateController window = Tap(kept);
        Press(window.toStoreMachineButton);
        // The first yes confirms the move; the store is full, so message LBLY0592 shows, and its
        // yes opens the store window, where one machine tile stands active.
        DialogYes();
        Assert.Equal("LBLY0592", Dialog().messageText.text);
        DialogYes();
        Assert.Contains(Singleton.Instance.workshopState.machinesInsideList, m => m.SceneObjectId == kept.MachineId);
        Assert.Single(gdm.machineStoreList);
        Assert.NotNull(Object.FindObjectsOfType<WindowTileIniterStoreMachine>().SingleOrDefault(t => t.gameObject.activeInHierarchy));
    }

    [Fact]
    public void CollectProfitAndEmptyFullBox()
    {
        TestGame.Start();
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        CloseMessage();
        MachineController machine = BuyAndPlace();
        MachineState state = machine.MachineState;

        // Profit as a completed order leaves it on the machine; the player's tap collects it.
        state.AddProfitMoney(1200f, Singleton.Currency.RUB);
        state.AddProfitMoney(3f, Singleton.Currency.Gold);
        state.AddProfitExp(4f);
        TestGame.Frames(2);
        double rub = player.MoneyRUB;
        double gold = player.MoneyGold;
        int exp = player.Experience;
        // A tap with pending profit collects all three amounts and does not open the window.
        Tap(machine);
        Assert.Equal(rub + 1200, player.MoneyRUB);
        Assert.Equal(gold + 3, player.MoneyGold);
        Assert.Equal(exp + 4, player.Experience);
        Assert.False(state.HasProfit());
        Assert.False(WindowMachineStateController.Instance().gameObject.activeSelf);

        // The next tap opens the window: a full box is emptied there for 1 exp, a box not full is left.
        state.SetBoxValue(MachineController.BoxType.Product, MachineController.BoxState.Full);
        WindowMachineStateController window = Tap(machine);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(rub + 1200, player.MoneyRUB);
        // The trash box is not full, so its button changes no experience.
        window.boxTrashPercentTextOutline.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(exp + 4, player.Experience);
        window.boxProductPercentTextOutline.GetComponent<Button>().onClick.Invoke();
        Assert.False(state.BoxIsFull(MachineController.BoxType.Product));
        Assert.Equal(0f, state.BoxProductValuePercent());
        // Emptying the full product box sets its percent to 0 and adds EXP_CLEAR_BOX experience.
        Assert.Equal(exp + 4 + MachineState.EXP_CLEAR_BOX, player.Experience);
    }

    [Fact]
    public void RepairBrokenMachineWithRepairer()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        CloseMessage();
        MachineController machine = BuyAndPlace();
        MachineState state = machine.MachineState;
        // Breaks the machine directly; its window then shows the repair button and disables
        // selling.
        state.SetBrokeValue(true);

        // No free repairer: the hire dialog; the player hires one from it.
        WindowMachineStateController window = Tap(machine);
        Assert.True(window.repairMachineButton.gameObject.activeSelf);
        Assert.False(window.sellMachineButton.interactable);
        Press(window.repairMachineButton);
        // With no repairer hired, repair does not start and the hire dialog opens instead.
        Assert.False(state.IsRepaired);
        HireRepairerFromDialog();
        ManState repairer = gdm.workersOutsideList.Single(m => m.manType == ManState.ManType.Repairer);

        // The second press assigns the hired repairer and takes it off the outside list, while the
        // machine stays broken until time passes.
        TapAndPress(machine, w => w.repairMachineButton);
        Assert.True(state.IsRepaired);
        Assert.Equal(repairer.SceneObjectId, state.repairerId);
        Assert.DoesNotContain(repairer, gdm.workersOutsideList);
        Assert.True(state.IsBroken);

        // An hour passes: the next tick finishes the repair and frees the repairer.
        SetField(state, "repairLastTick", DateTime.Now.AddHours(-1));
        TestGame.Frames(1, 1f);
        Assert.False(state.IsBroken);
        // A finished repair sets repairerId to an empty string.
        Assert.Equal(string.Empty, state.repairerId);
    }

    [Fact]
    public void OverhaulWornMachineForRubAndGold()
    {
        TestGame.Start();
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        CloseMessage();
        MachineController forRub = BuyAndPlace();
        MachineController forGold = BuyAndPlace();
        foreach (MachineController m in new[] { forRub, forGold })
        {
            // Adding a whole lifetime of degradation and recalculating the status marks each
            // machine fully worn.
            m.MachineState.AddDegradationValue(m.MachineState.LifeTime());
            m.MachineState.CalcNewStatus();
            Assert.True(m.MachineState.IsFullDegradation);
        }

        // RUB: the repairer restores it over time; without one, the hire dialog and no charge.
        double rub = player.MoneyRUB;
        WindowMachineStateController window = Tap(forRub);
        Assert.True(window.overhaulMachineRUBButton.gameObject.activeSelf);
        // A fully worn machine shows the overhaul button and hides selling.
        Assert.False(window.sellMachineButton.gameObject.activeSelf);
        Press(window.overhaulMachineRUBButton);
        MEMessagePayableServiceController service = Object.FindObjectsOfType<MEMessagePayableServiceController>().Single();
        service.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        // Without a repairer the RUB overhaul charges nothing and the hire dialog opens.
        Assert.Equal(rub, player.MoneyRUB);
        HireRepairerFromDialog();
        rub = player.MoneyRUB;

        // The message controller found on the first press is reused, which works only if the same
        // instance is shown again.
        TapAndPress(forRub, w => w.overhaulMachineRUBButton);
        service.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        // The RUB overhaul costs 4000 and only starts restoring: the machine stays fully worn
        // until time passes.
        Assert.Equal(rub - 4000, player.MoneyRUB);
        Assert.True(forRub.MachineState.IsRepaired);
        Assert.True(forRub.MachineState.IsFullDegradation);
        // Moving restoreLastTick 30 days back lets one update finish the restore, down to 0
        // percent degradation.
        SetField(forRub.MachineState, "restoreLastTick", DateTime.Now.AddDays(-30));
        TestGame.Frames(1, 1f);
        Assert.False(forRub.MachineState.IsFullDegradation);
        Assert.Equal(0f, forRub.MachineState.DegradationPercent());

        // Gold: overhauled at once.
        double gold = player.MoneyGold;
        // overhaulMachineButton is the gold overhaul: it takes 5 gold and restores at once, with
        // no repairer.
        TapAndPress(forGold, w => w.overhaulMachineButton);
        Assert.True(service.buyGoldButtonBig.gameObject.activeInHierarchy);   // gold only: the big button shows
        service.buyGoldButtonBig.onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(gold - 5, player.MoneyGold);
        Assert.False(forGold.MachineState.IsFullDegradation);
        Assert.Equal(0f, forGold.MachineState.DegradationPercent());
    }

    [Fact]
    public void BuySellMaterialsAndEnlargeTheMaterialStore()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        PlayerState player = gdm.playerState;
        CloseMessage();
        double rub = player.MoneyRUB;
        int exp = player.Experience;

        // Buy 5 steel rods (400 each) through the slider dialog of the shop's material tab.
        WindowTileIniterBuyItem rods = ShopTile(1, "SteelRod");
        rods.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        // The slider's maximum is 8, the room in the one material cell.
        Assert.Equal(8f, Dialog().slider.maxValue);
        DialogYes(5f);
        // 5 rods at 400 each cost 2000, and experience grows by expUp for each rod.
        Assert.Equal(rub - 2000, player.MoneyRUB);
        Assert.Equal(exp + rods.itemDescription.expUp * 5, player.Experience);
        MaterialStoreCellState cell = Assert.Single(gdm.materialStoreList);
        Assert.Equal(MaterialDescription.MaterialType.SteelRod, cell.materialType);
        Assert.Equal(5f, cell.qty);
        CloseMessage();

        // The store is full (one cell of 8): a dialog offering the store window, nothing charged.
        rub = player.MoneyRUB;
        ShopTile(1, "SteelRod").buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        // 4 more would make 9, above the cell's 8, so message LBLY0451 shows and nothing is
        // charged or stored.
        DialogYes(4f);
        Assert.Equal("LBLY0451", Dialog().messageText.text);
        Assert.Equal(rub, player.MoneyRUB);
        Assert.Equal(5f, cell.qty);
        DialogYes();

        // Not enough money: the add-money dialog, nothing stored.
        player.MoneyRUB = 300;
        // Windows opened by the previous dialog are closed before the shop opens again.
        UIManager.CloseAllWindows();
        ShopTile(1, "SteelRod").buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        // One rod at 400 is more than the 300 balance, so the add-money message LBLY0479 shows.
        DialogYes(1f);
        Assert.Equal("LBLY0479", Dialog().messageText.text);
        Assert.Equal(5f, cell.qty);
        Assert.Equal(300, player.MoneyRUB);
        Dialog().rightButton.onClick.Invoke();
        player.MoneyRUB = rub;
        UIManager.CloseAllWindows();

        // Sell 2 from the store window at half price.
        Singleton.Instance.uiManager.ShowDefaultWindow(2, 0);
        TestGame.Frames(2);
        WindowTileIniterStoreMaterial storeTile = Object.FindObjectsOfType<WindowTileIniterStoreMaterial>().Single(t => t.sceneObjectState == cell);
        storeTile.sellButton.onClick.Invoke();
        TestGame.Frames(1);
        // The sell slider's maximum is the cell's quantity, 5.
        Assert.Equal(5f, Dialog().slider.maxValue);
        DialogYes(2f);
        // Half of 400 is 200 a rod, so 2 rods credit 400 and leave 3.
        Assert.Equal(rub + 400, player.MoneyRUB);
        Assert.Equal(3f, cell.qty);

        // Enlarge: capped by the store research (one cell at the start), then allowed by it.
        rub = player.MoneyRUB;
        // The store window carries its own buy tile for enlarging; only the active one is taken.
        WindowTileIniterBuyItem enlarger = Object.FindObjectsOfType<WindowTileIniterBuyItem>().Single(t => t.itemDescription is EnlargerDescriptionMaterial && t.gameObject.activeInHierarchy);
        enlarger.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        DialogYes();
        // With researchStoreFactor at its start value the store is capped at one cell, so message
        // LBLY0404 shows and nothing is charged.
        Assert.Equal("LBLY0404", Dialog().messageText.text);
        Assert.Single(gdm.materialStoreList);
        Assert.Equal(rub, player.MoneyRUB);
        Dialog().leftButton.onClick.Invoke();
        TestGame.Frames(1);

        // A factor of 2 allows a second cell; the window is reopened before the same tile is
        // pressed again.
        gdm.researchStoreFactor = 2;
        Singleton.Instance.uiManager.ShowDefaultWindow(2, 0);
        TestGame.Frames(2);
        enlarger.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        DialogYes();
        Assert.Equal(2, gdm.materialStoreList.Count);
        Assert.Equal(rub - enlarger.itemDescription.priceRUB, player.MoneyRUB);
        // Both cells now show as active tiles in the store window.
        Assert.Equal(2, Object.FindObjectsOfType<WindowTileIniterStoreMaterial>().Count(t => t.gameObject.activeInHierarchy));
    }

    [Fact]
    public void MachineStoreSellPlaceBackAndEnlarge()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        PlayerState player = gdm.playerState;
        CloseMessage();
        MachineController machine = BuyAndPlace();
        string id = machine.MachineId;
        TapAndPress(machine, w => w.toStoreMachineButton);
        DialogYes();

        // Placed back from the store's machine tab: OK empties the cell.
        Singleton.Instance.uiManager.ShowDefaultWindow(2, 1);
        TestGame.Frames(2);
        WindowTileIniterStoreMachine tile = Object.FindObjectsOfType<WindowTileIniterStoreMachine>().Single(t => t.gameObject.activeInHierarchy);
        tile.toWorkshopButton.onClick.Invoke();
        TestGame.Frames(2);
        // OK places the machine back in the workshop and leaves the cell blank instead of removing
        // it.
        OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
        TestGame.Frames(2);
        Assert.True(gdm.machineStoreList.Single().IsBlank());
        Assert.Contains(Singleton.Instance.workshopState.machinesInsideList, m => m.SceneObjectId == id);
        Assert.NotNull(GameObject.Find(id));

        // Stored again and sold from the store for the sell price.
        machine = GameObject.Find(id).GetComponent<MachineController>();
        TapAndPress(machine, w => w.toStoreMachineButton);
        DialogYes();
        double rub = player.MoneyRUB;
        // The price is read from the stored state before selling, for the credit check.
        float price = gdm.machineStoreList.Single().machineState.CalcSellPrice();
        Singleton.Instance.uiManager.ShowDefaultWindow(2, 1);
        TestGame.Frames(2);
        tile = Object.FindObjectsOfType<WindowTileIniterStoreMachine>().Single(t => t.gameObject.activeInHierarchy);
        tile.sellButton.onClick.Invoke();
        TestGame.Frames(1);
        DialogYes();
        Assert.Equal(rub + price, player.MoneyRUB);
        // Selling from the store blanks the cell and removes the machine from the manager.
        Assert.True(gdm.machineStoreList.Single().IsBlank());
        Assert.Null(MachineManager.FindMachine(id));

        // Enlarge the machine store: one more cell for its price.
        rub = player.MoneyRUB;
        // The machine enlarger is the active buy tile of the store window's machine tab.
        WindowTileIniterBuyItem enlarger = Object.FindObjectsOfType<WindowTileIniterBuyItem>().Single(t => t.itemDescription is EnlargerDescriptionMachine && t.gameObject.activeInHierarchy);
        enlarger.buyRUBButton.onClick.Invoke();
        TestGame.Frames(1);
        DialogYes();
        // The machine store gets its second cell with no change to the research factor.
        Assert.Equal(2, gdm.machineStoreList.Count);
        Assert.Equal(rub - enlarger.itemDescription.priceRUB, player.MoneyRUB);
    }
}
