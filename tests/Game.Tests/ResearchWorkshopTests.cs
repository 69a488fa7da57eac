/*
 * Drives the research and workshop flows end to end through the real UI. Each test starts a fresh
 * game with TestGame.Start, opens a window through UIManager, finds the active tile and presses
 * its buttons through onClick. Click answers the purchase confirmation when one appears. Tick runs
 * one frame so the game's updates notice time moved by TestGame.Elapse. The assertions then read
 * money, factors, statuses and lists from GameDataManager, and the helpers need a started game
 * because they read Singleton.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Research (normal, gold, premium) and workshops (buy, build, speed up, go and back).
public class ResearchWorkshopTests
{
    /// <summary>
    /// Tab indexes inside research window 4, used by OpenResearchTile; StoreTab is a research tab
    /// and is not the shop tab 2 that BuyWorkshop clicks.
    /// </summary>
    private const int MachinesTab = 3, StoreTab = 2, TechnoTab = 0, PremiumTab = 4;

    [Fact]
    public void ResearchBoughtInTheWindowFinishesThroughTheTickAndUnlocksItsMachines()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        // Raised so the tile is not locked, since the refusal test shows level 1 locking a level-5
        // research.
        gdm.playerState.Lvl = 5;
        MachineDescription cncLathe = Singleton.Instance.machineItemRepository.itemList.OfType<MachineDescription>().First(m => m.ItemId == "SMECPL1600");
        // The lathe starts unavailable, so the later check proves that finishing the research is
        // what made it available.
        Assert.False(cncLathe.IsAvailable());
        double rub = gdm.playerState.MoneyRUB;

        WindowTileIniterResearch tile = OpenResearchTile(MachinesTab, ResearchDescription.ResearchType.TurningCNC);
        Click(tile.buyRUBButton);

        Assert.Equal(ResearchState.Status.Started, tile.ResearchState.CurrentStatus);
        // Price and experience are taken when the research starts, before any time passes.
        Assert.Equal(rub - 5000, gdm.playerState.MoneyRUB);
        Assert.Equal(80, gdm.playerState.Experience);
        // While it runs the tile offers only the gold speed-up.
        Assert.False(tile.buyRUBButton.gameObject.activeSelf);
        Assert.True(tile.buyGoldButton.gameObject.activeSelf);

        // Elapse moves the research clock by its full hour, but nothing changes until Tick runs
        // the frame that compares the time.
        TestGame.Elapse(tile.ResearchState, 3600);
        Tick();

        Assert.Equal(ResearchState.Status.Finished, tile.ResearchState.CurrentStatus);
        // One research unlocks three kinds of machine, not only the one it is named after.
        Assert.Contains(MachineDescription.KindOfMachine.TurningCNC, gdm.availableKindsOfMachine);
        Assert.Contains(MachineDescription.KindOfMachine.AutomaticLathe, gdm.availableKindsOfMachine);
        Assert.Contains(MachineDescription.KindOfMachine.PipecuttingMachineCNC, gdm.availableKindsOfMachine);
        Assert.True(cncLathe.IsAvailable());
        // Once finished, the tile shows doneTxt in place of the buy buttons.
        Assert.True(tile.doneTxt.gameObject.activeSelf);
    }

    [Fact]
    public void GoldBuysAResearchAtOnceAndFinishesARunningOneForHalfItsPriceLessItsProgress()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        gdm.playerState.Lvl = 5;
        double gold = gdm.playerState.MoneyGold;

        // Gold: done at once, the store grows by the research's size.
        WindowTileIniterResearch store = OpenResearchTile(StoreTab, ResearchDescription.ResearchType.StoreSort);
        // The gold button skips the timer, so the research is finished within this Click and
        // before any Tick.
        Click(store.buyGoldButton);
        Assert.Equal(ResearchState.Status.Finished, store.ResearchState.CurrentStatus);
        Assert.Equal(gold - 10, gdm.playerState.MoneyGold);
        Assert.Equal(2, gdm.researchStoreFactor);
        Assert.True(store.doneTxt.gameObject.activeSelf);
        // A finished research hides all three buy buttons, so it cannot be bought a second time.
        Assert.False(store.buyRUBButton.gameObject.activeSelf || store.buyGoldButton.gameObject.activeSelf || store.buyGoldButtonBig.gameObject.activeSelf);

        // Half way through, finishing it costs 10 / 2 less half of that: 3 gold.
        WindowTileIniterResearch techno = OpenResearchTile(TechnoTab, ResearchDescription.ResearchType.StrongBearings);
        Click(techno.buyRUBButton);
        // Moving 1800 s of a 3600 s timer puts it half way, and Tick refreshes the button so its
        // text shows the remaining cost.
        TestGame.Elapse(techno.ResearchState, 1800);
        Tick();
        // The button text is the price the next click charges: 10 gold for the store research plus
        // these 3 gives the 13 taken in total.
        Assert.Equal("3", WindowTileIniter.GetTextButton(techno.buyGoldButton));
        Click(techno.buyGoldButton);
        Assert.Equal(ResearchState.Status.Finished, techno.ResearchState.CurrentStatus);
        Assert.Equal(gold - 13, gdm.playerState.MoneyGold);
        // The technology factors change as soon as the gold finish completes the research, with no
        // further Tick.
        Assert.Equal(0.9f, gdm.researchDegradationFactor);
        Assert.Equal(0.02f, gdm.improvementResearchFactor);
    }

    [Fact]
    public void ResearchIsRefusedBelowItsLevelWithoutMoneyAndWhileItsPremiumRuns()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;

        // Level 1: the level-5 research is locked.
        WindowTileIniterResearch techno = OpenResearchTile(TechnoTab, ResearchDescription.ResearchType.StrongBearings);
        // At level 1 the lock icon shows and neither buy button can be pressed.
        Assert.True(techno.lockIcon.gameObject.activeSelf);
        Assert.False(techno.buyRUBButton.interactable || techno.buyGoldButton.interactable);

        // Not enough roubles: the add-money dialog, nothing charged or started.
        gdm.playerState.Lvl = 5;
        gdm.playerState.MoneyRUB = 1000;
        // One frame lets the tile read the new level and money before its button state is checked.
        TestGame.Frames(1);
        Assert.True(techno.buyRUBButton.interactable);
        // Invoked directly instead of through Click, because Click presses the dialog's left
        // button and this dialog is answered with its right one.
        techno.buyRUBButton.onClick.Invoke();
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(LangManager.Translate("LBLY0441"), dialog.messageText.text);
        dialog.rightButton.onClick.Invoke();
        Assert.Equal(1000, gdm.playerState.MoneyRUB);
        // Status None shows the research never started, so the refused purchase left no partial
        // state.
        Assert.Equal(ResearchState.Status.None, techno.ResearchState.CurrentStatus);

        // A running premium offers its gold button again: buying it once more changes and
        // charges nothing.
        gdm.playerState.MoneyGold = 500;
        WindowTileIniterResearch premium = OpenResearchTile(PremiumTab, ResearchDescription.ResearchType.PremiumWorker);
        Click(premium.buyGoldButtonBig);
        Assert.Equal(ResearchState.Status.Started, premium.ResearchState.CurrentStatus);
        double gold = gdm.playerState.MoneyGold;
        // Unlike a normal research, a running premium keeps its small gold button shown and
        // enabled.
        Assert.True(premium.buyGoldButton.gameObject.activeSelf && premium.buyGoldButton.interactable);
        Click(premium.buyGoldButton);
        Assert.Equal(gold, gdm.playerState.MoneyGold);
        Assert.Equal(ResearchState.Status.Started, premium.ResearchState.CurrentStatus);
        // The factor still holds one premium's speed, not two, and is compared to 4 decimal places
        // because it is a float.
        Assert.Equal(0.1f, gdm.productionResearchSpeedFactor, 4);
        // Repeating the purchase must leave no errors in TestGame.Errors.
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void PremiumResearchRunsForItsTimeAtStockManagerPricesAndSpeeds()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        StockManager stock = StockManager.Instance;
        gdm.playerState.MoneyGold = 500;

        WindowTileIniterResearch premium = OpenResearchTile(PremiumTab, ResearchDescription.ResearchType.PremiumWorker);
        // The big button's price comes from StockManager, so the settings control it.
        Assert.Equal(stock.PremiumWorkerPrice.ToString(), WindowTileIniter.GetTextButton(premium.buyGoldButtonBig));
        Click(premium.buyGoldButtonBig);
        Assert.Equal(500 - stock.PremiumWorkerPrice, gdm.playerState.MoneyGold);
        Assert.Equal(stock.PremiumWorkerSpeedPercent, gdm.productionResearchSpeedFactor, 4);

        // A new speed from the settings reaches the running premium at the next comparison.
        stock.PremiumWorkerSpeedPercent = 0.25f;
        // Forces the factor comparison onto the next Tick instead of waiting for the counter to
        // come round.
        Singleton.factorsCompareCounter = 61;
        Tick();
        Assert.Equal(0.25f, gdm.productionResearchSpeedFactor, 4);

        // After its day it stops, takes its speed back and can be bought again.
        TestGame.Elapse(premium.ResearchState, 86400);
        // 86400 s is the premium's one day; when it ends, the status goes back to None rather than
        // Finished, and that is what lets it be bought again.
        Tick();
        Assert.Equal(ResearchState.Status.None, premium.ResearchState.CurrentStatus);
        // The premium's speed is removed, so the factor falls back to 0.
        Assert.Equal(0f, gdm.productionResearchSpeedFactor, 4);
        Assert.True(premium.buyGoldButtonBig.gameObject.activeSelf);

        // The main-engineer premium from the bottom bar, through the main engineer's message.
        UIManager.CloseAllWindows();
        // The bottom-bar route starts with every window closed and reaches the panel through the
        // main engineer's message window.
        UnityEngine.Object.FindObjectOfType<BotButtonsController>().MainEngineerPremium();
        TestGame.Frames(1);
        MEMessagePayableServiceController panel = MainEngineerMessageWindowController.Instance.payableServiceInfoPanel.GetComponent<MEMessagePayableServiceController>();
        Assert.True(panel.gameObject.activeInHierarchy);
        double gold = gdm.playerState.MoneyGold;
        panel.buyGoldButtonBig.onClick.Invoke();
        TestGame.Frames(1);
        Assert.True(BotButtonsController.MainEngineerPremiumIsActive());
        Assert.Equal(gold - stock.PremiumMainEngineerPrice, gdm.playerState.MoneyGold);
        // The main-engineer premium sets the same speed factor from its own StockManager
        // percentage and price.
        Assert.Equal(stock.PremiumMainEngineerSpeedPercent, gdm.productionResearchSpeedFactor, 4);
        // Buying also closes the main engineer's message window.
        Assert.False(MainEngineerMessageWindowController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void WorkshopBoughtInTheShopIsBuiltThroughTheTickAndEachKeepsItsOwnMachinesAndStaff()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        gdm.playerState.Lvl = 6;
        // This machine belongs to the first workshop; its scene object id is later looked up to
        // see whether it is in the scene.
        TestGame.BuyMachine("CT16k20");
        WorkshopState first = Singleton.Instance.workshopState;
        string firstMachine = first.machinesInsideList.Single().SceneObjectId;

        // BuyWorkshop returns the last entry of workshopList, which is the one just bought.
        WorkshopState second = BuyWorkshop();
        Assert.False(second.isConstructed);
        // Construction takes 6 hours in seconds, 6 * 3600 = 21600.
        Assert.Equal(6 * 3600, second.TotalTime);
        TestGame.Elapse(second, 6 * 3600);
        Tick();
        Assert.True(second.isConstructed);
        // Building leaves the shop's rouble price at 200000, and the gold speed-up test checks the
        // same.
        Assert.Equal(200000f, Singleton.Instance.workshopItemRepository.itemList[0].priceRUB);

        // Workshop ids are strings: "1" for the starting workshop and "2" for the one bought.
        GoToWorkshopTile("2").GoToWorkshop();
        TestGame.Frames(2);
        Assert.Equal("2", gdm.curWorkshopId);
        Assert.Same(second, Singleton.Instance.workshopState);
        // Only the current workshop's objects are in the scene, so after the move the first
        // workshop's machine cannot be found.
        Assert.Null(GameObject.Find(firstMachine));
        TestGame.BuyMachine("CT16k20");
        Hire();
        string secondMachine = second.machinesInsideList.Single().SceneObjectId;
        string secondWorker = second.workersInsideList.Single().SceneObjectId;

        // Reopens window 6 so the go-to-workshop tiles are in the scene again for the way back.
        Singleton.Instance.uiManager.ShowDefaultWindow(6);
        TestGame.Frames(2);
        GoToWorkshopTile("1").GoToWorkshop();
        TestGame.Frames(2);
        Assert.Equal("1", gdm.curWorkshopId);
        Assert.NotNull(GameObject.Find(firstMachine));
        Assert.Null(GameObject.Find(secondMachine));
        Assert.Null(GameObject.Find(secondWorker));
        // Machines and staff bought in the second workshop stay in its own lists, so the first
        // still has one machine and no workers.
        Assert.Single(first.machinesInsideList);
        Assert.Empty(first.workersInsideList);
    }

    [Fact]
    public void WorkshopBeingBuiltCannotBeEnteredUntilBuiltOrSpedUpWithGold()
    {
        TestGame.Start();
        GameDataManager gdm = Singleton.Instance.gameDataManager;
        gdm.playerState.Lvl = 6;
        WorkshopState second = BuyWorkshop();
        WindowTileIniterWorkshopGoTo tile = GoToWorkshopTile("2");
        // A workshop still being built shows the accelerate button on its tile.
        Assert.True(tile.accelerateButton.gameObject.activeSelf);

        tile.GoToWorkshop();
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(LangManager.Translate("LBLY0471"), dialog.messageText.text);
        // Pressing this dialog's left button does not move the player, so the current workshop
        // stays "1".
        dialog.leftButton.onClick.Invoke();
        Assert.Equal("1", gdm.curWorkshopId);

        // Speeding up costs half the workshop's gold price: not enough gold, then enough.
        tile.AccelerateConstructing();
        // One frame lets the main engineer's payable-service panel open before its button is read.
        TestGame.Frames(1);
        MEMessagePayableServiceController panel = MainEngineerMessageWindowController.Instance.payableServiceInfoPanel.GetComponent<MEMessagePayableServiceController>();
        // The speed-up costs 100 gold, half the workshop's gold price of 200.
        Assert.Equal("100", WindowTileIniter.GetTextButton(panel.buyGoldButton));
        // The first attempt is refused with a message and the workshop stays unbuilt.
        panel.buyGoldButton.onClick.Invoke();
        Assert.False(second.isConstructed);
        Assert.Equal(LangManager.Translate("LBLY0425"), dialog.messageText.text);
        dialog.rightButton.onClick.Invoke();
        // 150 gold leaves 150 - 100 = 50 after the speed-up.
        gdm.playerState.MoneyGold = 150;
        panel.buyGoldButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.True(second.isConstructed);
        Assert.Equal(50, gdm.playerState.MoneyGold);
        Assert.Equal(200000f, Singleton.Instance.workshopItemRepository.itemList[0].priceRUB);
        // A built workshop hides its accelerate button, and the next GoToWorkshop moves in without
        // a dialog.
        Assert.False(tile.accelerateButton.gameObject.activeSelf);

        tile.GoToWorkshop();
        TestGame.Frames(1);
        Assert.Equal("2", gdm.curWorkshopId);
    }

    private static void Tick()
    {
        // Runs one frame that advances one second, so the game's timers compare against time moved
        // by Elapse.
        TestGame.Frames(1, 1f);
    }

    // A buy button, then the purchase confirmation (on by default).
    private static void Click(Button button)
    {
        button.onClick.Invoke();
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        // When no confirmation is shown, nothing more is pressed.
        if (dialog.gameObject.activeSelf)
            dialog.leftButton.onClick.Invoke();
        // One frame lets the tile refresh its buttons and status after the purchase.
        TestGame.Frames(1);
    }

    private static void ClickTab(int tab)
    {
        // The tabs belong to whichever default window is active.
        WindowDefaultController window = UnityEngine.Object.FindObjectsOfType<WindowDefaultController>().First(w => w.gameObject.activeSelf);
        ((WindowTab)window.tabList[tab]).tabButton.GetComponent<Button>().onClick.Invoke();
        // Two frames let the tab fill its tiles before they are searched.
        TestGame.Frames(2);
    }

    private static WindowTileIniterResearch OpenResearchTile(int tab, ResearchDescription.ResearchType type)
    {
        Singleton.Instance.uiManager.ShowDefaultWindow(4);
        TestGame.Frames(2);
        ClickTab(tab);
        // Tiles of other tabs can still exist, so only tiles active in the hierarchy are matched
        // by research type.
        return UnityEngine.Object.FindObjectsOfType<WindowTileIniterResearch>().First(t => t.gameObject.activeInHierarchy && t.ResearchDescription.Type == type);
    }

    // Shop tab 2, the default workshop for roubles; the shop then opens the workshop list.
    private static WorkshopState BuyWorkshop()
    {
        Singleton.Instance.uiManager.ShowDefaultWindow(0);
        TestGame.Frames(2);
        ClickTab(2);
        // The non-premium workshop is chosen so that it is paid in roubles.
        WindowTileIniterBuyItem tile = UnityEngine.Object.FindObjectsOfType<WindowTileIniterBuyItem>().First(t => t.itemDescription is WorkshopDescription && !((WorkshopDescription)t.itemDescription).isPremium);
        Click(tile.buyRUBButton);
        TestGame.Frames(1);
        // Buying opens the go-to-workshop window, which is where GoToWorkshopTile later finds its
        // tiles.
        Assert.True(GoToWorkshopWindowController.Instance.gameObject.activeSelf);
        return Singleton.Instance.gameDataManager.workshopList.Last();
    }

    private static WindowTileIniterWorkshopGoTo GoToWorkshopTile(string workshopId)
    {
        // Each go-to tile holds its WorkshopState as sceneObjectState and is matched by its
        // WorkshopId.
        return UnityEngine.Object.FindObjectsOfType<WindowTileIniterWorkshopGoTo>().First(t => ((WorkshopState)t.sceneObjectState).WorkshopId == workshopId);
    }

    private static void Hire()
    {
        // Window 1, tab 0 lists recruits; the first one is hired into the current workshop.
        Singleton.Instance.uiManager.ShowDefaultWindow(1, 0);
        TestGame.Frames(2);
        Click(UnityEngine.Object.FindObjectsOfType<WindowTileIniterRecruitMan>().First().recruitButton);
        TestGame.Frames(2);
    }
}
