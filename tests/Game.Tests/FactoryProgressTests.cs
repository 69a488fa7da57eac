// The factory panel and its improvements with decay, the paid services, level up
// and the new-level window, the player status window, targets with the tutorial and hints, and the
// statistics graph; each run from the start as the player runs it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChartAndGraph;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through its UI controllers, invoking button onClick handlers and
/// running frames with TestGame.Frames; IDisposable lets xUnit remove the log handler after every
/// test.
/// </summary>
public class FactoryProgressTests : IDisposable
{
    // The game's logged errors go to the test's output.
    private readonly Application.LogCallback log;

    /// <summary>
    /// xUnit passes a new output helper for each test; the handler forwards only Error and
    /// Exception messages with their stack, and drops every other log type.
    /// </summary>
    public FactoryProgressTests(Xunit.Abstractions.ITestOutputHelper output)
    {
        log = (text, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
                output.WriteLine(type + ": " + text + "\n" + stack);
        };
        Application.logMessageReceived += log;
    }

    public void Dispose()
    {
        // Application.logMessageReceived is static, so a handler left subscribed would go on
        // writing to a finished test's output helper.
        Application.logMessageReceived -= log;
    }
    /// <summary>
    /// Read on each use rather than cached, so these never hold an object from before the current
    /// test's TestGame.Start call.
    /// </summary>
    private static GameDataManager Gdm
    {
        get { return Singleton.Instance.gameDataManager; }
    }

    private static MainEngineerMessageWindowController Engineer
    {
        get { return MainEngineerMessageWindowController.Instance; }
    }

    // The player closes each main engineer message in turn (its close button).
    private static void CloseMessages()
    {
        // The cap of 20 rounds keeps a message that keeps coming back from hanging the test; the
        // frame after each close lets a following message come up before activeSelf is checked
        // again.
        for (int i = 0; i < 20 && Engineer.gameObject.activeSelf; i++)
        {
            Engineer.CloseWindow();
            TestGame.Frames(1);
        }
    }

    // Experience that takes the player exactly to the next level.
    private static void GainLevel()
    {
        // CommitBuyTrans with a price of 0 grants only the experience argument; GetExp4LvlUp() -
        // Experience is what is missing to the threshold, e.g. 150 needed with 40 held grants 110.
        Gdm.playerState.CommitBuyTrans(Singleton.Currency.RUB, 0, Gdm.playerState.GetExp4LvlUp() - Gdm.playerState.Experience);
        TestGame.Frames(1);
    }

    private static void Hire(string id, int tab)
    {
        // Opens the default window numbered 1 at the given tab; two frames run before its tiles
        // are searched by item id.
        Singleton.Instance.uiManager.ShowDefaultWindow(1, tab);
        TestGame.Frames(2);
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterRecruitMan>().First(t => t.itemDescription.ItemId == id).recruitButton.onClick.Invoke();
        TestGame.Frames(1);
        // The left button confirms the recruit dialog; the frames after it let the hire take
        // effect before every window is closed.
        InfoActionDialogController.Instance().leftButton.onClick.Invoke();
        TestGame.Frames(2);
        UIManager.CloseAllWindows();
    }

    private static MEMessagePayableServiceController ServicePanel
    {
        get { return Engineer.payableServiceInfoPanel.GetComponent<MEMessagePayableServiceController>(); }
    }

    [Fact]
    public void FactoryPanelImprovesStaffAndStaffDecaysToItsAlarm()
    {
        TestGame.Start();
        TestGame.Frames(1, 1f);
        CloseMessages();
        // Level 2: closing the new-level window opens the staff direction's tutorial step.
        GainLevel();
        NewLevelInfoController.Instance.OkOnClick();
        CloseMessages();
        Assert.True(Gdm.isFactoryEmplsUnlocked);

        FactoryPanelWindowController panel = FactoryPanelWindowController.Instance;
        panel.Show();
        TestGame.Frames(2);
        Assert.True(panel.gameObject.activeSelf);
        // At level 2 only the staff tile can be managed; the fame direction stays locked.
        Assert.True(panel.emplDierectionTileController.manageButton.interactable);
        Assert.False(panel.fameDierectionTileController.manageButton.interactable);
        panel.emplDierectionTileController.ManageButtonOnClick();
        TestGame.Frames(2);
        WindowTileIniterImproveFactory[] tiles = UnityEngine.Object.FindObjectsOfType<WindowTileIniterImproveFactory>();
        // Managing staff lists four improvements, all of the staff direction.
        Assert.Equal(4, tiles.Length);
        Assert.All(tiles, t => Assert.Equal(ImproveFactoryServiceDescription.FactoryDirection.Empls, ((ImproveFactoryServiceDescription)t.itemDescription).Direction));
        // Until its tutorial is done only the tutorial's service can be bought.
        WindowTileIniterImproveFactory corporate = tiles.Single(t => t.buyRUBButton.interactable);
        Assert.Equal(ImproveFactoryServiceDescription.ImproveFactoryServiceType.CorporateEvent, ((ImproveFactoryServiceDescription)corporate.itemDescription).Type);

        // Money and price are read before the purchase so the exact charge can be checked
        // afterwards.
        double rub = Gdm.playerState.MoneyRUB;
        float price = corporate.itemDescription.priceRUB;
        corporate.buyRUBButton.onClick.Invoke();
        InfoActionDialogController.Instance().leftButton.onClick.Invoke();
        TestGame.Frames(2);
        // Staff ends at its level-1 value plus the level-4 percent, compared to 2 decimal places.
        Assert.Equal(FactoryState.EMPLS_VLV_1_VALUE + ImproveFactoryServiceDescription.PERCENT_LVL_4, Gdm.factoryState.Empls, 2);
        Assert.Equal(rub - price, Gdm.playerState.MoneyRUB);
        Assert.True(Gdm.isFactoryEmplsEduDone);
        // The tutorial's purchase also closes the improvement services window.
        Assert.False(ImproveFactoryServicesWindow.Instance.gameObject.activeSelf);
        CloseMessages();

        // 100 hours later staff has fallen by 0.68 an hour to 19, under its alarm at 20; the
        // locked fame and technology keep their values.
        Gdm.lastUpdateTick = Gdm.lastUpdateTick.AddHours(-100);
        // The frame after lastUpdateTick has been moved back applies the whole 100 hours of decay
        // in one update.
        TestGame.Frames(1, 1f);
        // 68 is 100 hours at 0.68 an hour, so staff goes from 87 to 19, checked to 1 decimal
        // place.
        Assert.Equal(87d - 68d, Gdm.factoryState.Empls, 1);
        Assert.Equal(FactoryState.FAME_LVL_1_VALUE, Gdm.factoryState.Fame);
        Assert.Equal(FactoryState.TECHNOLOGY_LVL_1_VALUE, Gdm.factoryState.Technology);
        Assert.True(Engineer.gameObject.activeSelf);
        // The engineer message carries the staff direction's alarm text.
        Assert.Equal(FactoryState.GetAlarmMessageByType(ImproveFactoryServiceDescription.FactoryDirection.Empls), Engineer.onlyTxtContentText.text);
        Assert.True(Engineer.factoryPanelButton.activeSelf);
        // The message's factory panel button closes the message and opens the panel in its place.
        Engineer.ShowFactoryPanel();
        TestGame.Frames(1);
        Assert.False(Engineer.gameObject.activeSelf);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PaidServicesClearBoxesRepairAllAndCollectProfitForGold()
    {
        TestGame.Start();
        CloseMessages();
        TestGame.BuyMachine("CT16k20");
        TestGame.BuyMachine("CT16k20");
        CloseMessages();
        List<MachineState> machines = Singleton.Instance.workshopState.machinesInsideList;
        Assert.Equal(2, machines.Count);
        // What production leaves behind: a full box, a broken machine, profit waiting.
        machines[0].SetBoxValue(MachineController.BoxType.Product, MachineController.BoxState.Full);
        machines[1].SetBrokeValue(true);
        machines[0].AddProfitMoney(500f, Singleton.Currency.RUB);
        CloseMessages();
        // The bottom bar comes up from level 5 with its buttons for what there is to do.
        Gdm.playerState.Lvl = BotButtonsController.START_LVL;
        // Two frames let the bar come up at its start level; both buttons are enabled because
        // there is a broken machine and profit waiting.
        TestGame.Frames(2);
        BotButtonsController bar = BotButtonsController.Instance;
        Assert.True(bar.repaireAllMachinesButton.interactable);
        Assert.True(bar.getAllProfitButton.interactable);

        double gold = Gdm.playerState.MoneyGold;
        // The recorded analytics events are cleared so the ClearAllBoxes check sees only events
        // sent by this purchase.
        Analytics.SentEvents.Clear();
        bar.ClearAllBoxes();
        Assert.True(ServicePanel.buyGoldButtonBig.gameObject.activeSelf);
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        Assert.Contains(Analytics.SentEvents, e => e.Key == "ClearAllBoxes");
        Assert.False(machines[0].BoxIsFull(MachineController.BoxType.Product));
        // Gold falls by one per service: gold - 1, then gold - 2 and gold - 3 after the next two.
        Assert.Equal(gold - 1, Gdm.playerState.MoneyGold);
        Assert.False(Engineer.gameObject.activeSelf);

        bar.RepairAllMachines();
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        Assert.False(machines[1].IsBroken);
        Assert.Equal(gold - 2, Gdm.playerState.MoneyGold);

        double rub = Gdm.playerState.MoneyRUB;
        bar.GetAllProfitOnClick();
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        // All 500 RUB of profit added to machine 0 is collected into the player's money.
        Assert.Equal(rub + 500, Gdm.playerState.MoneyRUB);
        Assert.False(machines[0].HasProfit());
        Assert.Equal(gold - 3, Gdm.playerState.MoneyGold);
        TestGame.Frames(2);
        // Two frames later both buttons are disabled, as nothing is left to repair or collect.
        Assert.False(bar.getAllProfitButton.interactable);
        Assert.False(bar.repaireAllMachinesButton.interactable);
    }

    [Fact]
    public void ServicesNeedEnoughGoldAndPremiumStartsOnlyWhenPaid()
    {
        TestGame.Start();
        CloseMessages();
        TestGame.BuyMachine("CT16k20");
        CloseMessages();
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList[0];
        machine.SetBrokeValue(true);
        CloseMessages();

        // No gold: repair all asks for money and repairs nothing.
        Gdm.playerState.MoneyGold = 0;
        BotButtonsController.Instance.RepairAllMachines();
        // With zero gold the purchase repairs nothing, takes nothing and opens a dialog.
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        Assert.True(machine.IsBroken);
        Assert.Equal(0, Gdm.playerState.MoneyGold);
        Assert.True(InfoActionDialogController.Instance().gameObject.activeSelf);
        // Both the dialog and the engineer message are closed so neither is left open for the next
        // case.
        InfoActionDialogController.Instance().CloseWindow();
        Engineer.CloseWindow();

        // The premium costs 200 gold: with 150 it does not start, with 300 it does.
        Gdm.playerState.MoneyGold = 150;
        BotButtonsController.Instance.MainEngineerPremium();
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        // 150 is under the 200 price: the premium does not start and no gold is taken.
        Assert.False(BotButtonsController.MainEngineerPremiumIsActive());
        Assert.Equal(150, Gdm.playerState.MoneyGold);
        InfoActionDialogController.Instance().CloseWindow();
        Engineer.CloseWindow();

        Gdm.playerState.MoneyGold = 300;
        BotButtonsController.Instance.MainEngineerPremium();
        ServicePanel.buyGoldButtonBig.onClick.Invoke();
        Assert.True(BotButtonsController.MainEngineerPremiumIsActive());
        // With 300 gold the price is taken, leaving 100 when PremiumMainEngineerPrice is the 200
        // named above, and the engineer message closes.
        Assert.Equal(300 - StockManager.Instance.PremiumMainEngineerPrice, Gdm.playerState.MoneyGold);
        Assert.False(Engineer.gameObject.activeSelf);
        // While it runs it cannot be bought again.
        BotButtonsController.Instance.MainEngineerPremium();
        TestGame.Frames(1);
        // One frame lets the panel refresh; with the premium running its buy button is disabled.
        Assert.False(ServicePanel.buyGoldButtonBig.interactable);
    }

    [Fact]
    public void LevelUpShowsTheNewLevelWindowAndClosingItPaysTheReward()
    {
        TestGame.Start();
        CloseMessages();
        PlayerState player = Gdm.playerState;
        double rub = player.MoneyRUB;
        Analytics.SentEvents.Clear();
        // GetExp4LvlUp() + 3 overshoots the threshold by 3, so 3 experience remains after the
        // level-up.
        player.CommitBuyTrans(Singleton.Currency.RUB, 0, player.GetExp4LvlUp() + 3);
        TestGame.Frames(1);
        // The level-up analytics event carries the new level 2 under PLAYER_LVL_KEY_NAME.
        Assert.Contains(Analytics.SentEvents, e => e.Key == AnalyticsController.LVL_UP_CUSTOM_EVENT_NAME && (int)e.Value[AnalyticsController.PLAYER_LVL_KEY_NAME] == 2);
        NewLevelInfoController window = NewLevelInfoController.Instance;
        Assert.Equal(2, player.Lvl);
        Assert.Equal(3, player.Experience);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal("2", window.lvlText.text);
        Assert.Equal("+2000 " + Singleton.Currency.RUB.ToDescription(), window.rewardSmallWindow.text);
        // The reward is shown in the small window but not yet paid: money changes only when the
        // window is closed.
        Assert.Equal(rub, player.MoneyRUB);
        window.OkOnClick();
        Assert.False(window.gameObject.activeSelf);
        // Closing pays 2000 RUB and marks the level-2 target done.
        Assert.Equal(rub + 2000, player.MoneyRUB);
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.GetLvl_2));
        CloseMessages();

        // One level per gain: experience past two thresholds stays in the new level.
        int over = player.GetExp4LvlUp() + player.GetExp4LvlUp(3);
        // Subtracting the current Experience brings it to exactly over, the level-2 threshold plus
        // the level-3 one; only one level is gained, and the level-3 threshold remains as
        // experience.
        player.CommitBuyTrans(Singleton.Currency.RUB, 0, over - player.Experience);
        Assert.Equal(3, player.Lvl);
        Assert.Equal(player.GetExp4LvlUp(3), player.Experience);
        // Its reward takes the player on: the next level's window shows and pays as well.
        rub = player.MoneyRUB;
        // Closing the level-3 window takes the player on to level 4, and the same window shows
        // again with 4.
        window.OkOnClick();
        Assert.Equal(4, player.Lvl);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal("4", window.lvlText.text);
        window.OkOnClick();
        Assert.False(window.gameObject.activeSelf);
        // 3000 for level 3 plus 4000 for level 4, i.e. level x 1000 each.
        Assert.Equal(rub + 3000 + 4000, player.MoneyRUB);
        CloseMessages();

        // A level that unlocks items shows them in the big window; without a level target the
        // reward is level x 1000 x its factor.
        int lvl = AllItemsRepository.Instance.itemList.Where(x => x.ShowInLvlInfoWindow() && x.playerLvl > 5 && x.playerLvl <= 10).Min(x => x.playerLvl);
        // Starting one level below with zero experience makes GainLevel land exactly on that
        // level.
        player.Lvl = lvl - 1;
        player.Experience = 0;
        GainLevel();
        Assert.Equal(lvl, player.Lvl);
        // Items unlocked at the level switch the window from its small layout to its big one.
        Assert.True(window.bigWindow.activeSelf);
        Assert.False(window.smallWindow.activeSelf);
        int unlocked = AllItemsRepository.Instance.itemList.Count(x => x.ShowInLvlInfoWindow() && x.playerLvl == lvl);
        // One tile is shown for each item unlocked at that level.
        Assert.Equal(unlocked, UnityEngine.Object.FindObjectsOfType<WindowTileIniterNewLvlInfo>().Length);
        rub = player.MoneyRUB;
        window.OkOnClick();
        // Here the factor is 0.5, so the reward is lvl x 500, e.g. 3000 for level 6.
        Assert.Equal(rub + lvl * 500, player.MoneyRUB);
    }

    [Fact]
    public void PlayerStatusWindowShowsTheStatusReachedByLevel()
    {
        TestGame.Start();
        CloseMessages();
        Assert.Equal(PlayerStatusManager.StatusType.IllegalWorkshop, PlayerStatusManager.Instance.CurrentStatus);
        // One GainLevel from level 4 brings the player to level 5, which moves the status to
        // CottageIndustry.
        Gdm.playerState.Lvl = 4;
        GainLevel();
        NewLevelInfoController.Instance.OkOnClick();
        CloseMessages();
        Assert.Equal(PlayerStatusManager.StatusType.CottageIndustry, PlayerStatusManager.Instance.CurrentStatus);

        InfoPanelController.Instance().ShowPlayerStatusWindow();
        TestGame.Frames(2);
        Assert.True(PlayerStatusWindowController.Instance.gameObject.activeSelf);
        WindowTileIniterPlayerStatus[] tiles = UnityEngine.Object.FindObjectsOfType<WindowTileIniterPlayerStatus>();
        // The window has one tile for each StatusType value.
        Assert.Equal(Enum.GetValues(typeof(PlayerStatusManager.StatusType)).Length, tiles.Length);
        // Only the current status shows its star, and it shows progress; the first status, already
        // passed, has no progress but keeps the enabled colour, and the next one is drawn
        // disabled.
        WindowTileIniterPlayerStatus current = tiles.Single(t => t.starImage.gameObject.activeSelf);
        Assert.Equal(PlayerStatusManager.StatusType.CottageIndustry, current.playerStatusDescription.StatusType);
        Assert.True(current.progressBackgroundImage.gameObject.activeSelf);
        WindowTileIniterPlayerStatus first = tiles.Single(t => t.playerStatusDescription.StatusType == PlayerStatusManager.StatusType.IllegalWorkshop);
        Assert.False(first.progressBackgroundImage.gameObject.activeSelf);
        Assert.Equal(first.enabledTextColor, first.statusNameText.color);
        WindowTileIniterPlayerStatus next = tiles.Single(t => t.playerStatusDescription.StatusType == PlayerStatusManager.StatusType.SmallBusiness);
        Assert.Equal(next.disabledTextColor, next.statusNameText.color);
    }

    [Fact]
    public void TargetsListItsBadgeAndATargetDonePaysItsReward()
    {
        TestGame.Start();
        CloseMessages();
        // The targets badge counts the active targets that the list shows: the first order and level 2.
        Assert.True(Singleton.Instance.uiManager.targetAlarmCircle.activeSelf);
        // The badge text is "2" at the start of a game.
        Assert.Equal("2", Singleton.Instance.uiManager.targetAlarmText.text);
        Singleton.Instance.uiManager.ShowDefaultWindow(7, 1);
        TestGame.Frames(2);
        WindowTileIniterPlayersTarget[] tiles = UnityEngine.Object.FindObjectsOfType<WindowTileIniterPlayersTarget>();
        // The targets list shows exactly the targets whose Visible() returns true.
        Assert.Equal(Gdm.playersTargetList.Count(t => t.Visible()), tiles.Length);
        UIManager.CloseAllWindows();

        // Reaching level 9 activates the target of owning a KSH1432 and a PSH7140; buying both
        // completes it and pays its experience.
        Gdm.playerState.Lvl = 8;
        GainLevel();
        NewLevelInfoController.Instance.OkOnClick();
        CloseMessages();
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.BuyKSHAndPSHMachines));
        // The badge is read after level 9, so the drop by one below is measured from the new
        // count.
        int badge = int.Parse(Singleton.Instance.uiManager.targetAlarmText.text);
        TestGame.BuyMachine("PSH7140");
        // Owning one of the two machines leaves the target active.
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.BuyKSHAndPSHMachines));
        int exp = Gdm.playerState.Experience;
        int machineExp = Singleton.Instance.machineItemRepository.Find("KSH1432").expUp;
        TestGame.BuyMachine("KSH1432");
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.BuyKSHAndPSHMachines));
        Assert.Equal((badge - 1).ToString(), Singleton.Instance.uiManager.targetAlarmText.text);
        // Experience gains the KSH1432's own expUp plus 100 from the completed target; the
        // PSH7140's experience is already in exp.
        Assert.Equal(exp + machineExp + 100, Gdm.playerState.Experience);
        Assert.True(Engineer.gameObject.activeSelf);
    }

    [Fact]
    public void TutorialWaitsForEachStepFromTheFirstMachineToTheFirstOrder()
    {
        TestGame.Start();
        // A new game starts with EduHello active and its engineer message open.
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduHello));
        Assert.True(Engineer.gameObject.activeSelf);
        // One close completes EduHello and makes EduFirstMachine the active step.
        Engineer.CloseWindow();
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduHello));
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstMachine));
        CloseMessages();

        // The first-machine step waits, tick after tick, until a CT16k20 stands in the workshop.
        TestGame.Frames(3, 1f);
        // ProcessAll runs the target checks directly as well; with no CT16k20 yet the step stays
        // active.
        PlayersTargetState.ProcessAll();
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstMachine));
        TestGame.BuyMachine("CT16k20");
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduFirstMachine));
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstEmpl));
        CloseMessages();

        // A worker alone is not enough; with an engineer too the engineer's note follows.
        Hire("Worker0", 0);
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstEmpl));
        Hire("Engineer0", 1);
        // The engineer hire completes EduFirstEmpl; closing its messages completes EduEngineerInfo
        // and activates EduBuyMaterial.
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduFirstEmpl));
        CloseMessages();
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduEngineerInfo));
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduBuyMaterial));

        // The materials of the first order, bought in the shop's material tab.
        OrderDescription order = (OrderDescription)Singleton.Instance.orderItemRepository.Find(OrderItemRepository.Id2OrderId("1"), false);
        // Each material gets its own pass: window 0 at tab 1, the material's RUB button, the
        // dialog's slider, confirmation, then every window closed before the next pass.
        foreach (KeyValuePair<MaterialDescription, int> material in order.materialList)
        {
            Singleton.Instance.uiManager.ShowDefaultWindow(0, 1);
            TestGame.Frames(2);
            UnityEngine.Object.FindObjectsOfType<WindowTileIniterBuyItem>().First(t => t.itemDescription.ItemId == material.Key.ItemId).buyRUBButton.onClick.Invoke();
            InfoActionDialogController dialog = InfoActionDialogController.Instance();
            // The slider sets how many are bought: the quantity the order needs.
            dialog.slider.value = material.Value;
            dialog.leftButton.onClick.Invoke();
            TestGame.Frames(2);
            UIManager.CloseAllWindows();
        }
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduBuyMaterial));
        Assert.True(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduTakeOrder));
        CloseMessages();

        // The first order taken from the orders list onto the machine.
        Singleton.Instance.uiManager.ShowDefaultWindow(3);
        TestGame.Frames(2);
        // The order's tile in the list opens its info window, TakeOrder takes it, and clicking the
        // machine places it.
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterOrderListAll>().First(t => t.itemDescription == order).getOrderButton.onClick.Invoke();
        TestGame.Frames(2);
        WindowOrdersInfoController.Instance().TakeOrder();
        TestGame.Frames(2);
        // The first machine's scene object is found by its SceneObjectId; clicking it leaves
        // exactly one active order.
        GameObject.Find(Singleton.Instance.workshopState.machinesInsideList[0].SceneObjectId).GetComponent<MachineController>().OnClick();
        TestGame.Frames(2);
        Assert.Single(Gdm.orderActiveList);
        Assert.True(PlayersTargetState.TargetIsDone(PlayersTargetState.TargetType.EduTakeOrder));
    }

    [Fact]
    public void HintsShowOnceAndTheBottomBarCloudOnce()
    {
        TestGame.Start();
        CloseMessages();
        TestGame.BuyMachine("CT16k20");
        CloseMessages();
        MachineState machine = Singleton.Instance.workshopState.machinesInsideList[0];
        machine.SetBrokeValue(true);
        // Breaking the machine shows the MachineIsBroken hint at once.
        Assert.True(Engineer.gameObject.activeSelf);
        Assert.Equal(PlayersTargetHintManager.GetHintText(PlayersTargetHintManager.HintType.MachineIsBroken),
            Engineer.playersTargetInfoPanel.GetComponent<MEMessagePlayersTargetController>().messageText.text);
        CloseMessages();
        machine.SetBrokeValue(false);
        machine.SetBrokeValue(true);
        // Breaking it a second time shows no message: the hint shows only once.
        Assert.False(Engineer.gameObject.activeSelf);

        // The researches hint waits for level 5; the bottom bar's cloud comes once the bar is up
        // and nothing else is open, and only once.
        PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.ResearchesIsAivailable);
        // Asked for below level 5, the researches hint stays hidden.
        Assert.False(Engineer.gameObject.activeSelf);
        // From START_LVL - 1 one GainLevel reaches START_LVL; closing the level window then shows
        // the held hint.
        Gdm.playerState.Lvl = BotButtonsController.START_LVL - 1;
        GainLevel();
        NewLevelInfoController.Instance.OkOnClick();
        Assert.True(Engineer.gameObject.activeSelf);
        Assert.Equal(PlayersTargetHintManager.GetHintText(PlayersTargetHintManager.HintType.ResearchesIsAivailable),
            Engineer.playersTargetInfoPanel.GetComponent<MEMessagePlayersTargetController>().messageText.text);
        // The bar's cloud stays hidden while the hint is open.
        Assert.False(InfoCloudDialog.Instance.gameObject.activeSelf);
        CloseMessages();
        // Messages queued meanwhile, the research tutorial's among them, come one a tick; until
        // that one is closed the cloud is held back.
        List<PlayersTargetState> shown = new List<PlayersTargetState>();
        // Each pass runs one frame, records the target of the message that came up and closes it;
        // the cloud must stay hidden throughout.
        while (Gdm.playersTargetMessageQueue.Count > 0)
        {
            TestGame.Frames(1, 1f);
            Assert.False(InfoCloudDialog.Instance.gameObject.activeSelf);
            shown.Add(Engineer.playersTargetInfoPanel.GetComponent<MEMessagePlayersTargetController>().PlayersTargetState);
            CloseMessages();
        }
        Assert.Contains(PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.CNCResearchEdu), shown);
        // From level 4 the game also asks to sign in to the game services; the player closes it.
        if (ProfileSyncDialog.Instance.gameObject.activeSelf)
            ProfileSyncDialog.Instance.closeButton.onClick.Invoke();
        // The cloud comes once the bar has slid fully up.
        InfoCloudDialog cloud = InfoCloudDialog.Instance;
        BotButtonsController bar = BotButtonsController.Instance;
        // Up to 200 frames are allowed for the bar to finish sliding.
        for (int i = 0; i < 200 && !cloud.gameObject.activeSelf; i++)
            TestGame.Frames(1, 1f);
        Assert.True(cloud.gameObject.activeSelf);
        // The cloud came with the bar at anchoredPosition.y 0, i.e. fully up.
        Assert.Equal(0f, bar.ThisRectTransform.anchoredPosition.y);
        cloud.okButton.onClick.Invoke();
        Assert.False(cloud.gameObject.activeSelf);
        // Pressing ok sets botButtonsInfoShown, and two frames later the cloud has not come back.
        Assert.True(Gdm.botButtonsInfoShown);
        TestGame.Frames(2);
        Assert.False(cloud.gameObject.activeSelf);
    }

    [Fact]
    public void StatisticsGraphDrawsTodayAndThePastDays()
    {
        TestGame.Start();
        TestGame.Frames(1, 1f);
        CloseMessages();
        float price = Singleton.Instance.machineItemRepository.Find("CT16k20").priceRUB;
        TestGame.BuyMachine("CT16k20");
        CloseMessages();
        // The machine's price is counted in today's RUB spending.
        Assert.Equal(price, Gdm.factoryStatsManager.SpendRub);

        // A day later the day's figures move into the history.
        FieldInfo lastDate = typeof(FactoryStatsManager).GetField("lastDate", BindingFlags.NonPublic | BindingFlags.Instance);
        // lastDate is private, so reflection moves it back one day; the next frame sees the day
        // change.
        lastDate.SetValue(Gdm.factoryStatsManager, ((DateTime)lastDate.GetValue(Gdm.factoryStatsManager)).AddDays(-1));
        TestGame.Frames(1, 1f);
        // Today's spending restarts at 0, and the price becomes spendRubList[0], the most recent
        // past day.
        Assert.Equal(0, Gdm.factoryStatsManager.SpendRub);
        Assert.Equal(price, Gdm.factoryStatsManager.spendRubList[0]);

        Singleton.Instance.uiManager.ShowDefaultWindow(7, 0);
        TestGame.Frames(2);
        WindowContentStatGraph graph = UnityEngine.Object.FindObjectOfType<WindowContentStatGraph>();
        GraphData data = graph.graphChart.DataSource;
        List<KeyValuePair<DateTime, double>> costs = data.Points(WindowContentStatGraph.CATEGORY_2);
        // LOG_LEN points: today at index 0, then one point per earlier day, yesterday at index 1.
        Assert.Equal(FactoryStatsManager.LOG_LEN, costs.Count);
        Assert.Equal(Singleton.CurrentDateTime.Date, costs[0].Key);
        Assert.Equal(0, costs[0].Value);
        Assert.Equal(Singleton.CurrentDateTime.Date.AddDays(-1), costs[1].Key);
        Assert.Equal(price, costs[1].Value);

        // Under ProfitRub yesterday's spend shows as -price on CATEGORY_1; this graph leaves
        // CATEGORY_2 empty and hides the red line's legend.
        graph.SelectGraphType((int)WindowContentStatGraph.StatGraphType.ProfitRub);
        Assert.Equal(-price, data.Points(WindowContentStatGraph.CATEGORY_1)[1].Value);
        Assert.Empty(data.Points(WindowContentStatGraph.CATEGORY_2));
        Assert.False(graph.legendRedLineText.gameObject.activeSelf);
        Assert.Equal(WindowContentStatGraph.StatGraphType.ProfitRub.ToDescription(), graph.graphNameText.text);
    }
}
