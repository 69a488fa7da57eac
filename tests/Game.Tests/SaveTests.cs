// The feedback dialog, game-services sign-in and sign-out, cloud save and profile
// sync, local save and load, a new game, quit.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// Every test begins with TestGame.Start. Passing the returned folder back to Start relaunches over
/// the same save. Tests that set GameServicesStandIn.SignInAllowed reset it in finally, so a failed
/// assert cannot leave sign-in allowed for a later test.
/// </summary>
public class SaveTests
{
    [Fact]
    public void FeedbackDialogFromLevelSixRatedFiveOpensTheStore()
    {
        TestGame.Start();
        FeedbackController feedback = FeedbackController.Instance;
        // A fresh start is at level 1, below FEEDBACK_LVL, so a focus event alone leaves the
        // dialog hidden.
        EngineLoop.SendApplicationFocus(true);
        Assert.False(feedback.gameObject.activeSelf);   // level 1

        // Raising Lvl to FEEDBACK_LVL is all the next focus event needs to show the dialog.
        Singleton.Instance.gameDataManager.playerState.Lvl = FeedbackController.FEEDBACK_LVL;
        EngineLoop.SendApplicationFocus(true);
        Assert.True(feedback.gameObject.activeSelf);
        // The count of events already sent lets the Contains check below look only at events added
        // after this point, which includes those from the star click.
        int sent = Analytics.SentEvents.Count;
        // A five-star rating locks the star buttons and puts the question formatted with
        // DonateManager.StoreName into questionText.
        feedback.starButton_5.onClick.Invoke();
        Assert.False(feedback.starButton_1.interactable);
        Assert.Equal(string.Format(LangManager.Translate("LBLY0281"), DonateManager.StoreName()), feedback.questionText.text);
        Assert.Contains(Analytics.SentEvents.GetRange(sent, Analytics.SentEvents.Count - sent), e => e.Key == "FeedbackNEW" && (int)e.Value["Rating"] == 5);

        // Yes opens FEEDBACK_URL, hides the dialog and moves the state to Done.
        feedback.yesButton.onClick.Invoke();
        Assert.Equal(FeedbackController.FEEDBACK_URL, Application.LastOpenedUrl);
        Assert.False(feedback.gameObject.activeSelf);
        Assert.Equal(FeedbackController.FeedbackState.Done, feedback.State);
        // Once the state is Done, later focus events no longer bring the dialog back.
        EngineLoop.SendApplicationFocus(true);
        Assert.False(feedback.gameObject.activeSelf);
    }

    [Fact]
    public void FeedbackIsHiddenFromCheatersAndLaterAsksAgainADayOn()
    {
        TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        FeedbackController feedback = FeedbackController.Instance;
        data.playerState.Lvl = FeedbackController.FEEDBACK_LVL;
        // With isFraud set, the dialog stays hidden even at FEEDBACK_LVL; clearing the flag lets
        // the very next focus event show it.
        data.isFraud = true;
        EngineLoop.SendApplicationFocus(true);
        Assert.False(feedback.gameObject.activeSelf);
        data.isFraud = false;
        EngineLoop.SendApplicationFocus(true);
        Assert.True(feedback.gameObject.activeSelf);

        // A two-star rating gets a different question text from the five-star one.
        feedback.starButton_2.onClick.Invoke();
        Assert.Equal(LangManager.Translate("LBLY0283"), feedback.questionText.text);
        // LaterAction sets the state to Later and puts feedbackLater about a day ahead; the 23 to
        // 25 hour window allows for time passing while the test runs.
        feedback.LaterAction();
        Assert.Equal(FeedbackController.FeedbackState.Later, feedback.State);
        Assert.InRange(data.feedbackLater, DateTime.Now.AddHours(23), DateTime.Now.AddHours(25));
        // While feedbackLater still lies ahead, a focus event does not show the dialog.
        EngineLoop.SendApplicationFocus(true);
        Assert.False(feedback.gameObject.activeSelf);

        data.feedbackLater = DateTime.Now.AddMinutes(-1);   // a day has passed
        EngineLoop.SendApplicationFocus(true);
        Assert.True(feedback.gameObject.activeSelf);
        // No ends the flow as Done without opening any URL, unlike the yes button.
        feedback.noButton.onClick.Invoke();
        Assert.Equal(FeedbackController.FeedbackState.Done, feedback.State);
        Assert.Null(Application.LastOpenedUrl);
    }

    [Fact]
    public void SignInFromSettingsTurnsOnCloudSaveAndSignOutTurnsItOff()
    {
        try
        {
            string folder = TestGame.Start();
            GameServicesStandIn.SignInAllowed = true;
            SettingWindowController setting = OpenSettings();
            // Signing in from the profile tab also turns cloud save on and uploads straight away:
            // the cloud then holds level 1 and a non-empty game-data string.
            setting.userLoginButton.onClick.Invoke();
            Assert.True(GSManager.Instance.UserIsAuthenticated);
            Assert.True(SettingManager.Instance.GSUserLoggedIn);
            Assert.True(SettingManager.Instance.CloudSaveEnabled);
            Assert.Equal(1, NPBinding.CloudServices.GetLong(CloudSaveManager.KEY_SAVE_LVL));
            Assert.False(string.IsNullOrEmpty(NPBinding.CloudServices.GetString(CloudSaveManager.KEY_SAVE_GAMEDATA)));
            // The button text is read one frame later, after the window's update has run.
            TestGame.Frames(1);
            Assert.Equal(LangManager.Translate("LBLY0572"), setting.userLoginButtonText.text);

            // The next start tries to sign the player in again; refused there, it does so when the
            // game comes back to the front.
            EngineLoop.SendApplicationQuit();
            TestGame.Start(folder);
            Assert.False(GSManager.Instance.UserIsAuthenticated);
            // The relaunched game is not signed in here. Sign-in is allowed before the pause and
            // resume pair, so the attempt made on resume succeeds.
            GameServicesStandIn.SignInAllowed = true;
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationPause(false);
            Assert.True(GSManager.Instance.UserIsAuthenticated);

            // Pressed while signed in, the same login button signs out and clears the login flag
            // and cloud save together.
            OpenSettings().userLoginButton.onClick.Invoke();
            Assert.False(GSManager.Instance.UserIsAuthenticated);
            Assert.False(SettingManager.Instance.GSUserLoggedIn);
            Assert.False(SettingManager.Instance.CloudSaveEnabled);
        }
        finally
        {
            GameServicesStandIn.SignInAllowed = false;
        }
    }

    [Fact]
    public void RefusedSignInAndTheLevelFourPromptWithLaterAndSignOut()
    {
        try
        {
            TestGame.Start();
            SettingWindowController setting = OpenSettings();
            // A refused attempt leaves the button interactable with GSLoginProcessIsActive
            // cleared, so the player can try again.
            setting.userLoginButton.onClick.Invoke();
            Assert.False(GSManager.Instance.UserIsAuthenticated);
            Assert.True(setting.userLoginButton.interactable);
            Assert.False(SettingManager.Instance.GSLoginProcessIsActive);
            setting.CloseWindow();

            ProfileSyncDialog dialog = ProfileSyncDialog.Instance;
            // The sign-in prompt is checked from frame updates, so frames are run before each
            // visibility assert; at level 1 the dialog stays hidden.
            TestGame.Frames(2, 1f);
            Assert.False(dialog.gameObject.activeSelf);   // level 1
            // At LOGIN_LVL the prompt appears with its log-in request panel.
            Singleton.Instance.gameDataManager.playerState.Lvl = GSManager.LOGIN_LVL;
            TestGame.Frames(2, 1f);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.True(dialog.userLogInRequestInfoPanel.activeSelf);

            // Later hides the dialog, records Later in SettingManager and keeps the prompt away
            // while GSLaterLastDT is recent.
            dialog.LogInLaterOnClick();
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal(SettingManager.GSLoginRequestStatus.Later, SettingManager.Instance.GSLoginRequestState);
            TestGame.Frames(2, 1f);
            Assert.False(dialog.gameObject.activeSelf);
            // Now minus one day and one minute puts the timestamp just past a full day, which is
            // enough to bring the prompt back.
            GSManager.Instance.GSLaterLastDT = DateTime.Now.AddDays(-1).AddMinutes(-1);   // a day has passed
            TestGame.Frames(2, 1f);
            Assert.True(dialog.gameObject.activeSelf);

            GameServicesStandIn.SignInAllowed = true;
            // Logging in from the dialog turns cloud save on, as the settings button does;
            // LogOffUser then clears both the login flag and cloud save.
            dialog.LogInOnClick();
            Assert.True(GSManager.Instance.UserIsAuthenticated);
            Assert.True(SettingManager.Instance.CloudSaveEnabled);
            dialog.LogOffUser();
            Assert.False(SettingManager.Instance.GSUserLoggedIn);
            Assert.False(SettingManager.Instance.CloudSaveEnabled);
        }
        finally
        {
            GameServicesStandIn.SignInAllowed = false;
        }
    }

    [Fact]
    public void NewerCloudSaveIsRestoredOnAnotherDeviceThroughTheSyncDialog()
    {
        try
        {
            string first = TestGame.Start();
            GameServicesStandIn.SignInAllowed = true;
            PlayerState player = Singleton.Instance.gameDataManager.playerState;
            // Level 3 and 77777 money are set before sign-in, so the upload that sign-in triggers
            // stores them, as KEY_SAVE_LVL reading 3 confirms.
            player.Lvl = 3;
            player.MoneyRUB = 77777;
            OpenSettings().userLoginButton.onClick.Invoke();
            Assert.Equal(3, NPBinding.CloudServices.GetLong(CloudSaveManager.KEY_SAVE_LVL));
            EngineLoop.SendApplicationQuit();

            // Another device signed in to the same account: the same cloud store.
            string second = TestGame.NewDataFolder();
            Directory.CreateDirectory(Path.Combine(second, "Cloud"));
            // Only the cloud file is copied, so the second folder shares the cloud store but
            // starts its local game at level 1.
            File.Copy(Path.Combine(first, "Cloud", "cloud_kv.json"), Path.Combine(second, "Cloud", "cloud_kv.json"));
            TestGame.Start(second);
            GameServicesStandIn.SignInAllowed = true;
            Assert.Equal(1, Singleton.Instance.gameDataManager.playerState.Lvl);
            // Signing in while the cloud holds level 3 against the local level 1 opens the sync
            // dialog with its sync-type panel.
            OpenSettings().userLoginButton.onClick.Invoke();
            ProfileSyncDialog dialog = ProfileSyncDialog.Instance;
            Assert.True(dialog.gameObject.activeSelf);
            Assert.True(dialog.syncTypeInfoPanel.activeSelf);
            Assert.Equal(LangManager.Translate("LBLY0554"), dialog.syncTypeTopMessageText.text);

            // Meanwhile the first device turned its sync off, which it stores in the cloud.
            NPBinding.CloudServices.SetLong(SettingManager.PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE, 0);
            // Loading from the cloud keeps cloud save on here, even though the cloud value was
            // just set to 0. It then hides the dialog, shows the scene preloader and puts level 3
            // and 77777 money in place.
            dialog.loadFromCloudButton.onClick.Invoke();
            Assert.True(SettingManager.Instance.CloudSaveEnabled);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(LoadScenePreloaderController.Instance.gameObject.activeSelf);
            Assert.Equal(3, Singleton.Instance.gameDataManager.playerState.Lvl);
            Assert.Equal(77777, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
            // The relaunch still shows 77777, so the restored data also reached this device's
            // local save.
            TestGame.Start(second);
            Assert.Equal(77777, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        }
        finally
        {
            GameServicesStandIn.SignInAllowed = false;
        }
    }

    [Fact]
    public void LocalProgressGoesToTheCloudByTheTickTheToggleStopsItTheSyncButtonForcesIt()
    {
        try
        {
            TestGame.Start();
            GameServicesStandIn.SignInAllowed = true;
            PlayerState player = Singleton.Instance.gameDataManager.playerState;
            SettingWindowController setting = OpenSettings();
            setting.userLoginButton.onClick.Invoke();
            // Running interval + 2 frames with 1f gives the periodic upload time to fire, with two
            // frames to spare.
            int interval = StockManager.Instance.SyncCloudInterval;

            player.Experience += 50;
            TestGame.Frames(interval + 2, 1f);
            Assert.Equal(player.Experience, NPBinding.CloudServices.GetLong(CloudSaveManager.KEY_SAVE_EXP));

            // Turning the toggle off clears CloudSaveEnabled and also writes false to the cloud
            // store.
            setting.autoSyncToggle.isOn = false;
            Assert.False(SettingManager.Instance.CloudSaveEnabled);
            Assert.False(NPBinding.CloudServices.GetBool("PLAYERPREFS_KEY_CLOUD_SAVE_ENABLE"));
            player.Experience += 50;
            TestGame.Frames(interval + 2, 1f);
            // With the toggle off, the tick uploads nothing: if local experience is E + 100, the
            // cloud still holds E + 50.
            Assert.Equal(player.Experience - 50, NPBinding.CloudServices.GetLong(CloudSaveManager.KEY_SAVE_EXP));

            // The sync button uploads once whatever the toggle says, leaves auto-sync off and
            // stays usable.
            setting.syncCloudButton.onClick.Invoke();
            Assert.Equal(player.Experience, NPBinding.CloudServices.GetLong(CloudSaveManager.KEY_SAVE_EXP));
            Assert.False(SettingManager.Instance.CloudSaveEnabled);
            Assert.True(setting.syncCloudButton.interactable);
        }
        finally
        {
            GameServicesStandIn.SignInAllowed = false;
        }
    }

    [Fact]
    public void CloudUnavailableSignedOutTurnsSyncOffAndAFailedSyncShowsTheError()
    {
        try
        {
            string folder = TestGame.Start();
            // Signed out there is no cloud: the sync button is off.
            SettingWindowController setting = OpenSettings();
            Assert.False(setting.syncCloudButton.interactable);
            GameServicesStandIn.SignInAllowed = true;
            setting.userLoginButton.onClick.Invoke();
            // After sign-in, one frame later the sync button is enabled and cloud save is on.
            TestGame.Frames(1);
            Assert.True(setting.syncCloudButton.interactable);
            Assert.True(SettingManager.Instance.CloudSaveEnabled);

            // Signed in, then the store cannot be reached when the game comes back to the front.
            setting.CloseWindow();
            string store = Path.Combine(folder, "Cloud", "cloud_kv.json");
            // Replacing the store file with a directory of the same name makes reading the cloud
            // store fail when the game resumes.
            File.Delete(store);
            Directory.CreateDirectory(store);
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationPause(false);
            // The failure opens the sync dialog on its error panel, with an error text containing
            // "GooglePlay".
            ProfileSyncDialog dialog = ProfileSyncDialog.Instance;
            Assert.True(dialog.gameObject.activeSelf);
            Assert.True(dialog.syncErrorInfoPanel.activeSelf);
            Assert.Contains("GooglePlay", dialog.syncErrorText.text);
        }
        finally
        {
            GameServicesStandIn.SignInAllowed = false;
        }
    }

    [Fact]
    public void PauseSavesTheGameToTheFileAndThePrefsCopyAndTheNextStartLoadsIt()
    {
        string folder = TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        Assert.True(File.Exists(data.FullDataFileNameBkp()));   // the backup made on load
        data.playerState.MoneyRUB += 4321;
        double money = data.playerState.MoneyRUB;
        // The pause writes the save file and stores a Base64 copy of its exact bytes in
        // PlayerPrefs under PREFSKEY_GAMEDATA.
        EngineLoop.SendApplicationPause(true);
        Assert.True(File.Exists(data.FullDataFileName()));
        Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(data.FullDataFileName())), PlayerPrefs.GetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA));

        // The paused game is ended by the system: the next start loads what the pause saved.
        TestGame.Start(folder);
        // The loaded money is the starting amount plus 4321, the value read just before the pause.
        Assert.Equal(money, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
    }

    [Fact]
    public void DamagedSaveLoadsFromTheBackupThenTheDoubleBackupAndWithNoGoodCopyANewGameStarts()
    {
        string folder = TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        data.playerState.MoneyRUB = 55555;
        OpenSettings().exitButton.onClick.Invoke();   // quitting backs the game up
        // Two frames let the exit finish its backup before the file names are read.
        TestGame.Frames(2);
        string main = data.FullDataFileName();
        string backup = data.FullDataFileNameBkp();

        // With both the main file and the PlayerPrefs copy damaged, the load falls back to the
        // backup: 55555 still loads and no info dialog appears.
        File.WriteAllText(main, "damaged");
        PlayerPrefs.SetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA, "damaged");
        TestGame.Start(folder);
        Assert.Equal(55555, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        Assert.False(InfoActionDialogController.Instance().gameObject.activeSelf);

        // Save and backup damaged: the double backup made on the last load is loaded.
        File.WriteAllText(main, "damaged");
        File.WriteAllText(backup, "damaged");
        PlayerPrefs.SetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA, "damaged");
        TestGame.Start(folder);
        Assert.Equal(55555, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        Assert.False(InfoActionDialogController.Instance().gameObject.activeSelf);

        // With every copy damaged (main, backup, double backup and prefs), the load gives up and a
        // new game starts at level 1. The info dialog then shows the LBLY0287 message.
        File.WriteAllText(main, "damaged");
        File.WriteAllText(backup, "damaged");
        File.WriteAllText(data.FullDataFileNameDubleBkp(), "damaged");
        PlayerPrefs.SetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA, "damaged");
        TestGame.Start(folder);
        Assert.NotEqual(55555, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        Assert.Equal(1, Singleton.Instance.gameDataManager.playerState.Lvl);
        Assert.True(InfoActionDialogController.Instance().gameObject.activeSelf);
        Assert.Equal(LangManager.Translate("LBLY0287"), InfoActionDialogController.Instance().messageText.text);
    }

    [Fact]
    public void SaveOfAnOlderVersionIsMigratedOnLoad()
    {
        string folder = TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        // The data is marked VERSION_18 and given values the migration must change; quitting saves
        // it in that state.
        data.currentVersion = GameDataManager.VERSION_18;
        data.factoryFameAlarm = 0;
        data.isRatingBanned = true;
        data.lastPlayerNameChangeRequest = DateTime.Now;
        EngineLoop.SendApplicationQuit();

        TestGame.Start(folder);
        data = Singleton.Instance.gameDataManager;
        // The load upgrades the data to VERSION_21. It also sets factoryFameAlarm to 25, clears
        // isRatingBanned and resets lastPlayerNameChangeRequest to MinValue.
        Assert.Equal(GameDataManager.VERSION_21, data.currentVersion);
        Assert.Equal(25, data.factoryFameAlarm);
        Assert.False(data.isRatingBanned);
        Assert.Equal(DateTime.MinValue, data.lastPlayerNameChangeRequest);
    }

    [Fact]
    public void NewGameFromSettingsDeletesTheSaveStartsAfreshAndLiftsTheCheaterLock()
    {
        string folder = TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        data.playerState.Lvl = 5;
        data.playerState.MoneyRUB = 99999;
        data.isFraud = true;
        // Saving with isFraud set makes the relaunch come up locked: timeScale is 0 and the
        // FraudSceneLocker is shown.
        EngineLoop.SendApplicationQuit();
        TestGame.Start(folder);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(FraudSceneLocker.Instance.gameObject.activeSelf);

        SettingWindowController setting = OpenSettings();
        setting.StartNewGameButtonOnClick();
        InfoActionDialogController confirm = InfoActionDialogController.Instance();
        Assert.True(confirm.gameObject.activeSelf);
        // The confirm dialog's left button accepts the new game. The game data is then read again
        // from Singleton rather than through the earlier reference.
        confirm.leftButton.onClick.Invoke();
        data = Singleton.Instance.gameDataManager;
        Assert.False(setting.gameObject.activeSelf);
        Assert.Equal(1, data.playerState.Lvl);
        Assert.NotEqual(99999, data.playerState.MoneyRUB);
        Assert.False(data.isFraud);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(FraudSceneLocker.Instance.gameObject.activeSelf);
        // The new game is saved straight away: the file bytes and the PlayerPrefs copy match.
        Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(data.FullDataFileName())), PlayerPrefs.GetString(AbstractDataSaveManager.PREFSKEY_GAMEDATA));

        // A relaunch confirms the new level 1 game was kept and the cheat flag stays off.
        TestGame.Start(folder);
        Assert.Equal(1, Singleton.Instance.gameDataManager.playerState.Lvl);
        Assert.False(Singleton.Instance.gameDataManager.isFraud);
    }

    [Fact]
    public void QuitFromSettingsBacksUpTheGameAndQuits()
    {
        TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        data.playerState.MoneyRUB = 31337;
        // Exit writes both the backup and the main file, and by the time the game quits the save
        // preloader is no longer active.
        OpenSettings().exitButton.onClick.Invoke();
        TestGame.Frames(2);
        Assert.True(Application.IsQuitting);
        Assert.False(SaveDataPreloader.Instance.IsActive());
        Assert.Equal(31337, ReadSave(data.FullDataFileNameBkp()).playerState.MoneyRUB);
        Assert.Equal(31337, ReadSave(data.FullDataFileName()).playerState.MoneyRUB);
    }

    [Fact]
    public void QuitWaitsWhileSavingIsBarredAndGivesUpWaitingAfterItsTime()
    {
        TestGame.Start();
        SettingWindowController setting = OpenSettings();
        GameManager.canSave = false;   // a purchase is being committed
        setting.exitButton.onClick.Invoke();
        // While canSave is false, exit waits with the save preloader shown; five frames pass with
        // no quit, and re-enabling saving lets the next frame quit.
        TestGame.Frames(5);
        Assert.True(SaveDataPreloader.Instance.IsActive());
        Assert.False(Application.IsQuitting);
        GameManager.canSave = true;
        TestGame.Frames(1);
        Assert.True(Application.IsQuitting);

        TestGame.Start();
        setting = OpenSettings();
        GameManager.canSave = false;
        setting.exitButton.onClick.Invoke();
        // If saving stays barred, exit gives up waiting after more than 40 frames and no more than
        // 60. It then quits and sets canSave back to true.
        TestGame.Frames(40);
        Assert.False(Application.IsQuitting);
        TestGame.Frames(20);
        Assert.True(Application.IsQuitting);
        Assert.True(GameManager.canSave);
    }

    /// <summary>
    /// Show followed by ClickTabButtonProfile opens the profile tab, which holds the login, sync
    /// and exit controls. One frame runs before the buttons are used.
    /// </summary>
    private static SettingWindowController OpenSettings()
    {
        SettingWindowController setting = SettingWindowController.Instance;
        setting.Show();
        setting.ClickTabButtonProfile();
        TestGame.Frames(1);
        return setting;
    }

    /// <summary>
    /// The file's raw bytes are Base64-encoded, the same form as the PREFSKEY_GAMEDATA copy, and
    /// passed to ResotreFromStr.
    /// </summary>
    private static GameDataManager ReadSave(string file)
    {
        return GameDataManager.ResotreFromStr(Convert.ToBase64String(File.ReadAllBytes(file)));
    }
}
