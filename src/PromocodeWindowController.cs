using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Promo code entry. It sends the code to the server, credits the reward on success, and after a
/// rejection locks input for a countdown.
/// </summary>
public class PromocodeWindowController : WindowController
{
    //----------------------------------------------------------------------------------------------------------
    public const int PROMOCODE_VALUE_LENGTH = 10;
    /// <summary>
    /// Counted in UpdateDelay calls, not Update frames; the button label shows the remaining count.
    /// </summary>
    public const int ACTIVATION_DELAY = 15; /// задержка после активации

    /// <summary>
    /// Seconds, compared against Time.deltaTime summed in Update while activationIsActive is true.
    /// </summary>
    public const float ACTIVATION_TIMEOUT = 30.0f;

    /// <summary>
    /// Поле ввода промокода 
    /// </summary>
    public InputField pcField;

    /// <summary>
    /// Кнопка активации промокода 
    /// </summary>
    public Button activateButton;

    /// <summary>
    /// Текст на кнопке активации промокода 
    /// </summary>
    public Text activateButtonText;

    /// <summary>
    /// Сообщение об успешной активации/ошибка активации
    /// </summary>
    public Text statusText;

    /// <summary>
    /// Объект с анимацией процесса загрузки промокода (и ожидания)
    /// </summary>
    public GameObject preloaderGO;

    /// <summary>
    /// Зелёный цвет сообщения - успех
    /// </summary>
    public Color greenStatusColor = Color.green;

    /// <summary>
    /// Красный цвет сообщения - ошибка
    /// </summary>
    public Color redStatusColor = Color.red;

    /// <summary>
    /// Белый цвет сообщения - информация
    /// </summary>
    public Color whiteStatusColor = Color.white;

    /// <summary>
    /// Показать задержку после активации
    /// </summary>
    public int delayTimer;

    /// <summary>
    /// Таймер активации промокода
    /// </summary>
    public float activationTimer;

    /// <summary>
    /// delayIsActive means the post-rejection countdown is running. activationIsActive gates the
    /// timeout in Update and keeps the button disabled.
    /// </summary>
    protected bool delayIsActive;
    protected bool activationIsActive;

    private static PromocodeWindowController instance;

    public static PromocodeWindowController Instance
    {
        get
        {
            if (!instance)
            {
                // Includes inactive objects. With none, this logs an error and returns null.
                PromocodeWindowController[] objs = Resources.FindObjectsOfTypeAll<PromocodeWindowController>();

                if (objs.Length > 0)
                {
                    instance = objs[0];
                }
                else
                {
                    Debug.LogError("PromocodeWindowController не найден");
                }
            }
            return instance;
        }
    }

    public void Show()
    {
        ShowWindow();
    }

    /// <summary>
    /// Установка активности поля с кнопкой ввода промокода
    /// </summary>
    public void SetEnabledActivateLine(bool _value)
    {
        // Even when enabling, the button turns on only for a full-length code with no countdown or
        // pending activation.
        UIManager.SetButtonInteractable(activateButton, _value && ActivateButtonNeedActive());
        pcField.interactable = _value;
    }

    /// <summary>
    /// Закрытие окна
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        // The text is cleared after the base close, ready for the next show.
        pcField.text = string.Empty;
    }

    protected override void ShowWindow(int _activeTabNum = 0)
    {
        // The button starts disabled because the field is cleared below. The field stays locked
        // while a countdown runs, so reopening the window does not skip it.
        UIManager.SetButtonInteractable(activateButton, false);
        pcField.interactable = !delayIsActive;
        pcField.text = string.Empty;

        HideStatusMessage();

        preloaderGO.SetActive(false);

        activationIsActive = false;

        base.ShowWindow(_activeTabNum);
    }

    /// <summary>
    /// Обновить статус кнопки активации
    /// </summary>
    public void OnValuePCFieldChanged()
    {
        bool btnNeedActive = ActivateButtonNeedActive();

        // Calls the setter only on an actual change.
        if (btnNeedActive != activateButton.interactable)
        {
            UIManager.SetButtonInteractable(activateButton, btnNeedActive);
        }
    }

    /// <summary>
    /// Определение необходимости активации кнопки "Активировать"
    /// </summary>
    public bool ActivateButtonNeedActive()
    {
        // Exactly PROMOCODE_VALUE_LENGTH characters; 9 or 11 keep the button off.
        return pcField.text.Length == PROMOCODE_VALUE_LENGTH && !delayIsActive && !activationIsActive;
    }

    /// <summary>
    /// Кнопка активации промокода
    /// </summary>
    public void ActivatePCOnClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Without a network no request is sent and the fields keep their state.
            ShowStatusMessage(LangManager.Translate("LBLY0560"), greenStatusColor);
        }
        else
        {
            activationTimer = 0.0f;
            // Input is locked before the request starts so a second click cannot send it again.
            SetActiveFields(false); // отключение полей ввода
            StartCoroutine(ActivatePromocodeWWW(pcField.text)); // запуск запроса активации
        }
    }

    /// <summary>
    /// Установка активности полей ввода и кнопки активации
    /// </summary>
    /// <param name="_value">Активность</param>
    protected void SetActiveFields(bool _value)
    {
        pcField.interactable = _value;
        UIManager.SetButtonInteractable(activateButton, _value);
    }

    /// <summary>
    /// Отобразить статусное сообщение
    /// </summary>
    /// <param name="_message">Текст сообщения</param>
    /// <param name="_color">Цвет сообщения</param>
    protected void ShowStatusMessage(string _message, Color _color)
    {
        statusText.text = _message;
        statusText.color = _color;
        statusText.gameObject.SetActive(true); // Показать текст под полем ввода
        preloaderGO.SetActive(false); // Отключить анимацию ожидания
    }

    /// <summary>
    /// Скрыть строку статусного сообщения
    /// </summary>
    protected void HideStatusMessage()
    {
        statusText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Остановка активации промокода
    /// </summary>
    protected void StopActivation()
    {
        activationIsActive = false;
        SetActiveFields(true);
    }

    /// <summary>
    /// Вывести сообщение об ошибке активации (сервер работает, но промокод не подошёл)
    /// </summary>
    public void ShowErrorMessageWithDelay()
    {
        ShowStatusMessage(string.Format("{0} {1} {2}",
                LangManager.Translate("LBLY0561"),
                ACTIVATION_DELAY,
                LangManager.Translate("LBLY0562")
            ), redStatusColor);

        // Сообщение отображается при ошибке
        LockActivation();
    }

    /// <summary>
    /// Вывести дефолтное сообщение об ошибке
    /// </summary>
    protected void ShowDefaultError()
    {
        ShowStatusMessage(LangManager.Translate("LBLY0563"), redStatusColor);
    }

    /// <summary>
    /// Парсинг ответа сервера на запрос активации
    /// </summary>
    protected void ParseResponse(string _responce)
    {
        try
        {
            // A response shorter than 4 characters counts as a rejection and starts the countdown.
            if (_responce.Length >= 4)
            {
                // Fields are split on '@': [0] result, [2] currency, [3] amount, optional [4]
                // transaction id. Success needs "1" and at least four fields; e.g. "1@x@1@100"
                // credits 100 Gold.
                string[] splitedResponce = _responce.Split(new char[] { '@' });

                if (splitedResponce.Length > 0)
                {
                    string response = splitedResponce[0]; // 0 - result

                    // положительный ответ
                    if (response == "1" && splitedResponce.Length > 3)
                    {
                        // определение валюты
                        string rVal = splitedResponce[2]; // 2 - valuta
                        Singleton.Currency rewardedCurrency = Singleton.Currency.RUB; // рубли - по умолчанию

                        // Any currency value other than "1" gives RUB.
                        if (rVal == "1")
                        {
                            rewardedCurrency = Singleton.Currency.Gold;
                        }

                        // получаем количество
                        string rValue = splitedResponce[3]; // 3 - dollar
                        // A non-numeric amount throws and ends in the catch below: default error,
                        // input re-enabled, no countdown.
                        int rewardedValue = int.Parse(rValue);

                        if (splitedResponce.Length > 4)
                        {
                            string iapTransId = splitedResponce[4];
                            if (!string.IsNullOrEmpty(iapTransId))
                            {
                                // An already logged transaction id is refused with the countdown
                                // and credits nothing; a new id is saved before the credit.
                                if (IAPLog.Exists(iapTransId))
                                {
                                    ShowErrorMessageWithDelay();
                                    InfoActionDialogController.Instance().ShowMessage(string.Format(LangManager.Translate("LBLY0668"), iapTransId));
                                    return;
                                }

                                IAPLog.Save(iapTransId);
                            }
                        }

                        // Read before the credit so the log line shows before=>after.
                        int rubBefore = (int)Singleton.Instance.gameDataManager.playerState.MoneyRUB;
                        int goldBefore = (int)Singleton.Instance.gameDataManager.playerState.MoneyGold;

                        /// начисление денег
                        Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(rewardedCurrency, rewardedValue, 0, true);

                        // Reads pcField.text, so it must run before CloseWindow, which clears the
                        // field.
                        InfoPanelController.Instance().SendMessage2Server(string.Format(
                                "_PC1_ Активирован промокод ({4}). Рубли: {0}=>{1} Золото: {2}=>{3}",
                                rubBefore,
                                (int)Singleton.Instance.gameDataManager.playerState.MoneyRUB,
                                goldBefore,
                                (int)Singleton.Instance.gameDataManager.playerState.MoneyGold,
                                pcField.text
                            ));

                        InfoActionDialogController.Instance().ShowMessage(string.Format(
                                LangManager.Translate("LBLY0564"),
                                rewardedValue,
                                rewardedCurrency.ToDescription()
                            ));
                        CloseWindow();
                    }
                    else // ошибка активации
                    {
                        ShowErrorMessageWithDelay();
                    }
                }
                else
                {
                    ShowErrorMessageWithDelay();
                }
            }
            else
            {
                ShowErrorMessageWithDelay();
            }
        }
        catch (System.Exception e)
        {
            // Any parsing failure unlocks input instead of starting the countdown.
            Debug.LogError(e.Message);
            ShowDefaultError();
            StopActivation();
        }
    }

    /// <summary>
    /// Установка данных, для запуска ожидания
    /// (перед тем как можно будет отправить новый запрос активации)
    /// </summary>
    protected void LockActivation()
    {
        // активация задержки
        delayIsActive = true; // отображать таймер до возможности повторного ввода
        // Clears the pending state, disables input and shows the full delay on the button.
        activationIsActive = false;

        SetActiveFields(false);
        activateButtonText.text = Singleton.Int2Str(ACTIVATION_DELAY);
        delayTimer = 0; // сбрасываем отсчет
    }

    /// <summary>
    /// Обновление в режиме обратного отсчета
    /// </summary>
    public void UpdateDelay()
    {
        if (delayIsActive)
        {
            // Each call counts one step: after 5 calls with a delay of 15 the button shows 10, and
            // at 15 the lock lifts.
            delayTimer++;

            if (delayTimer >= ACTIVATION_DELAY) // задержка отсчитана
            {
                delayIsActive = false;
                activateButtonText.text = LangManager.Translate("LBLY0565");

                statusText.text = string.Empty;

                // Cleared before enabling, so the button stays off until a full code is typed
                // again.
                pcField.text = string.Empty;
                SetEnabledActivateLine(true); // Активируем поле ввода промокода 
            }
            else
            {
                activateButtonText.text = Singleton.Int2Str(ACTIVATION_DELAY - delayTimer);
            }
        }
    }

    /// <summary>
    /// Запрос активации промокода
    /// </summary>
    IEnumerator ActivatePromocodeWWW(string _promocode)
    {
        WWWForm form = new WWWForm();
        form.AddField("Promocode", _promocode);
        form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("Platform", Application.platform.ToString());
        form.AddField("AppVersion", Application.version);
        form.AddField("Level", Singleton.Instance.gameDataManager.playerState.Lvl);
        form.AddField("InstallDate", SettingManager.InstallDate);
        form.AddField("Rub", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.playerState.MoneyRUB));
        form.AddField("Gold", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.playerState.MoneyGold));

        form.AddField("PurchId", "1");

        var www = UnityWebRequest.Post(Singleton.BuildRequestURL("promocode.php"), form);
        yield return www.Send();

        if (www.isError)
        {
            Debug.Log(www.error);
            ShowDefaultError();
            StopActivation();
        }
        else
        {
            ParseResponse(www.downloadHandler.text);
            // Cleared after parsing; on success the window is already closed by then.
            activationIsActive = false;
        }
    }

    protected override void Update()
    {
        base.Update();
        // Заставляет проверить, если активация должен быть отменен из-за долгого ответа от сервера
        if (activationIsActive)
        {
            activationTimer += Time.deltaTime;

            // Past ACTIVATION_TIMEOUT seconds, input is unlocked and a timeout message is shown;
            // the timer restarts from zero.
            if (activationTimer > ACTIVATION_TIMEOUT)
            {
                activationTimer = 0.0f;

                StopActivation();
                ShowStatusMessage(LangManager.Translate("LBLY0566"), redStatusColor);
            }
        }
    }
}
