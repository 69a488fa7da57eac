/*
 * Detects changes to the device clock by fetching a server time over HTTP and comparing it with
 * the device clock and with values kept in the game data. ValidateLocalTime first checks that the
 * clock has not gone back past the last saved check time. It then calls GetCurrentServerTime,
 * which posts to a main URL, with a reserve URL as fallback, while Update retries every
 * retryInterval seconds until a reply parses. ParseDateTimeStr accepts only a fresh reply, then
 * runs ValidateServerTime, unlocks the game and resets the daily and monthly counters. Repeated
 * mismatches raise counters in ShowWarning until the player is flagged, the game is paused through
 * Time.timeScale and a lock message is posted; ProcessSendServerLockMessage later asks the server
 * to lift it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Networking;

public class FraudManager : MonoBehaviour
{
    #region Const
    /// <summary>
    /// A 404 counts as a failed request, the same as isError, in every request coroutine here.
    /// </summary>
    public const long WWW_RESPONSE_CODE_404 = 404;
    /// <summary>
    /// Once fraudCounter reaches this value in ShowWarning, the player is flagged through
    /// SetIsFraudTrue.
    /// </summary>
    public const int FRAUD_COUNT_LOCK = 5;
    /// <summary>
    /// At this count ShowWarning shows the last-warning window. The lock window also prints this
    /// number inside its text.
    /// </summary>
    public const int FRAUD_COUNT_LAST_WARNING = 4;

    public const string TIME_FILE_NAME_PHP = "datetime.php";
    public const string DEVICE_DATE_TIME_PARM = "DeviceDateTime";
    /// <summary>
    /// Separates the two time fields of the reply; ParseDateTimeStr needs exactly two parts.
    /// </summary>
    public const char RESPONCE_DELIMITER = '|';

    /// <summary>
    /// Sent as the "reason" field through ToDescription. A reply whose text equals Unlock's
    /// ToDescription text clears the flag.
    /// </summary>
    public enum LockMessageType
    {
        [EnumDisplayTxt("0")]
        Lock = 0,
        [EnumDisplayTxt("1")]
        Unlock = 1,
    }
    #endregion

    #region Globals
    /// <summary>
    /// Seconds Update waits, with no request running and no server time yet, before starting a new
    /// round.
    /// </summary>
    public double retryInterval = 60.0;
    /// <summary>
    /// Seconds a single request may run before Update stops it.
    /// </summary>
    public double responseInterval = 10.0;
    /// <summary>
    /// Seconds into a running main request after which Update also starts the reserve request.
    /// </summary>
    public double reserveRequestInterval = 5.0;

    /// <summary>
    /// Scale saved by LockCheater before it sets zero; UnlockCheater restores it only when it is
    /// above zero.
    /// </summary>
    protected float timeScale;
    /// <summary>
    /// MinValue means no server time has been taken; ParseDateTimeStr rejects the reply while it
    /// stays MinValue.
    /// </summary>
    protected DateTime serverDateTime = DateTime.MinValue;
    /// <summary>
    /// Device moment at which the server time was accepted; CalcSpentTime measures from here.
    /// </summary>
    protected DateTimeOffset syncDateTime = DateTimeOffset.MinValue;
    protected bool isServerDateTimeInited;
    /// <summary>
    /// Each request coroutine sets its flag on entry and clears it on exit; the Stop methods also
    /// clear it when they cancel. The flags keep a second copy of the same request from starting.
    /// </summary>
    protected bool isMainRequestRunned;
    protected bool isReserveRequestRunned;
    /// <summary>
    /// Set by ValidateLocalTime and read by ValidateCurrentTimeLess and ValidateServerTime; cleared
    /// after one server comparison.
    /// </summary>
    protected bool needValidate;
    /// <summary>
    /// Cleared when the local check has already failed, so the server comparison does not count a
    /// second warning for the same check.
    /// </summary>
    protected bool needValidateServerTime;
    protected bool isCheaterLocked;
    /// <summary>
    /// Accumulate Time.deltaTime in Update and go back to zero when they fire.
    /// </summary>
    protected double retryCounter;
    protected double responseCounterMain;
    protected double responseCounterReserve;
    /// <summary>
    /// Set to 30 on each lock message; each ProcessSendServerLockMessage call lowers it by one, and
    /// no unlock request is sent until it reaches zero.
    /// </summary>
    protected int sendLockMessaveCounter;
    private Coroutine mainRequestCoroutine;
    private Coroutine reserveRequestCoroutine;
    #endregion

    #region Fields
    private static FraudManager instance;
    #endregion

    #region Properties
    public DateTime ServerDateTime
    {
        get { return serverDateTime; }
    }

    public bool IsServerDateTimeInited
    {
        get { return isServerDateTimeInited; }
    }

    public static FraudManager Instance
    {
        get
        {
            // Unity's bool conversion is also false for a destroyed object, so the lookup runs
            // again. The first object found is used, and the result is null when none exists.
            if (!instance)
            {
                FraudManager[] objs = Resources.FindObjectsOfTypeAll<FraudManager>();
                if (objs.Length > 0)
                {
                    FraudManager.instance = objs[0];
                }
            }

            return instance;
        }
    }
    #endregion

    #region Methods
    protected void RunServerTimeRequestMain()
    {
        // Does nothing when the feature is off, the request is already running or the server time
        // is already known.
        if (StockManager.Instance.UseFraundManagerV2 && !isMainRequestRunned && !isServerDateTimeInited)
        {
            mainRequestCoroutine = StartCoroutine(GetCurrentServerTimeMain());
        }
    }

    protected void RunServerTimeRequestReserve()
    {
        if (StockManager.Instance.UseFraundManagerV2 && !isReserveRequestRunned && !isServerDateTimeInited)
        {
            reserveRequestCoroutine = StartCoroutine(GetCurrentServerTimeReserve());
        }
    }

    /// <summary>
    /// The catch still clears the flag if StopCoroutine throws, so Update can start a new round.
    /// </summary>
    protected void StopMainRequest()
    {
        try
        {
            if (isMainRequestRunned)
            {
                if (mainRequestCoroutine != null) StopCoroutine(mainRequestCoroutine);
                isMainRequestRunned = false;
            }
        }
        catch
        {
            isMainRequestRunned = false;
        }
    }

    protected void StopReserveRequest()
    {
        try
        {
            if (isReserveRequestRunned)
            {
                if (reserveRequestCoroutine != null) StopCoroutine(reserveRequestCoroutine);
                isReserveRequestRunned = false;
            }
        }
        catch
        {
            isReserveRequestRunned = false;
        }
    }

    /// <summary>
    /// On a network error or 404 it falls back to the reserve request. A successful reply that does
    /// not set the time also starts the reserve request.
    /// </summary>
    IEnumerator GetCurrentServerTimeMain()
    {
        isMainRequestRunned = true;

        WWWForm form = new WWWForm();
        form.AddField(DEVICE_DATE_TIME_PARM, SettingManager.DateTime2Str(DateTime.Now));
        form.AddField("DateTime", 1);
        UnityWebRequest www = UnityWebRequest.Post(BuildRequestUrlMain(TIME_FILE_NAME_PHP), form);

        // The coroutine resumes here only after the request finishes.
        yield return www.Send();

        if (www.isError || www.responseCode == WWW_RESPONSE_CODE_404)
        {
            if (!isReserveRequestRunned)
            {
                RunServerTimeRequestReserve();
            }
        }
        else
        {
            ParseDateTimeStr(www.downloadHandler.text);
            if (isServerDateTimeInited)
            {
                // Once the main reply has set the time, a reserve request still in flight is no
                // longer needed.
                StopReserveRequest();
            }
            else
            {
                RunServerTimeRequestReserve();
            }
        }

        isMainRequestRunned = false;
    }

    /// <summary>
    /// Has no fallback of its own; after a failure Update's retry takes over once retryInterval has
    /// passed.
    /// </summary>
    IEnumerator GetCurrentServerTimeReserve()
    {
        isReserveRequestRunned = true;

        WWWForm form = new WWWForm();
        form.AddField(DEVICE_DATE_TIME_PARM, SettingManager.DateTime2Str(DateTime.Now));
        form.AddField("DateTime", 1);
        UnityWebRequest www = UnityWebRequest.Post(BuildRequestUrlReserve(TIME_FILE_NAME_PHP), form);

        yield return www.Send();

        if (!www.isError && www.responseCode != WWW_RESPONSE_CODE_404)
        {
            ParseDateTimeStr(www.downloadHandler.text);
            // The main request is stopped whatever the parse outcome.
            StopMainRequest();
        }

        isReserveRequestRunned = false;
    }

    /// <summary>
    /// Clearing serverDateTime makes ParseDateTimeStr reject the check unless the new reply sets
    /// it.
    /// </summary>
    protected void GetCurrentServerTime()
    {
        isServerDateTimeInited = false;
        serverDateTime = DateTime.MinValue;
        RunServerTimeRequestMain();
    }

    /// <summary>
    /// Leaves serverDateTime as it is, so ServerDateTime still returns the last accepted value.
    /// </summary>
    protected void ResetIsInited()
    {
        isServerDateTimeInited = false;
        syncDateTime = DateTimeOffset.MinValue;
    }

    /// <summary>
    /// Ignored once the time is known. If the first field is 3 seconds before now and
    /// FraudDiffServerTimeInverval is 10, then 3 lies in [0, 10] and the second field becomes
    /// serverDateTime. A first field 12 seconds old, or ahead of now, is rejected.
    /// </summary>
    protected void ParseDateTimeStr(string _responce)
    {
        if (!isServerDateTimeInited)
        {
            DateTime requestDateTime = DateTime.MinValue;
            bool needValidate = true;

            try
            {
                //yyyy-MM-dd HH:mm:ss|dd.MM.yyyy HH:mm:ss

                string[] dataEx = _responce.Split(RESPONCE_DELIMITER);
                // A missing delimiter or extra fields give another count, and the reply is
                // rejected.
                if (dataEx.Length == 2)
                {
                    string dataStrRequestRes = dataEx[0];
                    string dataStrServerRes = dataEx[1];
                    requestDateTime = SettingManager.Str2DateTime(dataStrRequestRes, "yyyy-MM-dd HH:mm:ss");

                    // A negative span means the first field is later than the device clock, which
                    // fails the lower bound.
                    TimeSpan spentRequestInterval = DateTime.Now - requestDateTime;
                    if (spentRequestInterval.TotalSeconds >= 0 && spentRequestInterval.TotalSeconds <= StockManager.Instance.FraudDiffServerTimeInverval)
                    {
                        serverDateTime = SettingManager.Str2DateTime(dataStrServerRes, "dd.MM.yyyy HH:mm:ss");
                        syncDateTime = DateTimeOffset.Now;
                        isServerDateTimeInited = true;

                        // Runs while isServerDateTimeInited is already true, which
                        // ResetFraudCounters requires, and before the checks below.
                        ResetFraudCounters();
                    }
                    else needValidate = false;
                }
                else
                {
                    ResetIsInited();
                }
            }
            catch
            {
                needValidate = false;
                ResetIsInited();
            }

            // Only a reply that passed the freshness test reaches the server comparison, the
            // unlock and the reward activation.
            if (serverDateTime == DateTime.MinValue || !needValidate)
            {
                ResetIsInited();
            }
            else
            {
                ValidateServerTime(requestDateTime);
                // Runs after the time is marked known, and LockCheater pauses only while it is
                // not, so the game is not paused again in the meantime.
                UnlockCheater();
                EveryDayRewardState.ActivateIfLoaded();
            }
        }
    }

    /// <summary>
    /// Returns false only when the clock has gone back past the last saved check time. Exceptions
    /// are logged and leave the result true. When the feature is on and data is loaded, it always
    /// starts a fresh server time request.
    /// </summary>
    public bool ValidateLocalTime()
    {
        bool isValidate = true;
        try
        {
            if (Singleton.Instance.IsGameDataManagerNotNull() && StockManager.Instance.UseFraundManagerV2)
            {
                if (Singleton.Instance.gameDataManager.isFraud)
                {
                    // Clearing the flag for a moment lets LockCheater's not-yet-known condition
                    // pass, so a flagged player is paused even when the server time is known. The
                    // old value is put back afterwards.
                    bool isServerDateTimeInitedBack = isServerDateTimeInited;
                    isServerDateTimeInited = false;

                    LockCheater();

                    isServerDateTimeInited = isServerDateTimeInitedBack;
                }

                needValidate = true;
                needValidateServerTime = true;

                isValidate = ValidateCurrentTimeLess();
                if (!isValidate)
                {
                    // Keeps ValidateServerTime from counting a second warning for this same check.
                    needValidateServerTime = false;
                    LockCheater();
                }

                GetCurrentServerTime();
            }
        }
        catch (System.Exception _exc)
        {
            Debug.LogError(string.Format("FraudManager.ValidateLocalTime() | {0}", _exc.Message));
        }
        return isValidate;
    }

    /// <summary>
    /// Compares the device-minus-server offset with the offset saved by the previous check.
    /// Example: saved offset 100 s, new offset 400 s, request age 2 s, interval 10: |100 − 400| =
    /// 300 &gt; 12, so a warning is counted. The first successful check only stores the offset.
    /// </summary>
    protected bool ValidateServerTime(DateTime _requestDateTime)
    {
        bool isValidate = true;

        if (StockManager.Instance.UseFraundManagerV2 &&
            Singleton.Instance.IsGameDataManagerNotNull() &&
            !Singleton.Instance.gameDataManager.isFraud &&
            isServerDateTimeInited && serverDateTime != DateTime.MinValue &&
            needValidate)
        {
            TimeSpan diff = _requestDateTime - serverDateTime;

            TimeSpan spentRequestInterval = DateTime.Now - _requestDateTime;
            // Same freshness rule as in ParseDateTimeStr; a stale offset is neither compared nor
            // stored.
            if (spentRequestInterval.TotalSeconds >= 0 && spentRequestInterval.TotalSeconds <= StockManager.Instance.FraudDiffServerTimeInverval)
            {
                bool isFraudDiff = Singleton.Instance.gameDataManager.isFraudTimeDiffInited &&
                    needValidateServerTime &&
                    Mathf.Abs((float)(Singleton.Instance.gameDataManager.fraudTimeDiff - diff.TotalSeconds)) > StockManager.Instance.FraudDiffServerTimeInverval + Math.Abs((float)spentRequestInterval.TotalSeconds);

                if (isFraudDiff)
                {
                    ShowWarning();
                    FraudLog.SaveLog(diff.TotalSeconds);

                    isValidate = false;

                    if (AnalyticsController.Instance)
                    {
                        AnalyticsController.Instance.FraudEvent("DeviceServerDiff");
                    }
                }

                // Stored even after a mismatch, so later checks compare against the new offset and
                // one clock change counts only once.
                Singleton.Instance.gameDataManager.fraudTimeDiff = diff.TotalSeconds;
                Singleton.Instance.gameDataManager.isFraudTimeDiffInited = true;
            }

            // Cleared whether or not the freshness test passed, so there is at most one comparison
            // per ValidateLocalTime call.
            needValidate = false;
            needValidateServerTime = false;
        }

        return isValidate;
    }

    /// <summary>
    /// Fails when the saved check time lies after now, which means the clock went back. Each run
    /// saves now as the new reference, so one backward jump is reported once.
    /// </summary>
    protected bool ValidateCurrentTimeLess()
    {
        bool isValidate = true;

        if (StockManager.Instance.UseFraundManagerV2 &&
            Singleton.Instance.IsGameDataManagerNotNull() &&
            !Singleton.Instance.gameDataManager.isFraud &&
            needValidate)
        {
            if (Singleton.Instance.gameDataManager.lastFraudCheckDateTimeLess != DateTimeOffset.MinValue)
            {
                if (Singleton.Instance.gameDataManager.lastFraudCheckDateTimeLess > DateTimeOffset.Now)
                {
                    ShowWarning();
                    FraudLog.SaveLog(0);

                    isValidate = false;

                    if (AnalyticsController.Instance)
                    {
                        AnalyticsController.Instance.FraudEvent("TimeLess");
                    }
                }
            }

            SaveLogOutDateTime();
        }

        return isValidate;
    }

    /// <summary>
    /// Static, with exceptions swallowed, so it can be called without an instance, for example when
    /// the player leaves.
    /// </summary>
    public static void SaveLogOutDateTime()
    {
        try
        {
            if (Singleton.Instance.IsGameDataManagerNotNull())
            {
                Singleton.Instance.gameDataManager.lastFraudCheckDateTimeLess = DateTimeOffset.Now;
            }
        }
        catch { }
    }

    /// <summary>
    /// The first AllowFraudPerDay detections of a day only raise fraudDayCounter. Example with
    /// AllowFraudPerDay 2: the third detection makes fraudCounter 1, the fourth counted one shows
    /// the last warning and the fifth flags the player. ResetFraudCounters clears these counters on
    /// a new server day or month.
    /// </summary>
    protected void ShowWarning()
    {
        Singleton.Instance.gameDataManager.fraudDayCounter++;
        if (Singleton.Instance.gameDataManager.fraudDayCounter > StockManager.Instance.AllowFraudPerDay)
        {
            Singleton.Instance.gameDataManager.lastFraudDateTime = Singleton.CurrentDateTime;
            Singleton.Instance.gameDataManager.fraudCounter++;

            if (Singleton.Instance.gameDataManager.fraudCounter >= FraudManager.FRAUD_COUNT_LOCK)
            {
                SetIsFraudTrue();
                FraudMessageWindow.Instance.Show(string.Format("{0} {1} {2}", LangManager.Translate("LBLY0464"),
                    FRAUD_COUNT_LAST_WARNING, LangManager.Translate("LBLY0465")), LangManager.Translate("LBLY0466"));
            }
            else if (Singleton.Instance.gameDataManager.fraudCounter >= FraudManager.FRAUD_COUNT_LAST_WARNING)
            {
                FraudMessageWindow.Instance.Show(LangManager.Translate("LBLY0467"), LangManager.Translate("LBLY0468"));
            }
            else
            {
                FraudMessageWindow.Instance.Show(LangManager.Translate("LBLY0469"), LangManager.Translate("LBLY0470"));
            }
        }
    }

    /// <summary>
    /// isFraud is set first because LockCheater pauses only a flagged player.
    /// </summary>
    protected void SetIsFraudTrue()
    {
        Singleton.Instance.gameDataManager.isFraud = true;
        LockCheater();
        RunSendServerLockMessage(FraudManager.LockMessageType.Lock);

        if (StockManager.Instance.SendFraudSavedFile)
        {
            FTPController.SendSaveFileStatic();
        }

        FactoryPanelWindowController.Instance.ClearRatingValues();
    }

    /// <summary>
    /// A MinValue send time lets the 24-hour wait in ProcessSendServerLockMessage pass at once
    /// after a later flag. Clearing fraudSalaryTimeInited lets InitLastSalaryPaymentDateTime run
    /// again.
    /// </summary>
    protected void SetIsFraudFalse()
    {
        Singleton.Instance.gameDataManager.isFraud = false;
        Singleton.Instance.gameDataManager.fraudCounter = 0;
        Singleton.Instance.gameDataManager.lockMessageSendTime = DateTime.MinValue;
        Singleton.Instance.gameDataManager.fraudSalaryTimeInited = false;
        UnlockCheater();
    }

    /// <summary>
    /// Works only while no server time is known, driving the retries and the per-request timeouts.
    /// </summary>
    void Update()
    {
        if (Singleton.Instance.IsGameDataManagerNotNull() && StockManager.Instance.UseFraundManagerV2 && !isServerDateTimeInited)
        {
            if (!isMainRequestRunned && !isReserveRequestRunned)
            {
                retryCounter += Time.deltaTime;
                if (retryCounter > retryInterval)
                {
                    RunServerTimeRequestMain();
                    retryCounter = 0;
                }
            }

            if (isMainRequestRunned)
            {
                responseCounterMain += Time.deltaTime;
                if (responseCounterMain > responseInterval)
                {
                    StopMainRequest();
                    responseCounterMain = 0;
                }

                // Called every frame once past the threshold; RunServerTimeRequestReserve ignores
                // the repeats while the reserve request runs.
                if (!isReserveRequestRunned && responseCounterMain > reserveRequestInterval)
                {
                    RunServerTimeRequestReserve();
                }
            }

            if (isReserveRequestRunned)
            {
                responseCounterReserve += Time.deltaTime;
                if (responseCounterReserve > responseInterval)
                {
                    StopReserveRequest();
                    responseCounterReserve = 0;
                }
            }
        }
    }

    /// <summary>
    /// Pauses only a flagged player with no server time who is not already paused.
    /// InitLastSalaryPaymentDateTime is called in every case.
    /// </summary>
    public void LockCheater()
    {
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            if (StockManager.Instance.UseFraundManagerV2 && Singleton.Instance.gameDataManager.isFraud)
            {
                if (!isServerDateTimeInited && !isCheaterLocked)
                {
                    FraudSceneLocker.Show();
                    timeScale = Time.timeScale;
                    Time.timeScale = 0;
                    isCheaterLocked = true;
                }
            }
        }

        InitLastSalaryPaymentDateTime();
    }

    public void UnlockCheater()
    {
        if (isCheaterLocked && Singleton.Instance.IsGameDataManagerNotNull())
        {
            // If the saved scale was zero, the lock stays in place.
            if (timeScale > 0)
            {
                Time.timeScale = timeScale;
                isCheaterLocked = false;
                FraudSceneLocker.Hide();

                InitLastSalaryPaymentDateTime();
            }
        }
    }

    /// <summary>
    /// Чинит точное время последней выплаты зарплаты только для обманщиков.
    /// </summary>
    protected void InitLastSalaryPaymentDateTime()
    {
        // Runs only for a flagged player with a known server time, and at most once until
        // SetIsFraudFalse clears fraudSalaryTimeInited. Only a payment time later than now is
        // pulled back.
        if (Singleton.Instance.IsGameDataManagerNotNull() && isServerDateTimeInited && Singleton.Instance.gameDataManager.isFraud && !Singleton.Instance.gameDataManager.fraudSalaryTimeInited)
        {
            if (Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime > Singleton.CurrentDateTime)
            {
                Singleton.Instance.gameDataManager.lastSalaryPaymentDateTime = HRManager.GetCurrentWithTimeSalaryPaymentDateTime(Singleton.CurrentDateTime);
                Singleton.Instance.gameDataManager.fraudSalaryTimeInited = true;
            }
        }
    }

    /// <summary>
    /// The money values are cast to int, dropping any fraction. Any successful reply updates
    /// lockMessageSendTime, which starts the 24-hour wait.
    /// </summary>
    IEnumerator SendServerLockMessage(LockMessageType _reason)
    {
        WWWForm form = new WWWForm();
        form.AddField("reason", _reason.ToDescription());
        form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("appVersion", Application.version);
        form.AddField("installDate", SettingManager.InstallDate);
        form.AddField("level", Singleton.Instance.gameDataManager.playerState.Lvl);
        form.AddField("rub", (int)Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        form.AddField("gold", (int)Singleton.Instance.gameDataManager.playerState.MoneyGold);
        UnityWebRequest www = UnityWebRequest.Post(BuildRequestUrlMain("banned.php"), form);

        yield return www.Send();

        if (!www.isError && www.responseCode != WWW_RESPONSE_CODE_404)
        {
            string resposeTxt = www.downloadHandler.text;
            
            // Only an unlock request whose reply matches Unlock's text clears the flag; a lock
            // reply changes nothing else.
            if (_reason == LockMessageType.Unlock && resposeTxt == LockMessageType.Unlock.ToDescription())
            {
                SetIsFraudFalse();
            }

            Singleton.Instance.gameDataManager.lockMessageSendTime = DateTime.Now;
        }
    }

    protected void RunSendServerLockMessage(LockMessageType _reason)
    {
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            // Blocks ProcessSendServerLockMessage from sending again for the next 30 calls.
            sendLockMessaveCounter = 30;
            StartCoroutine(SendServerLockMessage(_reason));
        }
    }

    /// <summary>
    /// Sends an unlock request for a flagged player when 24 hours have passed since the last
    /// successful send, the network is reachable and the counter is zero. The counter drops by one
    /// on every call.
    /// </summary>
    public void ProcessSendServerLockMessage()
    {
        try
        {
            if (Singleton.Instance.IsGameDataManagerNotNull() && StockManager.Instance.UseFraundManagerV2)
            {
                if (Singleton.Instance.gameDataManager.isFraud)
                {
                    // 24 × 60 × 60 = 86400 seconds. A MinValue send time gives a very large span,
                    // so the first request goes out at once.
                    if ((DateTime.Now - Singleton.Instance.gameDataManager.lockMessageSendTime).TotalSeconds >= 24 * 60 * 60 &&
                        Application.internetReachability != NetworkReachability.NotReachable &&
                        sendLockMessaveCounter <= 0)
                    {
                        RunSendServerLockMessage(LockMessageType.Unlock);
                    }
                }
            }

            if (sendLockMessaveCounter > 0)
            {
                sendLockMessaveCounter--;
            }
        }
        catch (System.Exception _exc)
        {
            Debug.LogError(string.Format("FraudManager.ProcessSendServerLockMessage() | {0}", _exc.Message));
        }
    }

    /// <summary>
    /// After ResetIsInited sets syncDateTime to MinValue, the result is a very large span.
    /// </summary>
    public TimeSpan CalcSpentTime()
    {
        return DateTimeOffset.Now - syncDateTime;
    }

    /// <summary>
    /// Plain concatenation with no separator added, so the configured base needs its own trailing
    /// slash.
    /// </summary>
    public static string BuildRequestUrlMain(string _phpFileName)
    {
        string url = string.Empty;
        url = StockManager.Instance.TimeServerUrlMain + _phpFileName;

        return url;
    }

    public string BuildRequestUrlReserve(string _phpFileName)
    {
        string url = string.Empty;
        url = StockManager.Instance.TimeServerUrlReserve + _phpFileName;

        return url;
    }

    /// <summary>
    /// Uses the server time, not the device clock. The first run only records the reference. After
    /// that, a new server date clears the daily counter, and a different month number clears
    /// fraudCounter.
    /// </summary>
    public void ResetFraudCounters()
    {
        try
        {
            if (isServerDateTimeInited && Singleton.Instance.IsGameDataManagerNotNull() && !Singleton.Instance.gameDataManager.isFraud)
            {
                if (Singleton.Instance.gameDataManager.fraudDayCounterLastReset == DateTime.MinValue)
                {
                    Singleton.Instance.gameDataManager.fraudDayCounterLastReset = serverDateTime;
                }
                else if (Singleton.Instance.gameDataManager.fraudDayCounterLastReset.Date != serverDateTime.Date)
                {
                    Singleton.Instance.gameDataManager.fraudDayCounterLastReset = serverDateTime;
                    Singleton.Instance.gameDataManager.fraudDayCounter = 0;
                }

                if (Singleton.Instance.gameDataManager.fraudLastMonthAmnesty == DateTime.MinValue)
                {
                    Singleton.Instance.gameDataManager.fraudLastMonthAmnesty = serverDateTime;
                }
                else if (Singleton.Instance.gameDataManager.fraudLastMonthAmnesty.Month != serverDateTime.Month)
                {
                    Singleton.Instance.gameDataManager.fraudLastMonthAmnesty = serverDateTime;
                    Singleton.Instance.gameDataManager.fraudCounter = 0;
                }
            }
        }
        catch (System.Exception _exc)
        {
            Debug.LogError(string.Format("FraudManager.ResetFraudCounters() | {0}", _exc.Message));
        }
    }

    /// <summary>
    /// True only when the feature is on, the game data is loaded and the player is flagged.
    /// </summary>
    public static bool IsPlayerBanned
    {
        get
        {
            bool isPlayerBanned = false;

            if (StockManager.Instance.UseFraundManagerV2 && Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.isFraud)
            {
                isPlayerBanned = true;
            }

            return isPlayerBanned;
        }
    }
    #endregion
}
