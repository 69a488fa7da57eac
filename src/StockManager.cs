/*
 * Holds one promotional offer (the "stock") and a large set of tunable game values, most exposed
 * as plain get/set properties so other code can overwrite the defaults. StockIsActive decides
 * whether the offer is live: an accepted platform id, a nonzero reward, a purchase limit checked
 * against a PlayerPrefs counter keyed by the stock id, all offer strings present, and the current
 * time inside the parsed start/end window. Process uses that result to show or hide the offer
 * button and refresh its countdown, while AddMoney4Donate credits the reward, counts the purchase
 * and closes the offer window once the limit is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.Purchasing;

public class StockManager : MonoBehaviour
{
    /// <summary>
    /// Layout of StockStartDateTime and StockEndDateTime: day.month.year then 24-hour time with
    /// seconds, parsed with the invariant culture.
    /// </summary>
    public const string DATETIME_FORMAT = "dd.MM.yyyy HH:mm:ss";
    /// <summary>
    /// With these defaults the offer stays inactive until configured: disabled, zero rewards, empty
    /// strings, and a platform id that PlatformIsEnabled rejects.
    /// </summary>
    protected bool stockEnabled = false;
    protected int stockGoldValue = 0;
    /// <summary>
    /// 0 means no purchase limit; a positive value caps the count stored in PlayerPrefs under
    /// stockId.
    /// </summary>
    protected int stockQtyAivailable = 0;
    protected int stockRubValue = 0;
    protected string stockEndDateTime = string.Empty;
    protected string stockId = string.Empty;
    protected string stockOldPriceProductId = string.Empty;
    protected string stockProductId = string.Empty;
    protected string stockStartDateTime = string.Empty;
    /// <summary>
    /// PlatformIsEnabled accepts only 0 or 1, so the default -1 keeps the offer off.
    /// </summary>
    protected int stockPlatformId = -1;

    /// <summary>
    /// Parsed values of the date strings, refreshed by StockIsActive only when a string differs
    /// from the one last parsed.
    /// </summary>
    protected DateTime startDateTime;
    protected DateTime endDateTime;

    protected bool eduGetFreeCoinsHint = false;
    protected int syncCloudInterval = 10;
    protected float orderBrokeChanceFactor = 0.15f;
    protected bool gsSendErrors = false;
    protected bool sendSalaryLog = false;

    protected int advertType = 2;
    protected int mainAdvertReadyDelay = 5;
    protected float maxRestoreMachineFactor = 20;

    /// <summary>
    /// Nine level-range factors; this class only stores and exposes them.
    /// </summary>
    protected float improveFactoryPriceFactorLvl_1_5 = 10;
    protected float improveFactoryPriceFactorLvl_6_10 = 10;
    protected float improveFactoryPriceFactorLvl_11_15 = 9;
    protected float improveFactoryPriceFactorLvl_16_20 = 8;
    protected float improveFactoryPriceFactorLvl_21_25 = 7;
    protected float improveFactoryPriceFactorLvl_26_30 = 6;
    protected float improveFactoryPriceFactorLvl_31_35 = 5;
    protected float improveFactoryPriceFactorLvl_36_40 = 3;
    protected float improveFactoryPriceFactorLvl_41_99 = 1;

    protected float factoryFameDecrease = 0.65f;
    protected float factoryTechnologyDecrease = 0.62f;
    protected float factoryEmplsDecrease = 0.68f;
    protected float factoryFameAlarm = 25;
    protected float factoryTechnologyAlarm = 25;
    protected float factoryEmplsAlarm = 20;
    protected float factoryFamePriceFactor = 1.3f;
    protected float factoryTechnologyPriceFactor = 1.7f;
    protected float factoryEmplsPriceFactor = 1;

    /// <summary>
    /// Only the 06_10 bracket has a nonzero default.
    /// </summary>
    protected float orderProfitFactor_01_05 = 0;                    // 0-4
    protected float orderProfitFactor_06_10 = 0.2f;                 // 5-9
    protected float orderProfitFactor_11_15 = 0;                    // 10-14
    protected float orderProfitFactor_16_20 = 0;                    // 15-19
    protected float orderProfitFactor_21_25 = 0;                    // 20-24
    protected float orderProfitFactor_26_30 = 0;                    // 25-29
    protected float orderProfitFactor_31_35 = 0;                    // 30-34
    protected float orderProfitFactor_36_40 = 0;                    // 35-39
    protected float orderProfitFactor_41_99 = 0;                    // 40-99

    protected int premiumWorkerPrice = 30;
    protected int premiumEngineerPrice = 100;
    protected int premiumMainEngineerPrice = 200;
    protected int premiumRepairerPrice = 200;
    protected float premiumWorkerSpeedPercent = 0.1f;
    protected float premiumEngineerSpeedPercent = 0.15f;
    protected float premiumMainEngineerSpeedPercent = 0.2f;
    protected float premiumRepairerSpeedPercent = 0.3f;

    protected float orderBrokeChanceFactorV2 = 0.2f;


    /// <summary>
    /// Setters store the value only; a changed stock field takes effect the next time StockIsActive
    /// runs, and changed date strings are parsed then.
    /// </summary>
    public bool StockEnabled
    {
        get { return stockEnabled; }
        set { stockEnabled = value; }
    }

    public string StockEndDateTime
    {
        get { return stockEndDateTime; }
        set { stockEndDateTime = value; }
    }

    public int StockGoldValue
    {
        get { return stockGoldValue; }
        set { stockGoldValue = value; }
    }

    public string StockId
    {
        get { return stockId; }
        set { stockId = value; }
    }

    public string StockProductId
    {
        get { return stockProductId; }
        set { stockProductId = value; }
    }

    public int StockQtyAivailable
    {
        get { return stockQtyAivailable; }
        set { stockQtyAivailable = value; }
    }

    public int StockRubValue
    {
        get { return stockRubValue; }
        set { stockRubValue = value; }
    }

    public string StockStartDateTime
    {
        get { return stockStartDateTime; }
        set { stockStartDateTime = value; }
    }

    public string StockOldPriceProductId
    {
        get { return stockOldPriceProductId; }
        set { stockOldPriceProductId = value; }
    }

    /// <summary>
    /// Stays default(DateTime), i.e. DateTime.MinValue, until StockIsActive has parsed a start
    /// string.
    /// </summary>
    public DateTime StartDateTime
    {
        get { return startDateTime; }
    }

    /// <summary>
    /// Stays DateTime.MinValue until StockIsActive has parsed an end string; GetTimeStateStr reads
    /// this cached value.
    /// </summary>
    public DateTime EndDateTime
    {
        get { return endDateTime; }
    }

    public int StockPlatformId
    {
        get { return stockPlatformId; }
        set { stockPlatformId = value; }
    }

    public bool EduGetFreeCoinsHint
    {
        get { return eduGetFreeCoinsHint; }
        set { eduGetFreeCoinsHint = value; }
    }

    public int SyncCloudInterval
    {
        get { return syncCloudInterval; }
        set { syncCloudInterval = value; }
    }

    public float OrderBrokeChanceFactor
    {
        get { return orderBrokeChanceFactor; }
        set { orderBrokeChanceFactor = value; }
    }

    public bool GSSendErrors
    {
        get { return gsSendErrors; }
        set { gsSendErrors = value; }
    }

    public int AdvertType
    {
        get { return advertType; }
        set { advertType = value; }
    }

    public int MainAdvertReadyDelay
    {
        get { return mainAdvertReadyDelay; }
        set { mainAdvertReadyDelay = value; }
    }

    public float MaxRestoreMachineFactor
    {
        get { return maxRestoreMachineFactor; }
        set { maxRestoreMachineFactor = value; }
    }

    public bool SendSalaryLog
    {
        get { return sendSalaryLog; }
        set { sendSalaryLog = value; }
    }

    public float ImproveFactoryPriceFactorLvl_1_5
    {
        get { return improveFactoryPriceFactorLvl_1_5; }
        set { improveFactoryPriceFactorLvl_1_5 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_6_10
    {
        get { return improveFactoryPriceFactorLvl_6_10; }
        set { improveFactoryPriceFactorLvl_6_10 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_11_15
    {
        get { return improveFactoryPriceFactorLvl_11_15; }
        set { improveFactoryPriceFactorLvl_11_15 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_16_20
    {
        get { return improveFactoryPriceFactorLvl_16_20; }
        set { improveFactoryPriceFactorLvl_16_20 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_21_25
    {
        get { return improveFactoryPriceFactorLvl_21_25; }
        set { improveFactoryPriceFactorLvl_21_25 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_26_30
    {
        get { return improveFactoryPriceFactorLvl_26_30; }
        set { improveFactoryPriceFactorLvl_26_30 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_31_35
    {
        get { return improveFactoryPriceFactorLvl_31_35; }
        set { improveFactoryPriceFactorLvl_31_35 = value; }
    }

    public float ImproveFactoryPriceFactorLvl_36_40
    {
        get { return improveFactoryPriceFactorLvl_36_40; }
        set { improveFactoryPriceFactorLvl_36_40 = value; }
    }

	public float ImproveFactoryPriceFactorLvl_41_99
    {
        get { return improveFactoryPriceFactorLvl_41_99; }
        set { improveFactoryPriceFactorLvl_41_99 = value; }
    }

    public float FactoryFameDecrease
    {
        get { return factoryFameDecrease; }
        set { factoryFameDecrease = value; }
    }
    
    public float FactoryTechnologyDecrease
    {
        get { return factoryTechnologyDecrease; }
        set { factoryTechnologyDecrease = value; }
    }
    
    public float FactoryEmplsDecrease
    {
        get { return factoryEmplsDecrease; }
        set { factoryEmplsDecrease = value; }
    }

    public float FactoryFameAlarm
    {
        get { return factoryFameAlarm; }
        set { factoryFameAlarm = value; }
    }
    
    public float FactoryTechnologyAlarm
    {
        get { return factoryTechnologyAlarm; }
        set { factoryTechnologyAlarm = value; }
    }
    
    public float FactoryEmplsAlarm
    {
        get { return factoryEmplsAlarm; }
        set { factoryEmplsAlarm = value; }
    }
    
    public float FactoryFamePriceFactor
    {
        get { return factoryFamePriceFactor; }
        set { factoryFamePriceFactor = value; }
    }
    
    public float FactoryTechnologyPriceFactor
    {
        get { return factoryTechnologyPriceFactor; }
        set { factoryTechnologyPriceFactor = value; }
    }
    
    public float FactoryEmplsPriceFactor
    {
        get { return factoryEmplsPriceFactor; }
        set { factoryEmplsPriceFactor = value; }
    }

    public float OrderProfitFactor_01_05
    {
        get { return orderProfitFactor_01_05; }
        set { orderProfitFactor_01_05 = value; }
    }

    public float OrderProfitFactor_06_10
    {
        get { return orderProfitFactor_06_10; }
        set { orderProfitFactor_06_10 = value; }
    }

    public float OrderProfitFactor_11_15
    {
        get { return orderProfitFactor_11_15; }
        set { orderProfitFactor_11_15 = value; }
    }

    public float OrderProfitFactor_16_20
    {
        get { return orderProfitFactor_16_20; }
        set { orderProfitFactor_16_20 = value; }
    }

    public float OrderProfitFactor_21_25
    {
        get { return orderProfitFactor_21_25; }
        set { orderProfitFactor_21_25 = value; }
    }

    public float OrderProfitFactor_26_30
    {
        get { return orderProfitFactor_26_30; }
        set { orderProfitFactor_26_30 = value; }
    }

    public float OrderProfitFactor_31_35
    {
        get { return orderProfitFactor_31_35; }
        set { orderProfitFactor_31_35 = value; }
    }

    public float OrderProfitFactor_36_40
    {
        get { return orderProfitFactor_36_40; }
        set { orderProfitFactor_36_40 = value; }
    }

    public float OrderProfitFactor_41_99
    {
        get { return orderProfitFactor_41_99; }
        set { orderProfitFactor_41_99 = value; }
    }

    public int PremiumWorkerPrice
    {
        get { return premiumWorkerPrice; }
        set { premiumWorkerPrice = value; }
    }

    public int PremiumEngineerPrice
    {
        get { return premiumEngineerPrice; }
        set { premiumEngineerPrice = value; }
    }

    public int PremiumMainEngineerPrice
    {
        get { return premiumMainEngineerPrice; }
        set { premiumMainEngineerPrice = value; }
    }

    public int PremiumRepairerPrice
    {
        get { return premiumRepairerPrice; }
        set { premiumRepairerPrice = value; }
    }

    public float PremiumWorkerSpeedPercent
    {
        get { return premiumWorkerSpeedPercent; }
        set { premiumWorkerSpeedPercent = value; }
    }

    public float PremiumEngineerSpeedPercent
    {
        get { return premiumEngineerSpeedPercent; }
        set { premiumEngineerSpeedPercent = value; }
    }

    public float PremiumMainEngineerSpeedPercent
    {
        get { return premiumMainEngineerSpeedPercent; }
        set { premiumMainEngineerSpeedPercent = value; }
    }

    public float PremiumRepairerSpeedPercent
    {
        get { return premiumRepairerSpeedPercent; }
        set { premiumRepairerSpeedPercent = value; }
    }

    public float OrderBrokeChanceFactorV2
    {
        get { return orderBrokeChanceFactorV2; }
        set { orderBrokeChanceFactorV2 = value; }
    }

    /// <summary>
    /// The backing fields of this and the following properties are declared further down with their
    /// defaults.
    /// </summary>
    public string ServerNameURL
    {
        get { return serverNameURL; }
        set { serverNameURL = value; }
    }

    public bool PlaySoundNotification
    {
        get { return playSoundNotification; }
        set { playSoundNotification = value; }
    }

    public string TimeServerUrlMain
    {
        get { return timeServerUrlMain; }
        set { timeServerUrlMain = value; }
    }

    public string TimeServerUrlReserve
    {
        get { return timeServerUrlReserve; }
        set { timeServerUrlReserve = value; }
    }

    public bool UseFraundManager
    {
        get { return useFraundManager; }
        set { useFraundManager = value; }
    }

    public float FraudDiffServerTimeInverval
    {
        get { return fraudDiffServerTimeInverval; }
        set { fraudDiffServerTimeInverval = value; }
    }

    public int SavedBkpInterval
    {
        get { return savedBkpInterval; }
        set { savedBkpInterval = value; }
    }

    public int PremiumRepairerBreakDecrease
    {
        get { return premiumRepairerBreakDecrease; }
        set { premiumRepairerBreakDecrease = value; }
    }

    public int TakeAllOrdersPrice
    {
        get { return takeAllOrdersPrice; }
        set { takeAllOrdersPrice = value; }
    }

    public int PayAllSalaryPrice
    {
        get { return payAllSalaryPrice; }
        set { payAllSalaryPrice = value; }
    }

    public float ImproveMachinePriceRubFactor
    {
        get { return improveMachinePriceRubFactor; }
        set { improveMachinePriceRubFactor = value; }
    }

    public float ImproveMachinePriceGoldFactor
    {
        get { return improveMachinePriceGoldFactor; }
        set { improveMachinePriceGoldFactor = value; }
    }

    public bool UseFraundManagerV2
    {
        get { return useFraundManagerV2; }
        set { useFraundManagerV2 = value; }
    }

    public int AllowFraudPerDay
    {
        get { return allowFraudPerDay; }
        set { allowFraudPerDay = value; }
    }

    public bool SendFraudSavedFile
    {
        get { return sendFraudSavedFile; }
        set { sendFraudSavedFile = value; }
    }

    public bool UseIAPListener
    {
        get { return useIAPListener; }
        set { useIAPListener = value; }
    }

    public float AddExpPremiumManiEngineer
    {
        get { return addExpPremiumManiEngineer; }
        set { addExpPremiumManiEngineer = value; }
    }

    public bool IsNewsEnabled
    {
        get { return isNewsEnabled; }
        set { isNewsEnabled = value; }
    }

    public int NewsId_1
    {
        get { return newsId_1; }
        set { newsId_1 = value; }
    }    
    
    public int NewsId_2
    {
        get { return newsId_2; }
        set { newsId_2 = value; }
    }    
        
    public int NewsId_3
    {
        get { return newsId_3; }
        set { newsId_3 = value; }
    }

    public int RatingGetPlayerValuesInterval
    {
        get { return ratingGetPlayerValuesInterval; }
        set { ratingGetPlayerValuesInterval = value; }
    }

    public int RatingChangeNameInterval
    {
        get { return ratingChangeNameInterval; }
        set { ratingChangeNameInterval = value; }
    }

    public const string EMPTY_SERVER_URL = "none";

    protected bool isNewsEnabled;

    protected int newsId_1         = 0;
    protected int newsId_2         = 0;
    protected int newsId_3         = 0;

    /// <summary>
    /// Written as products: 3*60*60 = 10800 and 1*24*60*60 = 86400.
    /// </summary>
    protected int ratingGetPlayerValuesInterval = 3 * 60 * 60;
    protected int ratingChangeNameInterval = 1 * 24 * 60 * 60;

    private static StockManager instance;

    /// <summary>
    /// Scene references used by Process; if any is unassigned, Process logs the exception and skips
    /// the rest of its pass.
    /// </summary>
    public GameObject stockButtonGO;
    public Text timeStateStockButton;
    public Button stockButton;

    /// <summary>
    /// Start as null, so the first StockIsActive that reaches the date checks always parses both
    /// strings.
    /// </summary>
    protected string lastStartDateTime;
    protected string lastEndDateTime;

    protected string serverNameURL = "http://game-server.example/";

    protected bool playSoundNotification = true;


    protected string timeServerUrlMain = "http://time-server.example/";
    protected string timeServerUrlReserve = "http://game-server.example/";

    protected bool useFraundManager = true;
    protected float fraudDiffServerTimeInverval = 30;
    /// <summary>
    /// 2*60 = 120.
    /// </summary>
    protected int savedBkpInterval = 2 * 60;
    protected int premiumRepairerBreakDecrease = 60;

    protected int takeAllOrdersPrice = 1;
    protected int payAllSalaryPrice = 10;

    protected float improveMachinePriceRubFactor = 1;
    protected float improveMachinePriceGoldFactor = 1;

    protected bool useFraundManagerV2 = true;
    protected int allowFraudPerDay = 2;
    protected bool sendFraudSavedFile = true;

    protected bool useIAPListener = true;
    protected float addExpPremiumManiEngineer = 0.5f;

    /// <summary>
    /// Lazily finds the first loaded StockManager, inactive objects included, through
    /// Resources.FindObjectsOfTypeAll, and returns null if there is none.
    /// </summary>
    public static StockManager Instance
    {
        get
        {
            if (!instance)
            {
                StockManager[] managers = Resources.FindObjectsOfTypeAll<StockManager>();
                if (managers.Length > 0)
                {
                    instance = managers[0];
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Purchase count for an offer, stored in PlayerPrefs under the offer id itself, so each offer
    /// id has its own count and a new id starts at 0. Returns 0 when StrIsNull rejects the id or no
    /// value is stored.
    /// </summary>
    public int PurchCounter(string _stockId)
    {
        int counter = 0;
        if (!AbstractDataSaveManager.StrIsNull(_stockId))
        {
            if (PlayerPrefs.HasKey(_stockId))
            {
                counter = PlayerPrefs.GetInt(_stockId);
            }
        }
        return counter;
    }

    /// <summary>
    /// Reads the current count and stores it plus one, e.g. 2 becomes 3; ids that StrIsNull rejects
    /// are ignored.
    /// </summary>
    public void AddPurchCounter(string _stockId)
    {
        if (!AbstractDataSaveManager.StrIsNull(_stockId))
        {
            var counter = PurchCounter(_stockId);
            counter = counter + 1;
            PlayerPrefs.SetInt(_stockId, counter);
        }
    }

    /// <summary>
    /// Each nested check must pass for true: enabled and platform accepted, a gold or RUB reward
    /// above 0, purchases below the limit (or no limit), and all five strings set. Example: limit 3
    /// with 3 purchases stored returns false. The window is start-inclusive and end-exclusive, and
    /// start must come before end.
    /// </summary>
    public bool StockIsActive()
    {
        var result = false;

        if (stockEnabled && PlatformIsEnabled())
        {
            if (stockGoldValue > 0 || stockRubValue > 0)
            {   
                if (stockQtyAivailable == 0 || (PurchCounter(stockId) < stockQtyAivailable))
                {
                    if (!AbstractDataSaveManager.StrIsNull(stockProductId) && !AbstractDataSaveManager.StrIsNull(stockStartDateTime) && !AbstractDataSaveManager.StrIsNull(stockEndDateTime) && !AbstractDataSaveManager.StrIsNull(stockOldPriceProductId) && !AbstractDataSaveManager.StrIsNull(stockId))
                    {
                        try
                        {
                            // The cache key is updated only after a successful parse, so a string
                            // that fails to parse is tried again on every call.
                            if (lastStartDateTime != stockStartDateTime)
                            {
                                // ParseExact throws on any string that does not match
                                // DATETIME_FORMAT; the catch below logs it and the method returns
                                // false. If the start parses and the end fails, the new start
                                // stays cached.
                                startDateTime = DateTime.ParseExact(stockStartDateTime, DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                                lastStartDateTime = stockStartDateTime;
                            }

                            if (lastEndDateTime != stockEndDateTime)
                            {
                                endDateTime = DateTime.ParseExact(stockEndDateTime, DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                                lastEndDateTime = stockEndDateTime;
                            }

                            if ((startDateTime < endDateTime) && (Singleton.CurrentDateTime < endDateTime) && (Singleton.CurrentDateTime >= startDateTime))
                            {
                                result = true;
                            }

                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Localized price of the old-price product for showing next to the offer; empty when the store
    /// is not connected, the product is not found, or an exception is logged.
    /// </summary>
    public string GetOldPriceStr()
    {
        var result = string.Empty;

        try
        {
            if (IAPButton.IAPButtonStoreManager.Instance.StoreIsConnected)
            {
                Product product = IAPButton.IAPButtonStoreManager.Instance.GetProduct(stockOldPriceProductId);

                if (product != null)
                {
                    result = product.metadata.localizedPriceString;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }

        return result;
    }

    /// <summary>
    /// Gives "purchases/limit", e.g. "1/3"; empty when there is no limit (0).
    /// </summary>
    public string GetPurchCounterStr()
    {
        var result = string.Empty;

        if (stockQtyAivailable > 0)
        {
            var counter = PurchCounter(stockId);
            result = string.Format("{0}/{1}", counter, stockQtyAivailable);
        }

        return result;
    }

    /// <summary>
    /// Steps run in order inside one try, so an exception stops every later step; for example, if
    /// crediting throws, the message is not shown and the purchase is not counted.
    /// </summary>
    public void AddMoney4Donate()
    {
        try
        {
            if (stockGoldValue > 0)
            {
                Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, stockGoldValue, 0, false);
            }

            if (stockRubValue > 0)
            {
                Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.RUB, stockRubValue, 0, false);
            }

            // The translated format gets three parts: the gold amount with its currency
            // description, the text for LBLY0483 only when both gold and RUB are credited, and the
            // RUB amount; a part is empty when its value is 0.
            InfoActionDialogController.Instance().ShowMessage(string.Format(LangManager.Translate("LBLY0482"), (stockGoldValue > 0 ? string.Format("{0} {1}", stockGoldValue, Singleton.Currency.Gold.ToDescription()) : string.Empty), (((stockGoldValue > 0) && (stockRubValue > 0)) ? LangManager.Translate("LBLY0483") : string.Empty), (stockRubValue > 0 ? string.Format("{0} {1}", stockRubValue, Singleton.Currency.RUB.ToDescription()) : string.Empty)));

            AddPurchCounter(stockId);

            // Analytics
            AnalyticsController.Instance.StockGameEvent();

            // Uses the counter just incremented, so with limit 3 the window closes after the third
            // purchase; with no limit (0) it never closes here.
            if (stockQtyAivailable != 0 && PurchCounter(stockId) >= stockQtyAivailable)
            {
                StockWindowController.Instance.CloseWindow();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// The button is shown or hidden only when its active state differs from StockIsActive. It is
    /// made interactable again only as it becomes active and while the global OK/Cancel dialog is
    /// hidden. That step has its own try so its failure does not stop the countdown update.
    /// </summary>
    public void Process()
    {
        try
        {
            var stockIsActive = StockIsActive();
            if (stockButtonGO.activeSelf != stockIsActive)
            {
                stockButtonGO.SetActive(stockIsActive);

                try
                {
                    if ((stockIsActive) && (!stockButton.interactable) && (!OkCancelGlobalDialogController.Instance().gameObject.activeSelf))
                    {
                        stockButton.interactable = true;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError(string.Format("StockManager.Process() 1 {0}", e.Message));
                }
            }

            if (stockIsActive)
            {
                // The countdown text is refreshed on every call while the offer is active, not
                // only when it changes state.
                timeStateStockButton.text = GetTimeStateStr();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Seconds left until the cached endDateTime, truncated to int, e.g. 90.7 s gives 90; negative
    /// once the end has passed. The value is only correct after StockIsActive has parsed the end
    /// string.
    /// </summary>
    public string GetTimeStateStr()
    {
        var spendTime = (int)(endDateTime - Singleton.CurrentDateTime).TotalSeconds;
        return UIManager.Int2TimeStrWithNoDays(spendTime);
    }

    /// <summary>
    /// Accepts only stock platform ids 0 and 1; every other value, including the default -1,
    /// returns false.
    /// </summary>
    protected bool PlatformIsEnabled()
    {
        bool result = false;

        if (stockPlatformId == 0 || stockPlatformId == 1)
        {
            result = true;
        }

        return result;
    }
}
