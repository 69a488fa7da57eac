using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Edits the rating nickname and country. The dropdown is filled from localized RatingCountry
/// descriptions, with Unknown first.
/// </summary>
public class RatingNameEditWindow : WindowController
{
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }

    //---------------------------------------------------------------------------------
    protected float waitingForResponseCounter = 0.0f;
    public float waitingForResponseTime = 30.0f;

    /// <summary>
    /// Поле выбора игрового псевдонима
    /// </summary>
    public InputField playerNameField;

    /// <summary>
    /// Список выбора страны
    /// </summary>
    public Dropdown countryDropdown;

    /// <summary>
    /// Флаг выбранной страны
    /// </summary>
    public Image flagImage;

    /// <summary>
    /// Кнопка сохранения 
    /// </summary>
    public Button saveButton;

    /// <summary>
    /// Ресурс с анимацией ожидания
    /// </summary>
    public GameObject preloaderGO;

    /// <summary>
    /// Информация о статусе (ошибках и т.д.)
    /// </summary>
    public Text statusbarText;

    /// <summary>
    /// Информация о действии (запрос к серверу и т.д.)
    /// </summary>
    public Text preloaderText;

    /// <summary>
    /// Цвет ошибки
    /// </summary>
    public Color errorColor = Color.red;

    /// <summary>
    /// Была ли инициализация lookup списка стран
    /// </summary>
    protected bool isCountryLookupInited = false;

    /// <summary>
    /// Язык текущего состояния списка 
    /// </summary>
    protected SystemLanguage currentListLang;

    /// <summary>
    /// Словарь меток - страны
    /// </summary>
    protected Dictionary<string, RatingManager.RatingCountry> countryLabelMap = new Dictionary<string, RatingManager.RatingCountry>();

    /// <summary>
    /// Список меток стран
    /// </summary>
    protected string[] countriesStr = new string[(int)Enum.GetValues(typeof(RatingManager.RatingCountry))
        .Cast<RatingManager.RatingCountry>().Last() + 1];

    /// <summary>
    /// Ключ с вызовом окна рейтинга после успешного сохранения данных
    /// </summary>
    public bool showRatingWindowAfter;

    /// <summary>
    /// Ссылка на объект инстанса
    /// </summary>
    private static RatingNameEditWindow instance;

    /// <summary>
    /// Ссылка на данный экземпляр класса
    /// </summary>
    public static RatingNameEditWindow Instance
    {
        get
        {
            try
            {
                if (!instance)
                {
                    // Index 0 throws when no window exists; the catch logs it and the getter
                    // returns null.
                    instance = Resources.FindObjectsOfTypeAll<RatingNameEditWindow>()[0];
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("RatingNameEditWindow.Instance | {0}", e.Message));
            }
            return instance;
        }
    }

    public void Show(bool _showRatingWindow = false)
    {
        ClearStatusbar();
        SetActivePreloader(false);
        // Order matters: the list is built before the stored country is mapped to an index, and
        // the flag is read from the value just set.
        InitCountryLookup();
        InitCurrentValues();
        InitFlag();
        ShowWindow();

        showRatingWindowAfter = _showRatingWindow;
    }

    /// <summary>
    /// Создание элемента списка
    /// </summary>
    /// <param name="_text">Значение элемента</param>
    /// <returns></returns>
    protected Dropdown.OptionData NewOptionData(string _text)
    {
        Dropdown.OptionData data = new Dropdown.OptionData();
        data.text = _text;
        return data;
    }

    /// <summary>
    /// Возвращает идентификатор выбранной страны
    /// </summary>
    /// <returns></returns>
    protected RatingManager.RatingCountry GetSelectedCountry()
    {
        RatingManager.RatingCountry rc = RatingManager.RatingCountry.Unknown;

        // Looked up by the displayed label, so labels must be unique per language; Add in
        // InitCountryLookup throws on a duplicate.
        if (countryLabelMap != null && countryLabelMap.ContainsKey(countryDropdown.options[countryDropdown.value].text))
        {
            rc = countryLabelMap[countryDropdown.options[countryDropdown.value].text];
        }

        return rc;
    }

    /// <summary>
    /// Инициализация lookup стран
    /// </summary>
    public void InitCountryLookup()
    {
        // Rebuilt only on first use or after a language change, since the labels are localized.
        if (!isCountryLookupInited || currentListLang != LangManager.Instance.CurrentLanguage)
        {
            countryLabelMap = new Dictionary<string, RatingManager.RatingCountry>();

            foreach (RatingManager.RatingCountry value in Enum.GetValues(typeof(RatingManager.RatingCountry)))
            {
                countryLabelMap.Add(value.ToDescription(), value);

                if (value != RatingManager.RatingCountry.Unknown)
                {
                    // Indexed by enum value, so the array length is the last declared value plus
                    // one. Unknown's slot stays empty and sorts to the front.
                    countriesStr[(int)value] = value.ToDescription();
                }
            }
            Array.Sort(countriesStr, StringComparer.InvariantCulture);

            List<Dropdown.OptionData> StrListData = new List<Dropdown.OptionData>();

            // Unknown is always option 0; empty slots are skipped below.
            StrListData.Add(NewOptionData(RatingManager.RatingCountry.Unknown.ToDescription()));

            foreach (string str in countriesStr)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    StrListData.Add(NewOptionData(str));
                }
            }

            countryDropdown.ClearOptions();
            countryDropdown.AddOptions(StrListData);
            isCountryLookupInited = true;
            currentListLang = LangManager.Instance.CurrentLanguage;
        }
    }

    /// <summary>
    /// Событие на клик кнопки сохранения
    /// </summary>
    public void SaveButtonOnClick()
    {
        // удаление спецсимволов из псевдонима
        RatingManager.RatingCountry rc = GetSelectedCountry();
        // The cleaned name is written back so the user sees what gets sent.
        string rName = RatingManager.RemoveSpecSymbols(playerNameField.text);
        playerNameField.text = rName;

        // Country is checked before name, so only one error shows at a time.
        if (rc == RatingManager.RatingCountry.Unknown)
        {
            ShowMessage(LangManager.Translate("LBLX0154"), MessageType.Error);
        }
        else if (string.IsNullOrEmpty(rName))
        {
            ShowMessage(LangManager.Translate("LBLX0152"), MessageType.Error);
        }
        else
        {
            // Input stays locked until OnPlayerNameChangeResponse arrives or the timeout in Update
            // fires.
            RunWaitingForResponse(true);
            RatingManager.Instance.RunChangePlayerNameRequest(rName, GetSelectedCountry(), false, null);
        }
    }

    /// <summary>
    /// Инициализация значений по умолчанию
    /// </summary>
    protected void InitCurrentValues()
    {
        playerNameField.text = SettingManager.RatingName;
        countryDropdown.value = Country2DropdownValue(SettingManager.RatingCountry);
    }

    /// <summary>
    /// Получение порядкового номера по RatingCountry
    /// </summary>
    /// <param name="_country"></param>
    /// <returns></returns>
    protected int Country2DropdownValue(RatingManager.RatingCountry _country)
    {
        // The index in the sorted countriesStr is used as the dropdown index. This matches because
        // the one empty Unknown slot sits at index 0, as Unknown does in the dropdown. No match
        // yields 0, Unknown.
        int idx = 0;
        try
        {
            int i = 0;

            foreach (string str in countriesStr)
            {
                if (_country.ToDescription() == str)
                {
                    idx = i;
                    break;
                }
                i++;
            }
        }
        catch { }
        return idx;
    }

    public void LookupValueChanged()
    {
        InitFlag();
    }

    /// <summary>
    /// Отображение сообщения
    /// </summary>
    /// <param name="_text"></param>
    /// <param name="_type"></param>
    protected void ShowMessage(string _text, MessageType _type)
    {
        switch (_type)
        {
            case MessageType.Info:
                statusbarText.color = Color.white;
                break;

            case MessageType.Warning:
                statusbarText.color = errorColor;
                break;

            case MessageType.Error:
                statusbarText.color = errorColor;
                break;
        }

        statusbarText.text = _text;
    }

    /// <summary>
    /// Очистка статус-бара
    /// </summary>
    protected void ClearStatusbar()
    {
        statusbarText.text = string.Empty;
    }

    /// <summary>
    /// Инициаизация флажка текущей выбранной страны
    /// </summary>
    protected void InitFlag()
    {
        Sprite flagSprite = null;

        // Option 0 is Unknown and gets no flag.
        if (countryDropdown.value != 0)
        {
            RatingManager.RatingCountry rc = GetSelectedCountry();
            flagSprite = RatingManager.Instance.GetFlagSprite(rc);
        }

        if (flagSprite)
        {
            flagImage.sprite = flagSprite;

            if (!flagImage.gameObject.activeSelf)
            {
                flagImage.gameObject.SetActive(true);
            }
        }
        else
        {
            // Without a sprite the image is hidden rather than left showing a previous flag.
            flagImage.gameObject.SetActive(false);
        }
    }

    public void SetActivePreloader(bool _value)
    {
        preloaderGO.SetActive(_value);
        preloaderText.gameObject.SetActive(_value);

        if (_value) // если активируем, то очищаем статус-бар
        {
            ClearStatusbar();
        }
    }

    /// <summary>
    /// Запуск ожидани ответа
    /// </summary>
    /// <param name="_value"></param>
    protected void RunWaitingForResponse(bool _value)
    {
        SetActivePreloader(_value);
        UIManager.SetButtonInteractable(saveButton, !_value);

        playerNameField.interactable = !_value;
        countryDropdown.interactable = !_value;

        // Reset on both lock and unlock.
        waitingForResponseCounter = 0;
    }

    protected override void Update()
    {
        base.Update();

        // Делает проверку, если активация должна быть прекращена из-за превышения времени ожидания ответа от сервера
        if (!saveButton.interactable)
        {
            // A disabled save button is taken as waiting; anything else that disables it starts
            // this timeout too.
            waitingForResponseCounter += Time.deltaTime;

            if (waitingForResponseCounter > waitingForResponseTime)
            {
                // After waitingForResponseTime seconds, input is unlocked and an error is shown.
                RunWaitingForResponse(false);
                ShowMessage(LangManager.Translate("LBLX0155"), MessageType.Error);
            }
        }
    }

    /// <summary>
    /// Переопределение события закрытия окна
    /// </summary>
    public override void CloseWindow()
    {
        // Unlocks input so a reopened window is not left waiting.
        RunWaitingForResponse(false);
        base.CloseWindow();
    }

    public void OnPlayerNameChangeResponse(string _message, MessageType _messageType)
    {
        // Responses are ignored once the window is closed.
        if (gameObject.activeSelf)
        {
            RunWaitingForResponse(false);

            if (!string.IsNullOrEmpty(_message))
            {
                ShowMessage(_message, _messageType);
            }

            // Only Info closes the window; Warning and Error keep it open with the message.
            if (_messageType == MessageType.Info)
            {
                CloseWindow();
            }
        }
    }
}
