using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for cloud profile sync and sign-in prompts. Exactly one of four info panels is visible,
/// chosen by DialogType.
/// </summary>
public class ProfileSyncDialog : WindowController
{
    public enum DialogType
    {
        SyncType,
        SyncError,
        UserLogInRequest,
        UserLogInError
    }

    /// <summary>
    /// Информационная панель с выбором типа синхронизации
    /// </summary>
    public GameObject syncTypeInfoPanel;

    /// <summary>
    /// Информационная панель сообщения об ошибки синхронизации
    /// </summary>
    public GameObject syncErrorInfoPanel;

    /// <summary>
    /// Информационная панель сообщения о том, что пользователь не авторизован
    /// </summary>
    public GameObject userLogInRequestInfoPanel;

    /// <summary>
    /// Информационная панель с ошибкой совершения входа
    /// </summary>
    public GameObject userLogInErrorInfoPanel;

    /// <summary>
    /// Информация об ошибке синхронизации
    /// </summary>
    public Text syncErrorText;

    /// <summary>
    /// Верхний информационный блок в таблице с типом синхронизации (кому/от кого)
    /// </summary>
    public Text syncTypeTopMessageText;

    /// <summary>
    /// Информация о данных на устройстве в таблице с типом синхронизации
    /// </summary>
    public Text syncTypeSavedInfoText;

    /// <summary>
    /// Информация о данных в облаке в таблице с типом синхронизации
    /// </summary>
    public Text syncTypeLoadFromCloudText;

    /// <summary>
    /// Кнопка закрытия окна
    /// </summary>
    public Button closeButton;

    /// <summary>
    /// Кнопка загрузки с облака
    /// </summary>
    public Button loadFromCloudButton;

    /// <summary>
    /// Кнопка загрузки данных в облако
    /// </summary>
    public Button loadToCloudButton;

    /// <summary>
    /// Кнопка отключения синхронизации
    /// </summary>
    public Button disableSyncButton_1;

    /// <summary>
    /// Кнопка отключения синхронизации
    /// </summary>
    public Button disableSyncButton_2;

    /// <summary>
    /// Кнопка закрытия окна
    /// </summary>
    public Button closeBotButton_1;

    /// <summary>
    /// Объект с данными загружаемыми из облака
    /// </summary>
    protected GameDataManager gameDataManager;

    /// <summary>
    /// Текущий тип диалога
    /// </summary>
    protected DialogType currentDialogType;

    /// <summary>
    /// Ссылка на объект инстанса
    /// </summary>
    private static ProfileSyncDialog instance;

    /// <summary>
    /// Ссылка на данный экземпляр класса
    /// </summary>
    public static ProfileSyncDialog Instance
    {
        get
        {
            if (!instance)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so the hidden dialog is
                // found. With none present, the [0] index throws.
                instance = Resources.FindObjectsOfTypeAll<ProfileSyncDialog>()[0];
            }
            return instance;
        }
    }

    public void Show(GameDataManager _gameDataManager)
    {
        // An already open dialog is left as is, and its gameDataManager is not replaced.
        if (gameObject.activeSelf)
            return;

        gameDataManager = _gameDataManager;
        // gameDataManager must be set first because the SyncType panel reads it while being built.
        // Showing SyncType through the other overload without it hits a null reference.
        Show(DialogType.SyncType);
    }

    /// <summary>
    /// Отобразить окно
    /// </summary>
    public void Show(DialogType _type)
    {
        if (gameObject.activeSelf)
            return;

        // The panel is filled before ShowWindow, and the type is kept for TitleButtonCloseWindow.
        InitViewByType(_type);
        currentDialogType = _type;
        ShowWindow();
    }

    /// <summary>
    /// Отобразить сообщение об ошибке входа
    /// по требованию сервиса
    /// </summary>
    public void ShowUserLoginError()
    {
        Show(DialogType.UserLogInError);
    }

    /// <summary>
    /// Скрыть все информационные панели
    /// </summary>
    protected void HideAllInfoPanels()
    {
        syncTypeInfoPanel.SetActive(false);
        syncErrorInfoPanel.SetActive(false);
        userLogInRequestInfoPanel.SetActive(false);
        userLogInErrorInfoPanel.SetActive(false);
    }

    /// <summary>
    /// Инициализация инфо-панели с выбором варианта синхронизации
    /// </summary>
    protected void InitSyncTypeInfoPanel()
    {
        // верхнее сообщение
        string topMessage = string.Empty;
        // второе сообщение
        string loadFromCloudMessage = string.Empty;

        // Summary of the passed player: level, experience and the two currency balances, separated
        // by "|".
        string currentDeviceInfoMessage = string.Format("{0} {1} | {2} {3} | {4}: {5} | {6}: {7}",
            LangManager.Translate("LBLY0552"),
            Singleton.Int2Str(gameDataManager.playerState.Lvl),
            LangManager.Translate("LBLY0553"),
            Singleton.Int2Str(gameDataManager.playerState.Experience),
            Singleton.Currency.RUB.ToDescription(),
            Singleton.Double2StrInt(gameDataManager.playerState.MoneyRUB),
            Singleton.Currency.Gold.ToDescription(),
            Singleton.Double2StrInt(gameDataManager.playerState.MoneyGold)
            );

        // сравнение игрока из облака и текущего на устройстве
        if (gameDataManager.playerState.Lvl > Singleton.Instance.gameDataManager.playerState.Lvl ||
            (gameDataManager.playerState.Lvl == Singleton.Instance.gameDataManager.playerState.Lvl &&
                gameDataManager.playerState.Experience > Singleton.Instance.gameDataManager.playerState.Experience)
            )
        {
            // из облака больше
            topMessage = LangManager.Translate("LBLY0554");
            // Reached when the passed player has a higher level, or the same level and more
            // experience. Equal level and equal experience go to the other branch.
            loadFromCloudMessage = LangManager.Translate("LBLY0555");
        }
        else
        {
            // текущий на устройстве больше           
            topMessage = LangManager.Translate("LBLY0556");
            loadFromCloudMessage = LangManager.Translate("LBLY0557");
        }

        syncTypeTopMessageText.text = topMessage;
        syncTypeSavedInfoText.text = currentDeviceInfoMessage;
        syncTypeLoadFromCloudText.text = loadFromCloudMessage;
    }

    /// <summary>
    /// Инициализация view по типу
    /// </summary>
    /// <param name="_type">Тип</param>
    protected void InitViewByType(DialogType _type)
    {
        // Hiding every panel first keeps exactly one active, even when the type differs from the
        // previous show.
        HideAllInfoPanels();

        // инициализация информационной панели по типу
        switch (_type)
        {
            case DialogType.SyncType:
                InitSyncTypeInfoPanel();
                syncTypeInfoPanel.SetActive(true);
                break;

            case DialogType.SyncError:
                syncErrorText.text = GetSyncErrorText();
                syncErrorInfoPanel.SetActive(true);
                break;

            case DialogType.UserLogInRequest:
                userLogInRequestInfoPanel.SetActive(true);
                break;

            case DialogType.UserLogInError:
                userLogInErrorInfoPanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Отключение синхронизации
    /// </summary>
    public void DisableSync()
    {
        CloudSaveManager.Instance.Disable(true, false);
        CloseWindow();
    }

    /// <summary>
    /// Синхронизация с облака
    /// </summary>
    public void SyncFromCloud()
    {
        // Null when the dialog was opened through Show(DialogType) without data; the window then
        // only closes.
        if (gameDataManager != null)
        {
            Singleton.Instance.gameManager.RestartGameFromCloud(gameDataManager);
        }
        CloseWindow();
    }

    /// <summary>
    /// Синхронизация с облаком
    /// </summary>
    public void SyncToCloud()
    {
        CloudSaveManager.Instance.SetAllDataToCloud(true);
        CloseWindow();
    }

    /// <summary>
    /// Закрытие окна
    /// </summary>
    public override void CloseWindow()
    {
        // Cleared on every close path so a later show never reuses an old data reference.
        gameDataManager = null;
        base.CloseWindow();
    }

    /// <summary>
    /// Нажатие крестика для закрытия окна
    /// </summary>
    public void TitleButtonCloseWindow()
    {
        // The cross acts per type: a sign-in request is postponed, a sign-in error sets the
        // later-request flag, and other types just close.
        switch (currentDialogType)
        {
            case DialogType.UserLogInRequest:
                GSManager.Instance.SetLaterUserLoginRequest();
                break;

            case DialogType.UserLogInError:
                SettingManager.Instance.GSHasLaterLoginRequest = true;
                break;
        }
        CloseWindow();
    }

    /// <summary>
    /// Получение текста ошибки синхронизации
    /// </summary>
    protected string GetSyncErrorText()
    {
        string authType = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                authType = "GooglePlay";
                break;

            case RuntimePlatform.IPhonePlayer:
                authType = "Apple ID";
                break;
        }

        // authType stays empty on platforms other than Android and iOS, leaving only a blank
        // between the two translated parts.
        string resultMessage = string.Format("{0} {1} {2}",
            LangManager.Translate("LBLY0558"),
            authType,
            LangManager.Translate("LBLY0559")
            );

        return resultMessage;
    }

    /// <summary>
    /// Установка масштабирования для разных разрешений
    /// </summary>
    protected void SetScale()
    {
        // Scaling applies only to small screens and uses the shared constants of
        // MainEngineerMessageWindowController; large screens keep the prefab scale.
        if (UIManager.IsBigScreen() == false) // если экран не слишком большой
        {
            float defScale = MainEngineerMessageWindowController.SMALL_SCREEN_SCALE;
            float closeScale = MainEngineerMessageWindowController.CLOSE_BUTTON_SCALE;

            Vector3 scale = new Vector3(defScale, defScale, defScale);
            Vector3 closeBtnScale = new Vector3(closeScale, closeScale, closeScale);

            // можно было бы сделать для каждого элемента свой скейл
            // но я пока не буду так заморачиваться, достаточно такого общего решения
            contentPlace.transform.localScale = scale;
            // The close button gets its own scale, separate from the content.
            closeButton.transform.localScale = closeBtnScale;
        }
    }

    protected override void Start()
    {
        base.Start();
        // масштабирование элементов по размеру разрешений
        SetScale();
    }

    /// <summary>
    /// Отложить авторизацию в google play
    /// </summary>
    public void LogInLaterOnClick()
    {
        GSManager.Instance.SetLaterUserLoginRequest();
        CloseWindow();
    }

    /// <summary>
    /// Никогда не показывать запроса о необходимости входа в google play
    /// </summary>
    public void LogInNotShowOnClick()
    {
        GSManager.Instance.SetNeverUserLoginRequest();
        CloseWindow();
    }

    /// <summary>
    /// Войти в google/apple
    /// </summary>
    public void LogInOnClick()
    {
        GSManager.Instance.UserLogIn(false);
        CloseWindow();
    }

    /// <summary>
    /// Отобразить окно запроса авторизации
    /// в google play
    /// </summary>
    public void ShowLogInRequest()
    {
        // The sign-in request is skipped when the user is already signed in.
        if (!GSManager.Instance.UserIsAuthenticated)
        {
            Show(ProfileSyncDialog.DialogType.UserLogInRequest);
        }
    }

    /// <summary>
    /// Выйти из аккаунта google play/apple id
    /// </summary>
    public void LogOffUser()
    {
        GSManager.Instance.OnLocalUserSignOut(true, string.Empty);
        CloseWindow();
    }

    /// <summary>
    /// Закрыть окно с возможностью повторного воспроизведения
    /// </summary>
    public void LoginLetterRequest()
    {
        // Same flag as closing the sign-in error dialog with the cross.
        SettingManager.Instance.GSHasLaterLoginRequest = true;
        CloseWindow();
    }
}
