// The every-day reward, rewarded ads, the donate window and purchases, the stock offer,
// special-offer machines and the free-coins target, each run from the start as a player would.
// Buttons are clicked through their onClick (the host wires the inspector-wired ones); a window's
// close button is its CloseWindow. Store results come only from TestCompletePurchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RewardTests
{
    private static GameDataManager Gdm
    {
        // Read on each access so it follows whichever game the current test started.
        get { return Singleton.Instance.gameDataManager; }
    }

    // The message the dialog shows (null when none); the player closes it with its button.
    private static string TakeMessage()
    {
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        string text = dialog.gameObject.activeSelf ? dialog.messageText.text : null;
        // The left button is pressed even when the dialog is hidden, so a call with no message
        // returns null and changes nothing.
        dialog.leftButton.onClick.Invoke();
        return text;
    }

    // Moves a stored date of the game back, as time passing would.
    private static void MoveBack(object target, string field, TimeSpan span)
    {
        FieldInfo info = null;
        // Walks up through the base types because GetField with NonPublic does not return private
        // fields declared in a base class; the field must exist and hold a DateTime, or the cast
        // or SetValue throws.
        for (Type t = target.GetType(); info == null && t != null; t = t.BaseType)
            info = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Subtracting the span moves the stored date earlier, so one day back reads as a visit the
        // day before.
        info.SetValue(target, (DateTime)info.GetValue(target) - span);
    }

    // A day passes and the player comes back to the game.
    private static void NextDay(int days = 1)
    {
        MoveBack(Gdm.everyDayRewardState, "lastVisitDate", TimeSpan.FromDays(days));
        // Regaining focus is what makes the game check the visit date again.
        EngineLoop.SendApplicationFocus(true);
    }

    private static IAPButton StoreButton(string productId)
    {
        // Single throws when no button, or more than one, has this product id, so the donate
        // window must already be open.
        return UnityEngine.Object.FindObjectsOfType<IAPButton>().Single(b => b.productId == productId);
    }

    // The every-day reward.
    [Fact]
    public void EveryDayRewardClimbsTheLadderOfConsecutiveDays()
    {
        TestGame.Start();
        EveryDayRewardState reward = Gdm.everyDayRewardState;
        MEMessageEveryDayRewardController window = MEMessageEveryDayRewardController.Instance;
        Assert.Equal(EveryDayRewardState.RewardLvl.FirstVisit, reward.CurrentRewardLvl);
        Assert.False(window.gameObject.activeSelf);
        // Each entry holds the days to move, the expected level, the currency and the amount paid
        // on close: 500, 1000, 3000 and 5000 roubles, then 3 gold, after which the next day wraps
        // back to Lvl_1.
        var ladder = new[]
        {
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_1, Singleton.Currency.RUB, 500),
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_2, Singleton.Currency.RUB, 1000),
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_3, Singleton.Currency.RUB, 3000),
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_4, Singleton.Currency.RUB, 5000),
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_5, Singleton.Currency.Gold, 3),
            Tuple.Create(1, EveryDayRewardState.RewardLvl.Lvl_1, Singleton.Currency.RUB, 500),
            // A day missed starts the ladder again.
            Tuple.Create(2, EveryDayRewardState.RewardLvl.Lvl_1, Singleton.Currency.RUB, 500),
        };
        foreach (var day in ladder)
        {
            double money = Gdm.playerState.GetMoneyValue(day.Item3);
            NextDay(day.Item1);
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal(day.Item2, reward.CurrentRewardLvl);
            Assert.Equal(money, Gdm.playerState.GetMoneyValue(day.Item3));   // paid on close
            window.CloseWindow();
            Assert.Equal(money + day.Item4, Gdm.playerState.GetMoneyValue(day.Item3));
        }

        // Once a day only: coming back the same day shows nothing.
        EngineLoop.SendApplicationFocus(true);
        // Focus without moving the date back finds the same day, so the window stays closed.
        Assert.False(window.gameObject.activeSelf);

        // From level 10 the RUB days pay twice as much.
        Gdm.playerState.Lvl = 10;
        // The level is set before the next day so the reward uses it: after the missed-day Lvl_1
        // comes Lvl_2, and its 1000 roubles doubled give 2000.
        double rub = Gdm.playerState.MoneyRUB;
        NextDay();
        window.CloseWindow();
        Assert.Equal(rub + 2 * 1000, Gdm.playerState.MoneyRUB);
    }

    [Fact]
    public void EveryDayRewardAdAddsOneGoldOncePerOpening()
    {
        TestGame.Start();
        MEMessageEveryDayRewardController window = MEMessageEveryDayRewardController.Instance;
        NextDay();
        double gold = Gdm.playerState.MoneyGold;
        // The first press adds 1 gold; a second press in the same opening adds nothing.
        window.everyDayRewardAddButton.addButton.onClick.Invoke();
        Assert.Equal(gold + 1, Gdm.playerState.MoneyGold);
        window.everyDayRewardAddButton.addButton.onClick.Invoke();
        Assert.Equal(gold + 1, Gdm.playerState.MoneyGold);
        TestGame.Frames(1);
        // After a frame the ad image is hidden, so the ad is not offered again in this opening.
        Assert.False(window.rewardAdvertImage.gameObject.activeSelf);
        double rub = Gdm.playerState.MoneyRUB;
        window.CloseWindow();
        // Closing still pays the day's own 500 roubles on top of the ad's gold.
        Assert.Equal(rub + 500, Gdm.playerState.MoneyRUB);
    }

    [Fact]
    public void EveryDayRewardWaitsForServerTimeWhenPlayerIsFlagged()
    {
        // The server object with two empty tables gives the game a server URL to ask for the time.
        using (GameServerStandIn server = new GameServerStandIn(new Dictionary<string, string>(), new Dictionary<int, string>()))
        {
            TestGame.Start(null, new HostSettings { ServerUrl = server.BaseUrl });
            // Waits for the first server time so the later check starts from a known state.
            WaitFor(() => FraudManager.Instance.IsServerDateTimeInited);
            MEMessageEveryDayRewardController window = MEMessageEveryDayRewardController.Instance;
            // A flagged player's every-day reward waits on server time instead of the local clock.
            Gdm.isFraud = true;
            // Back in the game the next day: the clock check asks the server again.
            MoveBack(Gdm.everyDayRewardState, "lastVisitDate", TimeSpan.FromDays(1));
            // Resuming clears the server time, so right after focus the reward is held back: no
            // window, and the level is still FirstVisit.
            EngineLoop.SendApplicationPause(false);
            EngineLoop.SendApplicationFocus(true);
            Assert.False(FraudManager.Instance.IsServerDateTimeInited);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(EveryDayRewardState.RewardLvl.FirstVisit, Gdm.everyDayRewardState.CurrentRewardLvl);

            // Once the server answers, the held reward is granted on a later frame.
            WaitFor(() => FraudManager.Instance.IsServerDateTimeInited);
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal(EveryDayRewardState.RewardLvl.Lvl_1, Gdm.everyDayRewardState.CurrentRewardLvl);
        }
    }

    private static void WaitFor(Func<bool> condition)
    {
        // Polls up to 100 times, 50 ms apart with a frame each, about 5 s in all; the final Assert
        // fails the test if the condition never holds.
        for (int i = 0; i < 100 && !condition(); i++)
        {
            Thread.Sleep(50);
            TestGame.Frames(1);
        }
        Assert.True(condition());
    }

    // Rewarded ads.
    [Fact]
    public void RewardedAdsPayRubAndGoldUpToTheDailyLimit()
    {
        TestGame.Start();
        Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(true);
        DonateWindowController donate = DonateWindowController.Instance;
        TestGame.Frames(1);
        Assert.True(donate.gameObject.activeSelf);
        // In a fresh game the rouble ad button is open and pays 250.
        Assert.True(donate.advertRubButton_400.interactable);
        Assert.Equal("+250", donate.rewardAdvertValueRubText.text);

        double rub = Gdm.playerState.MoneyRUB;
        double gold = Gdm.playerState.MoneyGold;
        donate.advertRubButton_400.onClick.Invoke();
        donate.advertGoldButton_1.onClick.Invoke();
        Assert.Equal(rub + 250, Gdm.playerState.MoneyRUB);
        Assert.Equal(gold + 1, Gdm.playerState.MoneyGold);
        // The counters show the ads left today, 20 rouble and 5 gold at the start, so one ad of
        // each leaves 19 and 4.
        Assert.Equal("19", donate.rewardedAdvertDayCounterRub.text);
        Assert.Equal("4", donate.rewardedAdvertDayCounterGold.text);

        // Five gold ads a day at level 1: the last one locks the gold button, not the RUB one.
        for (int i = 0; i < 4; i++)
            donate.advertGoldButton_1.onClick.Invoke();
        // Four more gold ads make five in total: 5 gold gained and a counter of 0.
        Assert.Equal(gold + 5, Gdm.playerState.MoneyGold);
        Assert.False(donate.advertGoldButton_1.interactable);
        Assert.True(donate.advertRubButton_400.interactable);
        Assert.Equal("0", donate.rewardedAdvertDayCounterGold.text);

        // The next day's reward gives the ads back.
        NextDay();
        MEMessageEveryDayRewardController.Instance.CloseWindow();
        // Twelve frames of 0.2 s, 2.4 s in all, run before the ad buttons are checked again after
        // the reset.
        TestGame.Frames(12, 0.2f);
        Assert.True(donate.advertGoldButton_1.interactable);
        Assert.Equal("5", donate.rewardedAdvertDayCounterGold.text);
    }

    [Fact]
    public void AdNotReadyWaitsThenFallsBackToAdMobThroughThreadManager()
    {
        TestGame.Start();
        // HasAd set to false makes the main ad network report no ad; the finally block turns it
        // back on for other tests.
        Advertisement.HasAd = false;
        try
        {
            Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(true);
            DonateWindowController donate = DonateWindowController.Instance;
            TestGame.Frames(12, 0.2f);
            double rub = Gdm.playerState.MoneyRUB;

            // Unity Ads has no ad: AdMob is used only after the main network's delay.
            donate.advertRubButton_400.onClick.Invoke();
            // The first press shows a message and pays nothing, and it locks the button and shows
            // its loader while waiting.
            Assert.Equal(LangManager.Translate("LBLY0448"), TakeMessage());
            Assert.Equal(rub, Gdm.playerState.MoneyRUB);
            Assert.False(donate.advertRubButton_400.interactable);
            Assert.True(donate.advertLoaderRub.activeSelf);

            // Moving the last request back by MainAdDelay + 1 seconds makes the delay look already
            // passed, so the next press goes to the fallback network.
            AdvertManager.Instance.mainAdLastRequest = AdvertManager.Instance.mainAdLastRequest.AddSeconds(-(AdvertManager.Instance.MainAdDelay + 1));
            donate.advertRubButton_400.onClick.Invoke();
            // AdMob rewards on its own thread: the reward waits for ThreadManager's next Update.
            Assert.Equal(rub, Gdm.playerState.MoneyRUB);
            TestGame.Frames(1);
            Assert.Equal(rub + 250, Gdm.playerState.MoneyRUB);
            // The day counter also counts an ad paid through the fallback.
            Assert.Equal(1, Gdm.rewardedAdvertDayCounterRub);
        }
        finally
        {
            Advertisement.HasAd = true;
        }
    }

    // The donate window and purchases.
    [Fact]
    public void PurchaseIsUnpaidUntilTheStoreCompletesItAndCreditsOnce()
    {
        TestGame.Start();
        Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(true);
        TestGame.Frames(2);
        Assert.True(DonateWindowController.Instance.gameObject.activeSelf);
        IAPButton gold50 = StoreButton(DonateManager.GOLD50);
        // By the time two frames have run, the button's store titles and price text are loaded.
        Assert.True(gold50.TitlesIsInited);
        Assert.NotEmpty(gold50.titleText.text);
        Assert.NotEmpty(gold50.priceText.text);

        double gold = Gdm.playerState.MoneyGold;
        // Pressing only starts the purchase: no gold is added yet, a message is shown and the
        // response preloader is not running.
        gold50.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(gold, Gdm.playerState.MoneyGold);
        Assert.Equal(LangManager.Translate("LBLY0463"), TakeMessage());
        Assert.False(DonateStoreResponsePreloader.Instance.IsActive());

        // TestCompletePurchase acts as the store completing the order with a transaction id; the
        // same id again adds nothing and a new id pays again, so the totals go 50, 50, then 100.
        IAPButton.IAPButtonStoreManager.TestCompletePurchase(DonateManager.GOLD50, "tx-1");
        Assert.Equal(gold + 50, Gdm.playerState.MoneyGold);
        IAPButton.IAPButtonStoreManager.TestCompletePurchase(DonateManager.GOLD50, "tx-1");
        Assert.Equal(gold + 50, Gdm.playerState.MoneyGold);
        IAPButton.IAPButtonStoreManager.TestCompletePurchase(DonateManager.GOLD50, "tx-2");
        Assert.Equal(gold + 100, Gdm.playerState.MoneyGold);
    }

    [Fact]
    public void CancelledPurchaseAndSilentStoreShowTheirMessages()
    {
        TestGame.Start();
        Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(true);
        TestGame.Frames(2);
        DonateWindowController donate = DonateWindowController.Instance;

        // Calls the failure handler directly with UserCancelled, the reason the store gives when
        // the player backs out.
        StoreButton(DonateManager.RUB20000).onPurchaseFailed.Invoke(IAPButton.IAPButtonStoreManager.Instance.GetProduct(DonateManager.RUB20000), PurchaseFailureReason.UserCancelled);
        Assert.Equal(LangManager.Translate("LBLY0461"), TakeMessage());

        // The store check waits for the store's answer; with none in 30 s it says so.
        donate.ValidateStoreConnection();
        Assert.True(DonateStoreResponsePreloader.Instance.IsActive());
        // 32 one-second frames pass the 30 s limit, so the preloader closes and the message begins
        // with the timeout text.
        TestGame.Frames(32, 1f);
        Assert.False(DonateStoreResponsePreloader.Instance.IsActive());
        Assert.StartsWith(LangManager.Translate("LBLY0636"), TakeMessage());

        // The help window's email button opens a mailto link and closes the window; LastOpenedUrl
        // holds the link that was opened.
        donate.SupportInfoDialog();
        DonateHelpWindowController help = DonateHelpWindowController.Instance;
        TestGame.Frames(1);
        Assert.True(help.gameObject.activeSelf);
        help.EmailButtonOnClick();
        Assert.False(help.gameObject.activeSelf);
        Assert.StartsWith("mailto:", Application.LastOpenedUrl);
    }

    // The stock offer.
    private static void ConfigureStock(StockManager stock, string id, DateTime start, DateTime end)
    {
        // Sets every StockManager field the offer reads: enabled for platform 0, 100 gold and
        // 20000 roubles per sale, 2 sales, sold through GOLD1000 with GOLD5000 shown as the old
        // price.
        stock.StockEnabled = true;
        stock.StockPlatformId = 0;
        stock.StockGoldValue = 100;
        stock.StockRubValue = 20000;
        stock.StockQtyAivailable = 2;
        stock.StockId = id;
        stock.StockProductId = DonateManager.GOLD1000;
        stock.StockOldPriceProductId = DonateManager.GOLD5000;
        // Dates are written through StockDate so they match the format StockManager parses.
        stock.StockStartDateTime = StockDate(start);
        stock.StockEndDateTime = StockDate(end);
    }

    private static string StockDate(DateTime time)
    {
        // Invariant culture keeps the text the same whatever the machine's locale.
        return time.ToString(StockManager.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void StockOfferSellsWithinItsDatesUpToItsLimit()
    {
        TestGame.Start();
        StockManager stock = StockManager.Instance;
        StockWindowController window = StockWindowController.Instance;
        // A new id each run makes the purchase count start at 0/2.
        string id = "stock-" + Guid.NewGuid().ToString("N");
        // A one-second frame lets the manager update its button; with no offer set up, the button
        // is hidden.
        TestGame.Frames(1, 1f);
        Assert.False(stock.stockButtonGO.activeSelf);

        // Not yet begun, then running.
        ConfigureStock(stock, id, DateTime.Now.AddHours(1), DateTime.Now.AddHours(2));
        // The same id is used both times and only the dates change: first an hour ahead, then an
        // hour either side of now.
        TestGame.Frames(1, 1f);
        Assert.False(stock.stockButtonGO.activeSelf);
        ConfigureStock(stock, id, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1));
        TestGame.Frames(1, 1f);
        Assert.True(stock.stockButtonGO.activeSelf);

        stock.stockButton.onClick.Invoke();
        TestGame.Frames(1);
        Assert.True(window.gameObject.activeSelf);
        Assert.True(window.buyButton.interactable);
        Assert.Equal("0/2", window.countPurchText.text);
        double gold = Gdm.playerState.MoneyGold;
        double rub = Gdm.playerState.MoneyRUB;
        // Buying only starts the store order; the stock's gold and roubles arrive when the store
        // completes it.
        window.buyButton.onClick.Invoke();
        Assert.Equal(gold, Gdm.playerState.MoneyGold);

        IAPButton.IAPButtonStoreManager.TestCompletePurchase(DonateManager.GOLD1000, "stock-tx-1");
        // One completed sale pays StockGoldValue 100 and StockRubValue 20000.
        Assert.Equal(gold + 100, Gdm.playerState.MoneyGold);
        Assert.Equal(rub + 20000, Gdm.playerState.MoneyRUB);
        TestGame.Frames(1);
        Assert.Equal("1/2", window.countPurchText.text);
        // The second sale reaches the limit of 2, which closes the window and, after a frame,
        // hides the button.
        IAPButton.IAPButtonStoreManager.TestCompletePurchase(DonateManager.GOLD1000, "stock-tx-2");
        Assert.Equal(gold + 200, Gdm.playerState.MoneyGold);
        Assert.False(window.gameObject.activeSelf);
        TestGame.Frames(1, 1f);
        Assert.False(stock.stockButtonGO.activeSelf);

        // A new offer that has ended shows no button.
        ConfigureStock(stock, id + "-2", DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1));
        // The new id means the hidden button comes from the past end date and not from a used-up
        // count.
        TestGame.Frames(1, 1f);
        Assert.False(stock.stockButtonGO.activeSelf);
    }

    [Fact]
    public void StockOfferFromTheHostsSettingsFileRunsFromTheStart()
    {
        string file = Path.Combine(TestGame.NewDataFolder(), "settings.txt");
        // The file holds an unknown key and spaces around one '=', yet the end date is still read:
        // the offer runs, and its timer, an hour ahead less start-up time, begins with 00:59.
        File.WriteAllLines(file, new[] { "StockEnabled=true", "StockPlatformId=0", "StockGoldValue=100", "StockId=stock-" + Guid.NewGuid().ToString("N"),
            "StockProductId=" + DonateManager.GOLD1000, "StockOldPriceProductId=" + DonateManager.GOLD5000, "Unknown=1",
            "StockStartDateTime=" + StockDate(DateTime.Now.AddHours(-1)), "StockEndDateTime = " + StockDate(DateTime.Now.AddHours(1)) });
        TestGame.Start(null, new HostSettings { SettingsFile = file });
        TestGame.Frames(1, 1f);
        Assert.True(StockManager.Instance.stockButtonGO.activeSelf);
        Assert.StartsWith("00:59:", StockManager.Instance.timeStateStockButton.text);
    }

    // Special-offer machines.
    [Fact]
    public void SpecialOfferMachineIsBoughtFromItsTileThenWaits()
    {
        TestGame.Start();
        SpecOfferManager offers = Gdm.specOfferManager;
        SpecOfferScreenTileController tile = Singleton.Instance.uiManager.specOfferScreenTileController;
        // In a fresh game the current offer is the first offer machine.
        MachineDescription machine = offers.CurrentMachine();
        Assert.NotNull(machine);
        Assert.True(machine.isSpecOffer);
        Assert.True(tile.specOfferTile.activeSelf);
        // Exactly enough gold for the maximum count at the gold price, so the balance must end at
        // 0.
        Gdm.playerState.MoneyGold = machine.priceGold * machine.specOfferMaxCount;

        for (int i = 0; i < machine.specOfferMaxCount; i++)
        {
            // Each round the tile opens the machine panel, the big gold button buys, the dialog's
            // left button confirms, and the placement dialog's OK sets the machine down.
            tile.button.onClick.Invoke();
            MainEngineerMessageWindowController.Instance.machineInfoPanel.GetComponent<MEMessageMachineController>().buyGoldButtonBig.onClick.Invoke();
            InfoActionDialogController.Instance().leftButton.onClick.Invoke();
            // The second machine spawns on the first: the player drags it to a free place.
            if (i > 0)
                TestGame.Drag(new Vector2(50f, 0f), 2);
            // OK must be enabled before it is pressed, which needs the machine on a free place.
            Assert.True(OkCancelGlobalDialogController.Instance().okButton.interactable);
            OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
            TestGame.Frames(1);
        }
        // Once the maximum is bought, the offer has no current machine and its tile hides.
        Assert.Equal(machine.specOfferMaxCount, MachineManager.CountMachines(machine.typeOfMachine));
        Assert.Equal(0, Gdm.playerState.MoneyGold);
        Assert.Null(offers.CurrentMachine());
        Assert.False(tile.specOfferTile.activeSelf);
    }

    [Fact]
    public void SpecialOfferMovesOnAfterFourDaysAndShowsOrdersOfCurrentAndNextMachine()
    {
        TestGame.Start();
        SpecOfferManager offers = Gdm.specOfferManager;
        // Offer machines in repository order, the order the offer steps through.
        List<MachineDescription> machines = Singleton.Instance.machineItemRepository.itemList.OfType<MachineDescription>().Where(m => m.isSpecOffer).ToList();
        Assert.Equal(machines[0].ItemId, offers.CurrentMachine().ItemId);
        Assert.True(offers.IsNextMachine(machines[1]));
        // A fresh stage has just begun, so the time left is within a minute of TOTAL_TIME.
        Assert.InRange(offers.TimeLeftInt(), SpecOfferState.TOTAL_TIME - 60, SpecOfferState.TOTAL_TIME);

        List<OrderDescription> specOrders = Singleton.Instance.orderItemRepository.itemList.OfType<OrderDescription>().Where(o => o.isSpecOffer).ToList();
        Assert.NotEmpty(specOrders);
        // An offer order is visible only when its machine is the current or the next one: indexes
        // 0 and 1 now, then 1 and 2 after the move.
        foreach (OrderDescription order in specOrders)
        {
            int index = machines.FindIndex(m => m.ItemId == order.SpecOfferMachineDescription().ItemId);
            Assert.Equal(index == 0 || index == 1, order.IsSpecOfferVisible());
        }

        // Moving stageStartTime back by TOTAL_TIME plus a minute makes the stage look over, and
        // one frame moves the offer to the next machine.
        MoveBack(offers, "stageStartTime", TimeSpan.FromSeconds(SpecOfferState.TOTAL_TIME + 60));
        TestGame.Frames(1);
        Assert.Equal(machines[1].ItemId, offers.CurrentMachine().ItemId);
        Assert.True(Singleton.Instance.uiManager.specOfferScreenTileController.specOfferTile.activeSelf);
        foreach (OrderDescription order in specOrders)
        {
            int index = machines.FindIndex(m => m.ItemId == order.SpecOfferMachineDescription().ItemId);
            Assert.Equal(index == 1 || index == 2, order.IsSpecOfferVisible());
        }
    }

    // The free-coins target.
    [Fact]
    public void FreeCoinsTargetStartsADayAfterInstallAndIsDoneWhenDonateWindowOpens()
    {
        TestGame.Start();
        // The free-coins target runs only with this StockManager hint flag on.
        StockManager.Instance.EduGetFreeCoinsHint = true;
        PlayersTargetState target = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.GetFreeCoins);

        // The day of install: not yet.
        EngineLoop.SendApplicationPause(false);
        // Resuming on the install day does not make the target active.
        Assert.NotEqual(PlayersTargetState.TargetStatus.Active, target.Status);

        // With the saved install date a day earlier, the next resume sees a day since install,
        // starts the target and puts its arrow on the money panel.
        PlayerPrefs.SetString(SettingManager.PLAYER_PREF_INSTALL_DATE, SettingManager.DateTime2Str(SettingManager.InstallDateDT.AddDays(-1)));
        EngineLoop.SendApplicationPause(false);
        Assert.Equal(PlayersTargetState.TargetStatus.Active, target.Status);
        Assert.NotNull(Singleton.Instance.uiManager.moneyPanelGO.GetComponentInChildren<UIArrowController>());

        Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(true);
        TestGame.Frames(1);
        // Opening the donate window completes the target and removes the arrow.
        Assert.True(target.IsDone());
        Assert.Null(Singleton.Instance.uiManager.moneyPanelGO.GetComponentInChildren<UIArrowController>());
    }
}
