// The online jobs (promo code, ratings, rating name and country, news, the reports to the game
// server, the clock check, the FTP upload of a locked player's save), run against the server
// stand-in (stubs/Server) and, for the upload, the FTP server that stubs/Server/ftp-server.sh starts.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    // ---- promo code ----

    [Fact]
    public void PromoCodeCreditsGoldAndReportsIt()
    {
        // The server object maps one promo code to its grant. Disposing it at the end of the using
        // block releases it before the next test builds its own.
        using (GameServerStandIn server = new GameServerStandIn(new Dictionary<string, string> { { "GOLD000050", "1@50" } }))
        {
            // Start points the game at this server's BaseUrl. It returns the save data, which this
            // test does not need.
            Start(server);
            PlayerState player = Singleton.Instance.gameDataManager.playerState;
            // The balance is read before the window opens. The Until below can then wait for any
            // change, and the assert checks that the change is exactly 50.
            double gold = player.MoneyGold;

            PromocodeWindowController window = OpenPromoWindow();
            EnterCode(window, "GOLD000050");
            Assert.True(window.activateButton.interactable);
            window.ActivatePCOnClick();
            // The credit arrives only after the server answers on another thread, so the test runs
            // frames until the amount moves instead of asserting at once. Until fails after 10 s.
            Until(() => player.MoneyGold != gold);

            Assert.Equal(gold + 50, player.MoneyGold);
            // A code that is accepted closes the promo window.
            Assert.False(window.gameObject.activeSelf);
            // The report can arrive after the credit, so there is a second wait. It is matched by
            // a Message field that starts with "_PC1_" and holds the code.
            Until(() => server.Received("message.php").Any(m => Field(m, "Message").StartsWith("_PC1_") && Field(m, "Message").Contains("GOLD000050")));
        }
    }

    [Fact]
    public void PromoCodeWrongCodeLocksOutServerErrorsDoNotAndAPurchaseCodeCountsOnce()
    {
        // "PURCHASE01" carries a transaction id as the third part of its grant. That id has to
        // show up later in the dialog that refuses a second use.
        using (GameServerStandIn server = new GameServerStandIn(new Dictionary<string, string> { { "BADVALUE00", "1@many" }, { "PURCHASE01", "0@1000@tx-promo-1" } }))
        {
            Start(server);
            PlayerState player = Singleton.Instance.gameDataManager.playerState;
            double rub = player.MoneyRUB;
            PromocodeWindowController window = OpenPromoWindow();

            // Server down: an error, no lockout.
            server.IsDown = true;
            EnterCode(window, "PURCHASE01");
            window.ActivatePCOnClick();
            // The status text turning active is the sign that the request has finished.
            Until(() => window.statusText.gameObject.activeSelf);
            Assert.Equal("LBLY0563", window.statusText.text);
            Assert.True(window.activateButton.interactable);
            server.IsDown = false;

            // A malformed grant: the same error, no lockout, nothing credited.
            EnterCode(window, "BADVALUE00");
            window.ActivatePCOnClick();
            // The status text is still showing from the step before, so here the field becoming
            // interactable again is the sign that the request is over.
            Until(() => window.pcField.interactable);
            Assert.Equal("LBLY0563", window.statusText.text);
            Assert.True(window.activateButton.interactable);

            // A purchase code credits once; the same purchase again is refused with the lockout.
            window.ActivatePCOnClick();
            EnterCode(window, "PURCHASE01");
            window.ActivatePCOnClick();
            // rub was read before either failed attempt, so this checks that neither of them
            // credited anything and that the purchase added exactly 1000.
            Until(() => player.MoneyRUB != rub);
            Assert.Equal(rub + 1000, player.MoneyRUB);
            // The dialog opened by the purchase is dismissed through its left button before the
            // promo window is opened again.
            InfoActionDialogController.Instance().leftButton.onClick.Invoke();
            window = OpenPromoWindow();
            EnterCode(window, "PURCHASE01");
            window.ActivatePCOnClick();
            // A repeated purchase code starts the same countdown as a wrong code and shows it on
            // the button text. The balance stays at rub + 1000, and the dialog text names the
            // transaction id.
            Until(() => window.activateButtonText.text == "15");
            Assert.Equal(rub + 1000, player.MoneyRUB);
            Assert.Contains("tx-promo-1", InfoActionDialogController.Instance().messageText.text);
            // Each tick is a one-second frame, so 15 of them let that countdown run out before the
            // next case.
            Ticks(15);

            // A wrong code: the countdown locks the button until it has run out.
            EnterCode(window, "WRONGCODE1");
            window.ActivatePCOnClick();
            Until(() => window.activateButtonText.text == "15");
            // The status text starts with the label followed by the seconds left, which is 15 at
            // this point.
            Assert.StartsWith("LBLY0561 15", window.statusText.text);
            EnterCode(window, "GOLD000050");
            // While the countdown runs, even a valid code does not make the button interactable.
            Assert.False(window.activateButton.interactable);
            // After 14 of the 15 seconds the button shows "1" and the field is still locked. One
            // more second unlocks the field and clears it, so the code has to be entered again.
            Ticks(14);
            Assert.Equal("1", window.activateButtonText.text);
            Assert.False(window.pcField.interactable);
            Ticks(1);
            Assert.True(window.pcField.interactable);
            Assert.Equal(string.Empty, window.pcField.text);
            EnterCode(window, "GOLD000050");
            Assert.True(window.activateButton.interactable);
        }
    }

    // ---- ratings ----

    [Fact]
    public void RatingsWindowShowsTheFiveRankingsAndTheFactoryPanelTheOwnPositions()
    {
        // The second Start runs the game again against the same server. Alice stays in the
        // server's lists while the game now plays as Bob.
        using (GameServerStandIn server = new GameServerStandIn())
        {
            Start(server);
            RatingManager.Instance.ShowRatingsWindow();
            Register("Alice", RatingManager.RatingCountry.Germany);

            Start(server);
            RatingManager.Instance.ShowRatingsWindow();
            Assert.True(RatingNameEditWindow.Instance.gameObject.activeSelf);
            Register("Bob", RatingManager.RatingCountry.France);

            // RatingsWindow finds the window by its five tabs and the efficiency icon on the first
            // tab.
            WindowDefaultController ratings = RatingsWindow();
            Assert.Equal(5, ratings.tabList.Count);
            // Both players have to appear on the first three tabs, 0 to 2.
            Until(() => Visible("Alice") && Visible("Bob"));
            for (int tab = 1; tab < 3; tab++)
            {
                ClickTab(ratings, tab);
                Until(() => Visible("Alice") && Visible("Bob"));
            }
            // Nobody has reached level 15 yet.
            ClickTab(ratings, 3);
            // Tab 3 shows LBLX0166 instead of any player name.
            Until(() => Visible("LBLX0166") && !Visible("Alice"));
            ClickTab(ratings, 4);
            Until(() => Visible("LBLC0036") && Visible("LBLC0142"));

            // Bob registered second with the same values, then made RUB yesterday: first in the
            // RUB ranking, second in the others.
            GameDataManager gdm = Singleton.Instance.gameDataManager;
            // profitRubYesterday is not public, so reflection sets it to 1000 on this game's
            // FactoryStatsManager.
            typeof(FactoryStatsManager).GetField("profitRubYesterday", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gdm.factoryStatsManager, 1000d);
            // The request time is reset to MinValue, and the test then waits for it to change.
            // That change is how the test knows the factory panel fetched fresh rating values.
            gdm.lastGetPlayerRatingValuesRequest = DateTime.MinValue;
            ratings.CloseWindow();
            FactoryPanelWindowController.Instance.Show();
            Until(() => gdm.lastGetPlayerRatingValuesRequest != DateTime.MinValue);
            FactoryStatusController status = FactoryPanelWindowController.Instance.factoryStatusController;
            Assert.Equal("2", status.efficiencyRatingText.text);
            Assert.Equal("2", status.profitGoldRatingText.text);
            Assert.Equal("1", status.profitRubRatingText.text);
            Assert.Equal("Bob", status.playerNameText.text);
        }
    }

    [Fact]
    public void RatingsReRegisterALostPlayerReportAServerDownAndBlockABannedPlayer()
    {
        // This is not a using block because the server is replaced halfway through. The finally
        // disposes whichever instance the variable holds at the end.
        GameServerStandIn server = new GameServerStandIn();
        try
        {
            Start(server);
            RatingManager.Instance.ShowRatingsWindow();
            Register("Bob", RatingManager.RatingCountry.France);
            RatingsWindow().CloseWindow();

            // The server lost its data: the player is registered again and the list shown.
            int port = new Uri(server.BaseUrl).Port;
            server.Dispose();
            server = new GameServerStandIn(null, null, port);
            // Against the empty server, showing the ratings registers Bob again with no Register
            // call, and the list then shows him.
            RatingManager.Instance.ShowRatingsWindow();
            WindowDefaultController ratings = RatingsWindow();
            Until(() => Visible("Bob"));

            // With the server down, switching tabs shows LBLX0165 in the list.
            server.IsDown = true;
            ClickTab(ratings, 1);
            Until(() => Visible("LBLX0165"));
            server.IsDown = false;

            // The ban is keyed by the device identifier. The next list request sets isRatingBanned
            // and shows LBLX0160.
            server.Ban(SystemInfo.deviceUniqueIdentifier);
            ClickTab(ratings, 2);
            Until(() => Visible("LBLX0160"));
            Assert.True(Singleton.Instance.gameDataManager.isRatingBanned);
            ratings.CloseWindow();
            // Once the player is banned, ShowRatingsWindow only shows the dialog with LBLX0160 and
            // leaves the ratings window closed.
            RatingManager.Instance.ShowRatingsWindow();
            Assert.Equal("LBLX0160", InfoActionDialogController.Instance().messageText.text);
            Assert.False(ratings.gameObject.activeSelf);
        }
        finally
        {
            server.Dispose();
        }
    }

    // ---- rating name and country ----

    [Fact]
    public void RatingNameAndCountryChangeOncePerDayAndATakenNameIsRefused()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            Start(server);
            RatingManager.Instance.ShowRatingsWindow();
            Register("Alice", RatingManager.RatingCountry.Germany);

            Start(server);
            RatingNameEditWindow editor = RatingNameEditWindow.Instance;
            // The second game has no rating name yet, and this opens the editor for it.
            RatingManager.Instance.EditPlayerNameOnClick();
            // The '|' is stripped, leaving "alice", and the server refuses that name with
            // LBLX0158. The editor stays open and RatingName stays empty.
            Fill("ali|ce", RatingManager.RatingCountry.France);
            editor.SaveButtonOnClick();
            Until(() => editor.statusbarText.text == "LBLX0158");
            Assert.Equal("alice", editor.playerNameField.text);
            Assert.True(editor.gameObject.activeSelf);
            Assert.Equal(string.Empty, SettingManager.RatingName);

            // Register reuses the editor that is still open.
            Register("Bob", RatingManager.RatingCountry.France);
            Assert.Equal("Bob", SettingManager.RatingName);
            Assert.Equal(RatingManager.RatingCountry.France, SettingManager.RatingCountry);

            // A second change the same day is refused without asking the server.
            RatingManager.Instance.EditPlayerNameOnClick();
            Fill("Bobby", RatingManager.RatingCountry.Germany);
            editor.SaveButtonOnClick();
            // The 24-hour rule is checked in the game, so the message is there straight after the
            // click with no wait.
            Assert.Equal("You can change your name once every 24 hours.", editor.statusbarText.text);
            Assert.Equal("Bob", SettingManager.RatingName);

            // Moving the last change one day and one minute back lets the next change through.
            Singleton.Instance.gameDataManager.lastPlayerNameChangeRequest = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Register("Bobby", RatingManager.RatingCountry.Germany);
            Assert.Equal("Bobby", SettingManager.RatingName);
            Assert.Equal(RatingManager.RatingCountry.Germany, SettingManager.RatingCountry);
            Assert.Equal("Bobby", FactoryPanelWindowController.Instance.factoryStatusController.playerNameText.text);
            RatingManager.Instance.ShowRatingsWindow();
            Until(() => Visible("Bobby"));
        }
    }

    // ---- news ----

    [Fact]
    public void NewsIsShownOnceWhenEnabledAndUnread()
    {
        // A verbatim string keeps "\n" as two characters. The assert expects a real line break, so
        // the game turns the escape into one.
        using (GameServerStandIn server = new GameServerStandIn(null, new Dictionary<int, string> { { 7, @"Big update\nNew machines" } }))
        {
            Start(server);
            Singleton.Instance.gameDataManager.playerState.Lvl = 6;
            // What the remote settings turn on.
            StockManager.Instance.IsNewsEnabled = true;
            StockManager.Instance.NewsId_1 = 7;

            // Resume sends a pause followed by an unpause, and that return from pause is when the
            // game polls for news here.
            Resume();
            NewsWindowController news = NewsWindowController.Instance;
            Until(() => news.gameObject.activeSelf);
            Assert.Equal("Big update\nNew machines", news.newsText.text);
            Assert.True(NewsManager.NewsIdIsRead(7));

            // Id 7 is now marked read, so another resume shows nothing. Wait gives the poll half a
            // second to prove it.
            news.CloseWindow();
            Resume();
            Wait(500);
            Assert.False(news.gameObject.activeSelf);
        }
    }

    [Fact]
    public void NewsWaitsForLevelSixAndForTheServerAndSkipsUnknownIds()
    {
        // The server holds ids 7 and 9. Id 8, set below as NewsId_2, is unknown to it.
        using (GameServerStandIn server = new GameServerStandIn(null, new Dictionary<int, string> { { 7, "First" }, { 9, "Third" } }))
        {
            Start(server);
            StockManager.Instance.IsNewsEnabled = true;
            StockManager.Instance.NewsId_1 = 9;
            StockManager.Instance.NewsId_2 = 8;
            StockManager.Instance.NewsId_3 = 7;
            NewsWindowController news = NewsWindowController.Instance;

            // Below level 6 nothing is shown.
            Resume();
            Wait(300);
            Assert.False(news.gameObject.activeSelf);

            // Level 6 with the server down: the next poll fails and nothing is marked read.
            Singleton.Instance.gameDataManager.playerState.Lvl = 6;
            server.IsDown = true;
            // TestGame.Frames(300) runs enough frames to reach the next poll.
            TestGame.Frames(300);
            Wait(300);
            Assert.False(news.gameObject.activeSelf);
            Assert.False(NewsManager.NewsIdIsRead(7));

            server.IsDown = false;
            TestGame.Frames(300);
            Until(() => news.gameObject.activeSelf);
            // The ids are set as 9, 8, 7, yet the text starts with id 7's news and ends with id
            // 9's. The unknown id 8 adds no text but is still marked read.
            Assert.StartsWith("First\n", news.newsText.text);
            Assert.EndsWith("\n\nThird", news.newsText.text);
            Assert.True(NewsManager.NewsIdIsRead(7) && NewsManager.NewsIdIsRead(8) && NewsManager.NewsIdIsRead(9));
        }
    }

    // ---- reports to the game server ----

    [Fact]
    public void ErrorPathPurchaseAndSalaryReportsReachTheServer()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            // data keeps the save that Start returns, so the restart at the end loads the same
            // game.
            string data = Start(server);
            GameDataManager gdm = Singleton.Instance.gameDataManager;

            // The exception is reported as "GameManager_ERROR_" plus the number, a space and the
            // message.
            GameManager.SendException(new Exception("boom"), 12);
            Until(() => server.Received("message.php").Any(m => Field(m, "Message") == "GameManager_ERROR_12 boom"));

            int gold = (int)gdm.playerState.MoneyGold;
            DonateWindowController.Instance.ShowDonateWindow();
            // TestCompletePurchase completes the store purchase of "gold.50". The report carries
            // the gold before and after as whole numbers, here gold and gold + 50.
            IAPButton.IAPButtonStoreManager.TestCompletePurchase("gold.50", "tx-report-1");
            Until(() => server.Received("iap_android.php").Any(m => Field(m, "PurchId") == "tx-report-1"));
            var purchase = server.Received("iap_android.php").First(m => Field(m, "PurchId") == "tx-report-1");
            Assert.Equal("gold.50", Field(purchase, "ProductId"));
            Assert.Equal(gold.ToString(), Field(purchase, "BeforeGold"));
            Assert.Equal((gold + 50).ToString(), Field(purchase, "AfterGold"));

            // A salary payment time that does not move forward is reported.
            StockManager.Instance.SendSalaryLog = true;
            // Moving the payment time back by two days twice, each time followed by a one-second
            // tick, leads to exactly one salary_log.php report.
            gdm.lastSalaryPaymentDateTime = gdm.lastSalaryPaymentDateTime.AddDays(-2);
            Ticks(1);
            gdm.lastSalaryPaymentDateTime = gdm.lastSalaryPaymentDateTime.AddDays(-2);
            Ticks(1);
            Until(() => server.Received("salary_log.php").Count == 1);

            // A damaged save copy in PlayerPrefs is reported at the next start.
            EngineLoop.SendApplicationQuit();
            PlayerPrefs.SetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA, "damaged");
            Start(server, data);
            Until(() => server.Received("path_android.php").Any(m => Field(m, "ErrorCode") == "_K15_"));
        }
    }

    [Fact]
    public void ReportsMadeWhileTheServerIsDownAreSentWhenItIsBack()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            Start(server);
            server.IsDown = true;
            GameManager.SendException(new Exception("while down"), 7);
            InfoPanelController.Instance().SendPathError("old", "new", "while down", "_T1_");
            InfoPanelController.Instance().SendSalaryLogError(DateTimeOffset.Now, DateTimeOffset.Now, DateTime.Today, DateTime.Today);
            DonateWindowController.Instance.ShowDonateWindow();
            IAPButton.IAPButtonStoreManager.TestCompletePurchase("gold.50", "tx-down-1");
            // Half a second with the server down lets all four sends fail. Once IsDown is cleared,
            // the Until checks that each one is sent, with the salary report sent only once.
            Wait(500);

            server.IsDown = false;
            Until(() => server.Received("message.php").Any(m => Field(m, "Message") == "GameManager_ERROR_7 while down")
                && server.Received("path_android.php").Any(m => Field(m, "ErrorCode") == "_T1_")
                && server.Received("iap_android.php").Any(m => Field(m, "PurchId") == "tx-down-1")
                && server.Received("salary_log.php").Count == 1);
        }
    }

    // ---- the clock check ----

    [Fact]
    public void ClockChangesWarnThenLockAndTheServerUnlocks()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            Start(server);
            GameDataManager gdm = Singleton.Instance.gameDataManager;
            FraudMessageWindow warning = FraudMessageWindow.Instance;
            string device = SystemInfo.deviceUniqueIdentifier;
            // The clock checks below need the server's time to be known first.
            Until(() => FraudManager.Instance.IsServerDateTimeInited);

            // Two a day are let pass, then each one is a warning.
            ClockJump(server);
            ClockJump(server);
            Assert.Equal(2, gdm.fraudDayCounter);
            Assert.False(warning.gameObject.activeSelf);
            ClockJump(server);
            Assert.Equal(1, gdm.fraudCounter);
            Assert.Equal("LBLY0469", warning.messageText.text);
            // The fourth to sixth changes move the warning on to LBLY0467. The seventh, below,
            // sets isFraud, which is why the FTP test makes seven jumps.
            ClockJump(server);
            ClockJump(server);
            ClockJump(server);
            Assert.Equal("LBLY0467", warning.messageText.text);
            Assert.False(gdm.isFraud);

            ClockJump(server);
            Assert.True(gdm.isFraud);
            Assert.StartsWith("LBLY0464 4", warning.messageText.text);
            // The lock sends a ban for this device to the server, and the factory panel then shows
            // "-" as the efficiency rank.
            Until(() => server.BannedDevices.Contains(device));
            Assert.Equal("-", FactoryPanelWindowController.Instance.factoryStatusController.efficiencyRatingText.text);
            RatingManager.Instance.ShowRatingsWindow();
            Assert.Equal("LBLX0160", InfoActionDialogController.Instance().messageText.text);

            // Locked while the server's time is unknown; a sync lifts the scene lock, not the ban.
            server.IsDown = true;
            // With the server down, the FraudSceneLocker stays active and timeScale is 0, which
            // freezes the game until a resume with the server up.
            Resume();
            Wait(300);
            Assert.True(FraudSceneLocker.Instance.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            server.IsDown = false;
            Resume();
            Until(() => !FraudSceneLocker.Instance.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(gdm.isFraud);

            // A day later the game asks to be unlocked: refused while banned, granted once unbanned.
            gdm.lockMessageSendTime = DateTime.Now.AddHours(-25);
            Ticks(31);
            Until(() => gdm.lockMessageSendTime > DateTime.Now.AddHours(-1));
            Assert.True(gdm.isFraud);
            server.Unban(device);
            gdm.lockMessageSendTime = DateTime.Now.AddHours(-25);
            Ticks(31);
            Until(() => !gdm.isFraud);
            // The granted unlock also resets fraudCounter to 0.
            Assert.Equal(0, gdm.fraudCounter);
        }
    }

    [Fact]
    public void ClockCheckUsesTheReserveServerRetriesAndCountsAClockSetBack()
    {
        using (GameServerStandIn server = new GameServerStandIn())
        {
            Start(server);
            GameDataManager gdm = Singleton.Instance.gameDataManager;
            FraudManager fraud = FraudManager.Instance;
            Until(() => fraud.IsServerDateTimeInited);

            // The main time server down, then answering nonsense: the reserve answers.
            StockManager.Instance.TimeServerUrlMain = "http://127.0.0.1:" + FreePort() + "/";
            Resume();
            Until(() => fraud.IsServerDateTimeInited);
            // news.php answers with something that is not a time, which also has to fall through
            // to the reserve.
            StockManager.Instance.TimeServerUrlMain = server.BaseUrl + "news.php?";
            Resume();
            Until(() => fraud.IsServerDateTimeInited);

            // Both down: retried a minute later.
            StockManager.Instance.TimeServerUrlMain = server.BaseUrl;
            server.IsDown = true;
            Resume();
            Wait(300);
            server.IsDown = false;
            // 30 seconds are not enough for the retry. The 31 more below bring the total to 61,
            // past the minute.
            Ticks(30);
            Wait(300);
            Assert.False(fraud.IsServerDateTimeInited);
            Ticks(31);
            Until(() => fraud.IsServerDateTimeInited);
            // A check that succeeds after the retries counts no clock change.
            Assert.Equal(0, gdm.fraudDayCounter);

            // The last check lies ahead of the device clock: it was set back.
            int events = Analytics.SentEvents.Count(e => e.Key == "FraudEvent" && (string)e.Value["EventType"] == "TimeLess");
            // Both counts are taken before the change, so only the increase of one is asserted.
            int log = gdm.FraudLogList.Count;
            EngineLoop.SendApplicationPause(true);
            // Setting the last check an hour ahead while paused means the check on unpause sees
            // the device clock behind it.
            gdm.lastFraudCheckDateTimeLess = DateTimeOffset.Now.AddHours(1);
            EngineLoop.SendApplicationPause(false);
            Assert.Equal(1, gdm.fraudDayCounter);
            Assert.Equal(log + 1, gdm.FraudLogList.Count);
            Assert.Equal(events + 1, Analytics.SentEvents.Count(e => e.Key == "FraudEvent" && (string)e.Value["EventType"] == "TimeLess"));
        }
    }

    // ---- the FTP upload of a locked player's save ----

    [Fact]
    public void LockedPlayersSaveIsUploadedByFtp()
    {
        int port = FreePort();
        string folder = Path.Combine(TestGame.NewDataFolder(), "ftp");
        using (Process ftp = StartFtpServer(port, folder))
        using (GameServerStandIn server = new GameServerStandIn())
        {
            try
            {
                // The FTP host replaces the default, so the locked player's save is sent to the
                // local FTP server.
                Start(server, null, "ftp://127.0.0.1:" + port);
                Until(() => FraudManager.Instance.IsServerDateTimeInited);
                for (int i = 0; i < 7; i++)
                    ClockJump(server);
                Assert.True(Singleton.Instance.gameDataManager.isFraud);

                string save = Singleton.Instance.gameDataManager.FullDataFileName();
                byte[] saved = File.ReadAllBytes(save);
                // The test waits for one file of the save's size so that a partly written upload
                // is not compared. The bytes are then compared in full.
                Until(() => Directory.GetFiles(folder).Length == 1 && new FileInfo(Directory.GetFiles(folder)[0]).Length == saved.Length);
                string uploaded = Directory.GetFiles(folder)[0];
                // The uploaded name ends with "_", the device identifier and ".dat".
                Assert.EndsWith("_" + SystemInfo.deviceUniqueIdentifier + ".dat", uploaded);
                Assert.Equal(saved, File.ReadAllBytes(uploaded));
            }
            finally
            {
                // Kill(true) also ends any processes the script started.
                ftp.Kill(true);
                ftp.WaitForExit();
            }
        }
    }

    // ---- helpers ----

    private static string Start(GameServerStandIn _server, string _data = null, string _ftpHost = null)
    {
        // Only the server URL and, if given, the FTP host differ from a default HostSettings.
        HostSettings settings = new HostSettings { ServerUrl = _server.BaseUrl };
        if (_ftpHost != null)
            settings.FtpHost = _ftpHost;
        return TestGame.Start(_data, settings);
    }

    private static void Resume()
    {
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationPause(false);
    }

    /// <summary>The device clock moves an hour against the server's (or back), then the game resumes
    /// and checks it. Short frames, so that a slow answer does not start the reserve request too
    /// (after 5 s), whose late answer would be taken for the next check's.</summary>
    private static void ClockJump(GameServerStandIn _server)
    {
        // The offset flips between zero and one hour: zero becomes 1 h, and 1 h becomes zero.
        // Every call is therefore a clock change.
        _server.ClockOffset = _server.ClockOffset == TimeSpan.Zero ? TimeSpan.FromHours(1) : TimeSpan.Zero;
        Resume();
        Until(() => FraudManager.Instance.IsServerDateTimeInited, 0.01f);
    }

    /// <summary>
    /// Each frame is 1 s long, so _n is seconds of game time.
    /// </summary>
    private static void Ticks(int _n)
    {
        TestGame.Frames(_n, 1f);
    }

    private static PromocodeWindowController OpenPromoWindow()
    {
        SettingWindowController.Instance.PromoCodeOnclick();
        PromocodeWindowController window = PromocodeWindowController.Instance;
        Assert.True(window.gameObject.activeSelf);
        return window;
    }

    private static void EnterCode(PromocodeWindowController _window, string _code)
    {
        _window.pcField.text = _code;
        // The handler is called directly so the window updates its button and status for the new
        // text before the next step.
        _window.OnValuePCFieldChanged();
    }

    private static void Fill(string _name, RatingManager.RatingCountry _country)
    {
        RatingNameEditWindow editor = RatingNameEditWindow.Instance;
        editor.playerNameField.text = _name;
        // The dropdown is set by index, to the option whose text equals the country's
        // ToDescription. If no option matches, FindIndex gives -1.
        editor.countryDropdown.value = editor.countryDropdown.options.FindIndex(o => o.text == _country.ToDescription());
    }

    /// <summary>Saves a name and country in the open name editor and waits for the server's yes.</summary>
    private static void Register(string _name, RatingManager.RatingCountry _country)
    {
        RatingNameEditWindow editor = RatingNameEditWindow.Instance;
        Fill(_name, _country);
        editor.SaveButtonOnClick();
        // The editor closing is the only sign of success. A refusal leaves it open, and Until then
        // fails with "timed out".
        Until(() => !editor.gameObject.activeSelf);
    }

    private static WindowDefaultController RatingsWindow()
    {
        // The window is found among all WindowDefaultController objects by its five tabs and the
        // icon path of the first tab.
        WindowDefaultController window = UnityEngine.Object.FindObjectsOfType<WindowDefaultController>()
            .FirstOrDefault(w => w.tabList != null && w.tabList.Count == 5 && ((WindowTab)w.tabList[0]).iconResourcePath == RatingManager.TAB_ICON_NAME_EFFICIENTY);
        Assert.NotNull(window);
        return window;
    }

    private static void ClickTab(WindowController _window, int _tab)
    {
        ((WindowTab)_window.tabList[_tab]).tabButton.GetComponent<Button>().onClick.Invoke();
    }

    private static bool Visible(string _text)
    {
        // The check runs against the texts ScreenDump finds on screen at this moment.
        return ScreenDump.VisibleTexts().Contains(_text);
    }

    private static string Field(IReadOnlyList<KeyValuePair<string, string>> _fields, string _name)
    {
        // First throws if no field has that name, which fails the test.
        return _fields.First(x => x.Key == _name).Value;
    }

    /// <summary>Runs frames of dt until the condition holds (the servers answer on other threads) or 10 s pass.</summary>
    private static void Until(Func<bool> _done, float _dt = 0.1f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // The condition is polled between frames, and the 5 ms sleep gives the server threads time
        // to answer.
        while (!_done() && clock.ElapsedMilliseconds < 10000)
        {
            TestGame.Frames(1, _dt);
            Thread.Sleep(5);
        }
        // The condition is evaluated once more, so one that is met on the last pass still
        // succeeds.
        Assert.True(_done(), "timed out");
    }

    /// <summary>Runs frames for about that many milliseconds of real time.</summary>
    private static void Wait(int _ms)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < _ms)
        {
            // Unlike Until, these frames use TestGame's default length.
            TestGame.Frames(1);
            Thread.Sleep(5);
        }
    }

    private static int FreePort()
    {
        // Port 0 makes the system pick a free port. It is released at Stop so that the caller can
        // bind it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>stubs/Server/ftp-server.sh on 127.0.0.1, with the host's default user; returns once it accepts connections.</summary>
    private static Process StartFtpServer(int _port, string _folder, [CallerFilePath] string _here = "")
    {
        // CallerFilePath gives this source file's path, and the script is found two folders above
        // its folder.
        string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_here), "..", "..", "stubs", "Server", "ftp-server.sh"));
        HostSettings settings = new HostSettings();
        ProcessStartInfo info = new ProcessStartInfo("sh") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string arg in new[] { script, _port.ToString(), _folder, settings.FtpUser, settings.FtpPassword })
            info.ArgumentList.Add(arg);
        Process process = Process.Start(info);
        // Both outputs are read asynchronously with empty handlers so that the script never waits
        // on a full pipe.
        process.OutputDataReceived += (s, e) => { };
        process.ErrorDataReceived += (s, e) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Stopwatch clock = Stopwatch.StartNew();
        // The loop polls for up to 120 s and stops early if the script exits. A successful connect
        // means the server is listening; otherwise the process is killed and an exception thrown.
        while (clock.Elapsed.TotalSeconds < 120 && !process.HasExited)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, _port);
                    return process;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        process.Kill(true);
        throw new InvalidOperationException("the FTP server did not start");
    }
}
