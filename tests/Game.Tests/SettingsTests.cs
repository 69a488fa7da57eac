/*
 * Drives the settings window through its buttons and toggles as a player does, and checks what
 * each setting changes: the active language, its saved preference, the translated labels and
 * reloaded repositories, and the music and sound flags. It also covers the notifications scheduled
 * around pause, resume and focus loss, and the camera's touch panning, pinch zoom, border clamp
 * and lock while a window is open. Each test starts the game through TestGame, then advances
 * frames with TestGame.Frames so the engine's updates run between an input and its asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Presses the button of the first SettingController the scene returns and waits one frame for
    /// the window to open, then hands back the window's singleton for the caller to drive.
    /// </summary>
    private static SettingWindowController OpenSettings()
    {
        SettingController settingButton = Object.FindObjectOfType<SettingController>();
        settingButton.GetComponent<Button>().onClick.Invoke();
        TestGame.Frames(1);
        return SettingWindowController.Instance;
    }

    [Fact]
    public void ChangingTheLanguageReloadsLabelsRepositoriesAndKeepsTheChoice()
    {
        TestGame.Start();
        SettingWindowController window = OpenSettings();
        window.tabButtonLanguage.onClick.Invoke();
        // Kept before the switch so the test can show that the repository object is replaced, not
        // updated in place.
        MachineItemRepository oldMachines = Singleton.Instance.machineItemRepository;
        SetLanguageButtonController russian = window.languageBackground.GetComponentsInChildren<SetLanguageButtonController>()
            .First(b => b.language == SystemLanguage.Russian);

        russian.GetComponent<Button>().onClick.Invoke();
        // Three frames let the language change run through before the checks, including the
        // preloader, which must be hidden again by then.
        TestGame.Frames(3);
        Assert.Equal(SystemLanguage.Russian, LangManager.Instance.CurrentLanguage);
        // The choice is stored as the integer value of the SystemLanguage enum under the settings
        // key.
        Assert.Equal((int)SystemLanguage.Russian, PlayerPrefs.GetInt(SettingManager.PLAYERPREFS_KEY_CURRENT_LANGUAGE));
        Assert.StartsWith("Спасибо", LangManager.Translate("LBLY0281"));
        Assert.NotSame(oldMachines, Singleton.Instance.machineItemRepository);
        Assert.False(ChangeLanguagePreloaderController.Instance.IsActive());

        // A label the file lacks shows its key and is reported.
        Analytics.SentEvents.Clear();
        Assert.Equal("NO_SUCH_LABEL", LangManager.Translate("NO_SUCH_LABEL"));
        // The reported label carries the active language's name as a prefix, e.g.
        // Russian_NO_SUCH_LABEL for a missing key while Russian is active.
        Assert.Contains(Analytics.SentEvents, e => e.Key == "BadLanguageLabel" && (string)e.Value["Label"] == "Russian_NO_SUCH_LABEL");
    }

    [Fact]
    public void ALanguageTheGameDoesNotOfferFallsBackToEnglish()
    {
        Assert.False(LangManager.IsLanguageAvailable(SystemLanguage.French));
        // French is not offered, so mapping it as the system language yields English.
        Assert.Equal(SystemLanguage.English, LangManager.GetCurrentBySystemLanguage(SystemLanguage.French));
    }

    [Fact]
    public void MusicAndSoundTogglesAreKeptAndSwitchTheSources()
    {
        TestGame.Start();
        SettingWindowController window = OpenSettings();
        SoundManager sound = SoundManager.Instance();
        // Twelve frames of 0.1 s each, about 1.2 s of game time, before the music source is
        // checked.
        TestGame.Frames(12, 0.1f);   // the music starts a moment after the first start
        Assert.True(sound.audioSourceBackTrack.enabled);

        // Setting isOn fires each toggle's onValueChanged handlers at once, as a tap would, so no
        // frame is needed before the asserts; both toggles start on, so the value does change.
        window.backtrackToggle.isOn = false;
        window.otherSoundsToggle.isOn = false;
        Assert.False(sound.audioSourceBackTrack.enabled);
        Assert.False(SettingManager.Instance.PlayBacktrack);
        Assert.False(SettingManager.Instance.PlayOtherSounds);
        // Only the backtrack preference is read back; 0 means off.
        Assert.Equal(0, PlayerPrefs.GetInt(SettingManager.PLAYER_PREF_BACKTRACK));
    }

    [Fact]
    public void NotificationsAreSetOnPauseAndClearedOnResume()
    {
        TestGame.Start();
        // Pausing schedules exactly one repeating notification; resuming clears it, and losing
        // focus schedules it again, so focus loss is handled like a pause.
        EngineLoop.SendApplicationPause(true);
        var note = Assert.Single(AndroidJavaClass.ScheduledNotifications);
        Assert.Equal(86400000L, note.RepeatMs);
        EngineLoop.SendApplicationPause(false);
        Assert.Empty(AndroidJavaClass.ScheduledNotifications);
        EngineLoop.SendApplicationFocus(false);
        Assert.Single(AndroidJavaClass.ScheduledNotifications);
    }

    [Fact]
    public void CameraPansAndZoomsWithinBordersAndIsLockedByAWindow()
    {
        TestGame.Start();
        // Closes up to ten windows two frames apart, so the loop ends even if closing one brings
        // up another.
        for (int i = 0; i < 10 && Object.FindObjectOfType<WindowController>() != null; i++)
        {
            Object.FindObjectOfType<WindowController>().CloseWindow();   // the tutorial's messages
            TestGame.Frames(2);
        }
        Assert.True(Singleton.Instance.camIsMoveble);
        Camera cam = Camera.main;
        Vector3 start = cam.transform.position;
        for (int i = 0; i < 3; i++)
        {
            // A touch moving left by 40 px per frame drags the scene, so the camera moves right
            // over three frames.
            Input.SetTouches(new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(-40, 0), phase = TouchPhase.Moved });
            TestGame.Frames(1);
        }
        Assert.True(cam.transform.position.x > start.x);

        // 200 frames of 60 px go far past the edge, to check that the camera is clamped rather
        // than carried on.
        for (int i = 0; i < 200; i++)
        {
            Input.SetTouches(new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(-60, 0), phase = TouchPhase.Moved });
            TestGame.Frames(1);
        }
        // The screen's top-right corner, converted to world space, must stay inside the camera
        // controller's right-top border.
        Vector3 edge = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0));
        Assert.True(edge.x <= Singleton.Instance.camController.rightTopBorder.x);

        float size = cam.orthographicSize;
        // Two touches moving apart by 50 px each pinch out, which must lower orthographicSize,
        // i.e. zoom in.
        Input.SetTouches(new Touch { position = new Vector2(400, 500), deltaPosition = new Vector2(-50, 0), phase = TouchPhase.Moved },
                         new Touch { position = new Vector2(600, 500), deltaPosition = new Vector2(50, 0), phase = TouchPhase.Moved });
        TestGame.Frames(1);
        Assert.True(cam.orthographicSize < size);

        // With the settings window open the camera ignores touches and stays exactly where it was
        // after two frames.
        OpenSettings();
        Vector3 locked = cam.transform.position;
        Input.SetTouches(new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved });
        TestGame.Frames(2);
        Assert.Equal(locked, cam.transform.position);
    }
}
