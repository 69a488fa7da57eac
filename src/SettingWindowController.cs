/*
 * Runs the settings window with three tabs, sound and cloud-sync toggles, cloud sync and sign-in
 * buttons, and the same save-then-quit sequence as SettingController. ShowWindow fills every
 * control from SettingManager before the base class shows the window. Update then polls
 * CloudSaveManager and GSManager each frame to keep the last-save text, the sync and login buttons
 * and the auto-sync toggle current. The sync and login buttons are switched off while a request is
 * pending. They come back on when Update sees the user signed in, or when DoTimer counts past
 * MAX_SYNC_DELAY.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Контроллер окна настроек
/// </summary>
public class SettingWindowController : WindowController
{
	//Состояния панели Панелей
	public enum Panels
	{
		Setting, Profile, Language
	};

	/// <summary>
	/// Limit for syncDelay and loginDelay; DoTimer adds 1 per call, so a wait ends on the 31st call
	/// after a button was switched off, in whatever interval DoTimer is called.
	/// </summary>
	public const int MAX_SYNC_DELAY = 30;
	
	public Toggle backtrackToggle;
	public Toggle otherSoundsToggle;
    public Toggle autoSyncToggle;
    /// <summary>
    /// Passed as the second argument of CloudSaveManager.Disable; InitView and
    /// UserLogInButtonOnClick hold it false while they change state and set it back to true
    /// afterwards or in their catch.
    /// </summary>
    protected bool saveSyncStatusToCloud = true;

	public Button exitButton;
	//Фоновая игрушка
	public GameObject backgroundGO;
    public Text lastSaveText;

    protected bool quit = false;
    protected int quitLoopCounter = 0;
    protected float quitTimer = 0f; // Таймер для выхода из игры
    public float quitMaxTime = 5f; // Максимльное время работы таймера
    public float panelYSizeIOS = 380f; // Размер окна для системы исо
    protected bool iOSViewIniter = false;

    // Префабы со страницами
	public Button tabButtonSetting;
	public Button tabButtonProfile;
	public Button tabButtonLanguage;
	
	public GameObject settingBackground;
	public GameObject profileBackground;
	public GameObject languageBackground;
	
	public Sprite tabButtonDefaultSprite;
	public Sprite tabButtonSelectedSprite;

	public Button syncCloudButton;
    public Text syncCloudButtonText;

    public Text deviceIdText;
	public Text applVersionText;

    public GameObject syncGroupUI;

    public GameObject gameServicesLine;
	public Button userLoginButton;
    public Text userLoginButtonText;

    protected float syncDelay;
	protected bool syncIsWaiting;
	
    protected float loginDelay;
    protected bool loginIsWaiting;


	/// <summary>
	/// Kept across hide and show, since ShowWindow redraws the tabs from it without resetting it.
	/// </summary>
	protected Panels currentPanel = Panels.Setting;

	private static SettingWindowController instance;
	public static SettingWindowController Instance
	{
		get
		{
			// Uses Unity's bool operator, so a destroyed instance is looked up again too;
			// FindObjectsOfTypeAll also finds windows whose GameObject is inactive. With none
			// found this logs an error and returns null.
			if(! instance)
			{
				SettingWindowController[] found = Resources.FindObjectsOfTypeAll <SettingWindowController>();
				if(found.Length > 0) 
				{
					instance = found[0];
				}
				else
				{
					Debug.LogError("SettingWindowController не найден");
				}
			}
			return instance;
		}
	}
	
	protected override void ShowWindow(int _activeTabNum = 0)
	{
		// Controls are filled before the base call, so the window is shown with its toggles
		// already set.
		InitView();
		base.ShowWindow(_activeTabNum);
	}
	
	protected void DisableAllPanels()
	{
		settingBackground.SetActive(false);
		profileBackground.SetActive(false);
		languageBackground.SetActive(false);
		
		tabButtonSetting.image.sprite = tabButtonDefaultSprite;
		tabButtonProfile.image.sprite = tabButtonDefaultSprite;
		tabButtonLanguage.image.sprite = tabButtonDefaultSprite;
	}
	
	protected void ShowActivePanel()
	{
		switch(currentPanel)
		{
			case Panels.Setting:
				settingBackground.SetActive(true);
				tabButtonSetting.image.sprite = tabButtonSelectedSprite;
				break;
			case Panels.Profile:
				profileBackground.SetActive(true);
				tabButtonProfile.image.sprite = tabButtonSelectedSprite;
				break;
			case Panels.Language:
				languageBackground.SetActive(true);
				tabButtonLanguage.image.sprite = tabButtonSelectedSprite;
				break;
		}
	}

    protected void InitTabView()
    {
        // Every tab is reset to hidden with the default sprite first, so only the panel picked in
        // ShowActivePanel stays visible; in the other order the previous tab would stay open.
        DisableAllPanels();
        ShowActivePanel();
    }


    public void InitAppInfo()
	{
		deviceIdText.text = "Device ID: " + SystemInfo.deviceUniqueIdentifier;
		applVersionText.text =  string.Format("{0} {1}", LangManager.Translate("LBLY0569"), Application.version);
    }

	protected void InitView()
	{
        InitTabView();
        backtrackToggle.isOn = SettingManager.Instance.PlayBacktrack;
		otherSoundsToggle.isOn = SettingManager.Instance.PlayOtherSounds;

        try
        {
            // If setting isOn raises the toggle's change handler and that reaches
            // AutoSyncButtonOnClick, the Disable call there gets false; the flag is restored both
            // on success and in the catch.
            saveSyncStatusToCloud = false;
            autoSyncToggle.isOn = SettingManager.Instance.CloudSaveEnabled;
            saveSyncStatusToCloud = true;
        }
        catch
        {
            saveSyncStatusToCloud = true;
        }

        InitAppInfo();
    }

	public void BackTrackButtonOnClick(bool _value)
	{
		SettingManager.Instance.PlayBacktrack = _value;
	}
	
	public void OtherSoundsButtonOnClick(bool _value)
	{
		SettingManager.Instance.PlayOtherSounds = _value;
	}

    public void AutoSyncButtonOnClick(bool _value)
    {
        if (_value)
        {
            CloudSaveManager.Instance.Enable(true);
        }
        else
        {
            CloudSaveManager.Instance.Disable(false, saveSyncStatusToCloud);
        }
    }

    public void StartNewGameButtonOnClick()
    {
        InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0567"), LangManager.Translate("LBLY0568"),

            LangManager.Translate("LBLY0303"),
            delegate ()
            {
                //скрыть --> скрыть (выход)
                CloseWindow();

                //перезапуск игры
                Singleton.Instance.gameManager.StartNewGame();
            },
            null, false, "#FD5E5EFF", "#00FF56FF");
    }

    public void GoToVKOnClick()
    {
        Application.OpenURL(LangManager.Translate("LBLY0666"));
    }

    public void GoToWebSiteOnClick()
    {
        Application.OpenURL(LangManager.Translate("LBLY0667"));
    }

    public void PromoCodeOnclick()
    {
        PromocodeWindowController.Instance.Show();
    }

    public void Show()
    {
        ShowWindow();
    }

    public void QuitGame()
    {
        quit = true;
        quitTimer = 0.0f;
    }

    protected string GetUserLoginButtonText()
    {
        // A non-interactable login button wins over the sign-in state, so while a sign-in is
        // pending the LBLY0571 text shows even if the user is already authenticated.
        string result = LangManager.Translate("LBLY0570");
        if (!userLoginButton.interactable)
        {
            result = LangManager.Translate("LBLY0571");
        }
        else if (GSManager.Instance.UserIsAuthenticated)
        {
            result = LangManager.Translate("LBLY0572");
        }

        return result;
    }

    public void InitUserLogInButtonText()
    {
        userLoginButtonText.text = GetUserLoginButtonText();
    }

    public void EnableAutoSyncToggle(bool _value)
    {
        autoSyncToggle.interactable = _value;
    }

    protected override void Update()
    {
        base.Update();

        // Each check below compares first and writes only on a change, since this runs every
        // frame.
        string tmpStr = CloudSaveManager.Instance.GetSyncDateStr();
        if (tmpStr != lastSaveText.text)
        {
            lastSaveText.text = tmpStr;
        }

        // A pending sync request keeps the button off even after the cloud becomes ready.
        bool tmpIsActive = !syncIsWaiting && GSManager.Instance.CloudIsReady(false);
        if (syncCloudButton.interactable != tmpIsActive)
        {
            UIManager.SetButtonInteractable(syncCloudButton, tmpIsActive);
        }

        // A pending sign-in ends here as soon as the user is authenticated, without waiting for
        // DoTimer.
        if (loginIsWaiting && GSManager.Instance.UserIsAuthenticated)
        {
            SetActiveLogInButton(true);
        }

        string tmpNewTxt = GetUserLoginButtonText();

        if (userLoginButtonText.text != tmpNewTxt)
        {
            userLoginButtonText.text = tmpNewTxt;
        }

        // Only switches the toggle off; switching it back on is left to EnableAutoSyncToggle.
        if (autoSyncToggle.interactable && !GSManager.Instance.UserIsAuthenticated)
        {
            autoSyncToggle.interactable = false;
        }

        // Same quit sequence as SettingController.Update: the first pass only shows the preloader,
        // and later passes wait for GameManager.canSave or quitMaxTime seconds, then save twice
        // and quit.
        if (quit)
        {
            if (!SaveDataPreloader.Instance.IsActive())
            {
                SaveDataPreloader.Instance.Show();
            }

            quitLoopCounter++;
            if (quitLoopCounter > 1)
            {
                if (GameManager.canSave || quitTimer > quitMaxTime)
                {
                    quit = false;
                    try
                    {
                        GameManager.canSave = false;
                        Singleton.Instance.gameDataManager.SaveBkp(); // Выполняем жесткое сохранение
                        GameManager.canSave = true;
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Singleton.Instance.gameDataManager.SaveBkp();");
                    }

                    try
                    {
                        Singleton.Instance.gameDataManager.SaveDubleBkp(); // Выполняем сохранение в бэкап
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Singleton.Instance.gameDataManager.SaveDubleBkp();");
                    }
                    SaveDataPreloader.Instance.Hide();
                    try
                    {
                        Application.Quit();
                    }
                    catch
                    {
                        Debug.LogError("SettingController.QuitGame() Application.Quit();");
                    }
                }
                else
                {
                    quitTimer += Time.deltaTime;
                }
            }
        }
    }

	public void ClickTabButtonSetting()
	{
		currentPanel = Panels.Setting;
        // Tab handlers only set currentPanel and redraw the tabs; panel contents are not reloaded.
        InitTabView();
	}

    public void ClickTabButtonProfile()
	{
		currentPanel = Panels.Profile;
        InitTabView();
    }

    public void ClickTabButtonLanguage()
	{
		currentPanel = Panels.Language;
        InitTabView();
    }

    public void SyncCloudRequest()
    {
        // Without a network the request is not sent and the button keeps its state; with one, the
        // button is switched off before the request goes out.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SetActiveSyncButton(false);
            CloudSaveManager.Instance.DoSaveRequest(true);
        }
        else
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0573"));
        }
    }

    public void InitSyncToggleView()
    {
        if (autoSyncToggle.isOn != SettingManager.Instance.CloudSaveEnabled)
        {
            autoSyncToggle.isOn = SettingManager.Instance.CloudSaveEnabled;
        }
    }

    public void SetActiveSyncButton(bool _value)
    {
        UIManager.SetButtonInteractable(syncCloudButton, _value);
        if (_value)
        {
            syncCloudButtonText.text = LangManager.Translate("LBLY0574");
        }
        else
        {
            syncCloudButtonText.text = LangManager.Translate("LBLY0575");
        }
        // syncIsWaiting is the inverse of the button state and syncDelay restarts at 0, so every
        // switch-off gets a fresh MAX_SYNC_DELAY wait.
        syncIsWaiting = !_value;
        syncDelay = 0f;
    }

    public void SetActiveLogInButton(bool _value)
    {
        // Interactable is set before the text because GetUserLoginButtonText reads
        // userLoginButton.interactable; in the other order, switching on would still show the
        // waiting text.
        UIManager.SetButtonInteractable(userLoginButton, _value);

        if (_value)
        {
            userLoginButtonText.text = GetUserLoginButtonText();
        }
        else
        {
            userLoginButtonText.text = "Авторизация...";
        }
        
        loginIsWaiting = !_value;
        loginDelay = 0f;
    }

    public void DoTimer()
    {
        // Example: after SetActiveSyncButton(false) syncDelay is 0. The 31st DoTimer call makes it
        // 31, which is above 30, so the button comes back on, syncIsWaiting is cleared and a
        // timeout message is shown.
        if (syncIsWaiting)
        {
            syncDelay += 1f;

            if (syncDelay > MAX_SYNC_DELAY)
            {
                SetActiveSyncButton(true);
                InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0576"));
            }
        }

        if (loginIsWaiting)
        {
            loginDelay += 1f;
            if (loginDelay > MAX_SYNC_DELAY)
            {
                SetActiveLogInButton(true);
                // A sign-in timeout also clears GSLoginProcessIsActive on SettingManager, not only
                // the button state.
                SettingManager.Instance.GSLoginProcessIsActive = false;
            }
        }
    }

	protected override void Start()
	{
        base.Start();
	}

    public void UserLogInButtonOnClick()
    {
        // Signed-in users are signed out; others are signed in only when the device reports some
        // network, otherwise GSManager shows its error.
        if(GSManager.Instance.UserIsAuthenticated)
        {
            try
            {
                saveSyncStatusToCloud = false;
                GSManager.Instance.UserSignOut();
                saveSyncStatusToCloud = true;
            }
            catch
            {
                saveSyncStatusToCloud = true;
            }
        }
        else if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GSManager.Instance.hasSyncStatusRequest = true;
            GSManager.Instance.UserLogIn(true);
        }
        else
        {
            GSManager.ShowLoginInternetError();
        }
    }
}
