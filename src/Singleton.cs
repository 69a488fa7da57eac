using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared holder of the game's managers, catalogues and current scene objects. A plain class made
/// on first use, so it exists before any scene object asks for it; scene components register
/// themselves into it.
/// </summary>
public class Singleton
{
    // Валюты игры
    public enum Currency
    {
        RUB = 0,    // Игровые рубли
        Gold = 1,   // Золото
    }

    public const string IS_FIRST_RUN_PREFS_NAME = "IS_FIRST_RUN_PREFS_NAME";
    public const string SUPPORT_EMAIL = "support@example.com";

    /// <summary>
    /// Number of player levels in the experience table; levels past it reuse the last entry.
    /// </summary>
    public const int MAX_PLAYER_LVL = 100;

    /// <summary>
    /// Experience for level n is EXP_LVL_BASE * n * (n + 1) / 2: 100 for level 1, 300 for level 2,
    /// 5500 for level 10.
    /// </summary>
    public const int EXP_LVL_BASE = 100;

    private static Singleton instance;

    // Флаги моментов игры для подсказок и обучения
    public static bool isLvlUpTime;
    public static bool isTakeOrderTime;
    public static bool isCompleteOrderTime;
    public static bool isCloseNewLvlWindow;
    public static bool isStartNewGame;

    // Счетчик вызовов сравнения факторов исследований
    public static int factorsCompareCounter;

    protected bool isInited;

    //==========================
    public GameDataManager gameDataManager;
    public UIManager uiManager;
    public GameManager gameManager;
    public CamController camController;
    public bool camIsMoveble = true;

    // Текущий цех
    public WorkshopState workshopState;
    public Workshop workshop;
    public IsoWorld isoWorld;

    // Менеджеры
    public HRManager hrManager;
    public MachineManager machineManager;
    public MaterialManager materialManager;
    public OrderManager orderManager;
    public ResearchManager researchManager;

    // Хранилища
    public MachineItemRepository machineItemRepository;
    public MaterialItemRepository materialItemRepository;
    public OrderItemRepository orderItemRepository;
    public ResearchItemRepository researchItemRepository;
    public ProduceItemRepository produceItemRepository;
    public WorkshopItemRepository workshopItemRepository;
    public WorkerItemRepository workerItemRepository;
    public EngineerItemRepository engineerItemRepository;
    public RepairerItemRepository repairerItemRepository;
    // Все сотрудники: рабочие, инженеры, ремонтники
    public List<ItemDescription> emplAllList = new List<ItemDescription>();

    // Кэш иконок, создается при первом обращении
    public Dictionary<string, Sprite> itemIconSpriteList;

    public int[] expLvlValues;

    /// <summary>
    /// Rubles per gold; the catalogues price one gold at 500 rubles (a 5000 ruble machine costs 10
    /// gold).
    /// </summary>
    public float currencyRate = 500f;

    public float DefaultZValue = 0f;

    // Цены ячеек склада
    public float priceStoreMachineRUB = 5000f;
    public float priceStoreMachineGold = 10f;
    public float priceStoreMaterialRUB = 2000f;
    public float priceStoreMaterialGold = 4f;

    //==========================
    public static Singleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Singleton();
            }
            return instance;
        }
    }

    /// <summary>
    /// Called by both CamController.Start and GameManager.Start; only the first call does the work,
    /// so the managers made then are kept.
    /// </summary>
    public void Init()
    {
        if (isInited)
            return;

        hrManager = new HRManager();
        machineManager = new MachineManager();
        materialManager = new MaterialManager();
        orderManager = new OrderManager();
        researchManager = new ResearchManager();
        isoWorld = new IsoWorld(IsoWorld.XRad, IsoWorld.YRad, 0f);

        expLvlValues = new int[MAX_PLAYER_LVL];
        for (int i = 0; i < expLvlValues.Length; i++)
        {
            expLvlValues[i] = EXP_LVL_BASE * (i + 1) * (i + 2) / 2;
        }

        isInited = true;
    }

    public bool IsGameDataManagerNotNull()
    {
        return gameDataManager != null;
    }

    #region Static
    // Текущее время игры
    public static DateTime CurrentDateTime
    {
        get { return DateTime.Now; }
    }

    /// <summary>
    /// First run until GameManager.Start clears it; kept in PlayerPrefs (1 first run, 0 not), a key
    /// CloudSaveManager also syncs.
    /// </summary>
    public static bool IsFirstRunGame
    {
        get { return PlayerPrefs.GetInt(IS_FIRST_RUN_PREFS_NAME, 1) == 1; }
        set { PlayerPrefs.SetInt(IS_FIRST_RUN_PREFS_NAME, value ? 1 : 0); }
    }

    /// <summary>
    /// Researches whose effect GameDataManager rebuilds from their state: repairer training and the
    /// premium speed-ups, whose factors come from the remote settings.
    /// </summary>
    public static IEnumerable<ResearchDescription> ResearchListDynamic
    {
        get
        {
            return Instance.researchItemRepository.itemList.OfType<ResearchDescription>().Where(x =>
                x.Type == ResearchDescription.ResearchType.EducationRepairer ||
                x.Kind == ResearchDescription.ResearchKind.Premium);
        }
    }

    // Число без разделителей разрядов, например 12345
    public static string Int2Str(int _value)
    {
        return _value.ToString();
    }

    // Число со значком процента, например 42%
    public static string Int2PercentStr(int _value)
    {
        return Int2Str(_value) + "%";
    }

    // Округленное до целого число, например 12.6 дает 13
    public static string Float2StrInt(float _value)
    {
        return _value.ToString("0");
    }

    public static string Double2StrInt(double _value)
    {
        return _value.ToString("0");
    }

    /// <summary>
    /// Reads "RRGGBBAA" with or without a leading '#', e.g. "#FD5E5EFF"; without the alpha pair
    /// the colour is opaque.
    /// </summary>
    public static Color ParseHexStringColor(string _hexColor)
    {
        string hex = _hexColor.TrimStart('#');
        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        float a = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    // Адрес скрипта на игровом сервере
    public static string BuildRequestURL(string _phpFileName)
    {
        return StockManager.Instance.ServerNameURL + _phpFileName;
    }

    // Письмо в поддержку с идентификатором устройства
    public static void SendSupportEmail()
    {
        string body = Uri.EscapeDataString("Device ID: " + SystemInfo.deviceUniqueIdentifier);
        Application.OpenURL(string.Format("mailto:{0}?body={1}", SUPPORT_EMAIL, body));
    }

    /// <summary>
    /// Major Android version from a system string such as "Android OS 8.0 / API-26" (gives 8); 0
    /// on any other system.
    /// </summary>
    public static int GetAndroidVersion()
    {
        int result = 0;
        string[] parts = SystemInfo.operatingSystem.Split(' ');
        if (parts.Length > 2 && parts[0] == "Android")
        {
            int.TryParse(parts[2].Split('.')[0], out result);
        }
        return result;
    }

    // Размер спрайта объекта в мире
    public static Vector2 GetSpriteSize(GameObject _gameObject)
    {
        Vector3 size = _gameObject.GetComponent<SpriteRenderer>().bounds.size;
        return new Vector2(size.x, size.y);
    }

    // Размер RectTransform объекта
    public static Vector2 GetRectTrasformSize(GameObject _gameObject)
    {
        return _gameObject.GetComponent<RectTransform>().rect.size;
    }
    #endregion // Static
}
