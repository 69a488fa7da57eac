using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SocialPlatforms;


[Serializable]
public class GameDataManager: AbstractDataSaveManager
{
    #region Консты

    public const int VERSION_1 = 1;
    public const int VERSION_2 = 2;
    public const int VERSION_3 = 3;
    public const int VERSION_4 = 4;
    public const int VERSION_5 = 5;
    public const int VERSION_6 = 6;
    public const int VERSION_7 = 7;
    public const int VERSION_8 = 8;
    public const int VERSION_9 = 9;
    public const int VERSION_10 = 10;
    public const int VERSION_11 = 11;
    public const int VERSION_12 = 12;
    public const int VERSION_13 = 13;
    public const int VERSION_14 = 14;
    public const int VERSION_15 = 15;
    public const int VERSION_16 = 16;
    public const int VERSION_17 = 17; // Поля для работы фрода
    public const int VERSION_18 = 18; // Добавил два поля для fraudDayCounter валидации и счетчиков решения демона
    public const int VERSION_19 = 19; // Добавил поле для индикатора падения славы завода
    public const int VERSION_20 = 20; // Зарплата по Москве, менять поле для определения запуска в первый день нового месяца
    public const int VERSION_21 = 21; // Добавил поля для рэйтинговой системы
    public const string BKP_FOLDER_NAME = "BkpSave";
    public const string DUBLE_BKP_FOLDER_NAME = "DubleBkpSave";
    public const string NATIVE_BKP_FOLDER_NAME = "NativeBkpFolder";

    public const string DATAFILENAME = "GameDataManager";

    public const string DEFAULT_WORKSHOP_NAME = "Основной цех";
    public const string DEFAULT_WORKSHOP_ID = "1";
    public const int DEFAULT_STORE_TILE_COUNT_MATERIALS = 1;
    public const int DEFAULT_STORE_TILE_COUNT_MACHINES = 1;
    public const float PRODUCTION_RESEARCH_SPEED_FACTOR = 0f;

    #endregion

    #region Исследования

    public float researchDefectFactor          = 0f;
    public float productionResearchSpeedFactor = PRODUCTION_RESEARCH_SPEED_FACTOR;// это фактор производительности работников и станков от исследований челиков и инженеров
    public float repairResearchSpreedFactor    = 00f;
    public float researchDegradationFactor     = 1f;     // это фактор деградации станков от исследований ремонтников
    public float improvementResearchFactor       = 0f;      // это фактор обновления станка
    
    #endregion

    #region Данные общие для всего завода

    public List<WorkshopState>  workshopList           = new List<WorkshopState>();
    public List<ManState>       workersOutsideList     = new List<ManState>();
    public List<MaterialStoreCellState>                materialStoreList = new List<MaterialStoreCellState>();
    public List<MachineStoreCellState>                 machineStoreList  = new List<MachineStoreCellState>();
    public List<OrderActiveState>   orderActiveList    = new List<OrderActiveState>();
    public List<string>             orderDoneList      = new List<string>();
    public int                      doneOrderCounter   = 0;
    public List<PlayersTargetState> playersTargetList  = new List<PlayersTargetState>();

    public string                   curWorkshopId          = DEFAULT_WORKSHOP_ID;
    public List<ResearchState>      researchList           = new List<ResearchState>();
    public int                      researchStoreFactor    = 1;    
    public List<MachineDescription.KindOfMachine> availableKindsOfMachine = new List<MachineDescription.KindOfMachine>();

    public DateTime lastUpdateTick  = DateTime.Now;
    public PlayerState playerState  = new PlayerState();
    public List<string> messageQueue = new List<string>();
    public List<OrderDoneState> orderDoneMessageQueue = new List<OrderDoneState>();
    public Dictionary<PlayersTargetState, PlayersTargetState.MessageType>  playersTargetMessageQueue       = new Dictionary<PlayersTargetState, PlayersTargetState.MessageType>();
    public bool educationIsActive                  = true;
    // Менеджер подсказок
    public PlayersTargetHintManager hintManager    = new PlayersTargetHintManager();
    public DateTime  feedbackLater                 = DateTime.MinValue;
    // награда за каждый вход в игру
    public EveryDayRewardState everyDayRewardState = new EveryDayRewardState();
    public bool isFirstRun                         = true;
    public DateTime lastSalaryPaymentDateTime      = HRManager.InitGetCurretSalaryPaymentDateTime();

    public bool botButtonsInfoShown                = false;
    public bool repairButtonInfoShown              = false;
    public bool fullDegradationMachineInfoShown    = false;

    public long gameNum                            = 0;
    public DateTime saveDateTime                   = DateTime.Now;
    public int wsCounterMessage                    = 0;
    public SpecOfferManager specOfferManager       = new SpecOfferManager(DEFAULT_WORKSHOP_ID);
    public bool isVersion_1_1                      = false;
    public int currentVersion                      = -1;
    public DateTime gameDateTime                   = DateTime.MinValue;
    public List<String> ordersStopList             = new List<string>();
    

    #region Зарплата

    public bool workerSalaryIsPayd                 = false;
    public bool engineerSalaryIsPayd               = false;
    public bool repairerSalaryIsPayd               = false;
    public bool paySalaryAllIsDone                 = false;
    public bool wsTileListIsClear                  = false;

    /// <summary>
    /// Журнал заработных плат работников
    /// </summary>
    public List<SalaryLog> salaryLogList           = new List<SalaryLog>();

    #endregion

    #region Сущности для логики и переиспользования понятий завода в различных местах

    // Общее состояние фабрики
    public FactoryState factoryState                                      = new FactoryState();
    // Менеджер для слежения за записью статистики в массивы
    public FactoryStatsManager factoryStatsManager                        = new FactoryStatsManager();
    // Карточки заказов для продажи, но выполненные
    public List<OrderCard> orderCardList                                  = new List<OrderCard>();

    #endregion

    #region Даты для валидности дат времени играка и осуществления контроля фрода

    // Время в прошлом на устройстве ограниченное у часов с помошью SAFE DATE TIME
    // Если время перемещается в прошлое или фрод со временем сервера и все такое, то тогда значение
    // lastFraudCheckServerTime снимается фиксированное, а не устанавливается то, которое без учета фрода
    // Link : http://developer.android.com/reference/android/os/SystemClock.html#currentTimeMillis%28%29

    public DateTimeOffset lastFraudCheckDateTimeLess      = DateTimeOffset.MinValue; 

    // Текущее время на сервере, с которого производится валидациия ПОСЛЕ ПОЛУЧЕНИЯ ИНФОРМАЦИИ С СЕРВЕРА
    // Тут важно подтягивание на сервере времени, которое доступно при проверке лицензии, для контроля фрода
    // После такой проверки устанавливается время lastFraudCheckDateTimeServer. Начиная с момента установки
    // отчет по режиму фрода идет только по времени lastFraudCheckServerTime, которое не может быть 
    // подправлено, а только исчислится
    // Link : http://developer.android.com/reference/android/os/SystemClock.html#currentTimeMillis%28%29

    public DateTime lastFraudCheckDateTimeServer          = DateTime.MinValue;

    // Дата создания платежных сообщений. Нужно для того, чтобы старые сообщения с аукциона, сообщения с не верным
    // содержимым между покупкой в гугле и апстоном, ранее созданные отсеивались
    public DateTime lastFraudDateTime                     = DateTime.MinValue;

    // Сдвиг устройства
    public double fraudTimeDiff                           = 0;

    // Значения фрода
    public int fraudDayCounter                            = 0;
    public int fraudCounter                               = 0;

    // Произошла попытка фрода, по которой ничего не предпринимается, если счетчик trackCounter вышел за определенное число
    public bool isFraud                                   = false;

    // Был ли выполнен первый расчет разницы во времени
    public bool isFraudTimeDiffInited                     = false;
    
    // Получена разница DateTimeOffset.Now на сервере и на устройстве и эта разница учитывается в расчете суммы
    // зарплаты по отделам из-за того, что может не получится засечь начало нового дня
    public bool fraudSalaryTimeInited                     = false;

    // Когда произошла последняя проверка фрода на устройстве с тегом 24h Less
    public DateTimeOffset deviceDateTimeOffset = DateTimeOffset.Now;

    // Когда отправлялось последнее сообщение об фроде
    public DateTime lockMessageSendTime                     = DateTime.MinValue;

    // Запись о фроде, если он произошел
    public List<FraudLog> fraudLogList                      = new List<FraudLog>();

    // Время сбрасывания fraudDayCounter, чтобы не делать это так часто
    public DateTime fraudDayCounterLastReset                = DateTime.MinValue;

    // Амнистия по фроду, она раз в полчаса описывается не активнымы фродами
    public DateTime fraudLastMonthAmnesty                   = DateTime.MinValue;

    #endregion

    #region Поля IAP

    public IAPLog iapLog                                    = new IAPLog();

    #endregion

    #region Поля для рейтинга
    /// <summary>
    /// Количество разрешений запрашиваемых на пользование рекламой в день для получения денег/золота
    /// </summary>
    public int rewardedAdvertDayCounter      = 0;

    /// <summary>
    /// Количество разрешений запрашиваемых на пользование рекламой в день для получения денег
    /// </summary>
    public int rewardedAdvertDayCounterRub   = 0;

    /// <summary>
    /// Количество разрешений запрашиваемых на пользование рекламой в день для получения золота
    /// </summary>
    public int rewardedAdvertDayCounterGold  = 0;

    /// <summary>
    /// Системный параметр о факте показа сообщения об индикаторе падения славы на фабрике
    /// </summary>
    public float factoryFameAlarm            = 25;

    /// <summary>
    /// Флаг для определения был ли работяга со стажем, до того как добавили обучение v.1.1
    /// </summary>
    public bool machineWindowOrderHintShown = false;

    /// <summary>
    /// Флаг для определения был ли работяга со стажем, до того как добавили обучение v.1.1
    /// </summary>
    public bool isOldPlayerV11                  = false;
    /// <summary>
    /// Флаг для определения доступности сообщения о факторе деградации станка
    /// </summary>
    public bool isFullDegradationInited_v_1_1   = false;

    /// <summary>
    /// Флаг для открытия вкладки отображения параметра Слава Фабрики на информационной панели фабрики
    /// </summary>
    public bool isFactoryFameUnlocked           = false; // - Слава фабрики

    /// <summary>
    /// Флаг для открытия вкладки отображения параметра Статус на информационной панели фабрики
    /// </summary>
    public bool isFactoryTechnologyUnlocked     = false; // - Статус компании

    /// <summary>
    /// Флаг для открытия вкладки отображения параметра Сотрудники на информационной панели фабрики
    /// </summary>
    public bool isFactoryEmplsUnlocked          = false; // - Сотрудники

    /// <summary>
    /// Флаг для открытия вкладки отображения параметра X1 производительность станка
    /// </summary>
    public bool isMachineImprovementUnlocked    = false; // - X1 производительность станка

    /// <summary>
    /// Флаг для определения пройдено ли обучения по Фабрики по индикатору слава фабрики
    /// </summary>
    public bool isFactoryFameEduDone            = false;

    /// <summary>
    /// Флаг для определения пройдено ли обучения по Фабрики по индикатору статус
    /// </summary>
    public bool isFactoryTechnologyEduDone      = false;

    /// <summary>
    /// Флаг для определения пройдено ли обучения по Фабрики по индикатору Сотрудники
    /// </summary>
    public bool isFactoryEmplsEduDone           = false;

    /// <summary>
    /// Флаг для определения пройдено ли обучения по производительности карточки станка
    /// </summary>
    public bool isMachineImprovementDone        = false;
    
    /// <summary>
    /// Флаг для определения того была ли выдана награда игроку для версии 1.1.0
    /// </summary>
    public bool isV11EduMoneyGot                = false;

    #region Поля для рейтинга

    /// <summary>
    /// Рейтинговое значение эффективности
    /// </summary>
    public Int32 efficiencyRatingValue = 0;

    /// <summary>
    /// Рейтинговое значение прибили в рублях
    /// </summary>
    public Int32 profitRubRatingValue = 0;

    /// <summary>
    /// Рейтинговое значение прибили в золоте
    /// </summary>
    public Int32 profitGoldRatingValue = 0;

    /// <summary>
    /// Момент времени последнего запроса на смену имени
    /// </summary>
    public DateTime lastPlayerNameChangeRequest = DateTime.MinValue;

    /// <summary>
    /// Последний момент времени запроса рейтингов игрока
    /// </summary>
    public DateTime lastGetPlayerRatingValuesRequest = DateTime.MinValue;

    /// <summary>
    /// Разница рейтингового значения эффективности
    /// </summary>
    public Int32 efficiencyRatingDiff = 0;

    /// <summary>
    /// Разница рейтингового значения прибили в рублях
    /// </summary>
    public Int32 profitRubRatingDiff = 0;

    /// <summary>
    /// Разница рейтингового значения прибили в рублях
    /// </summary>
    public Int32 profitGoldRatingDiff = 0;

    /// <summary>
    /// Баны рейтинга
    /// </summary>
    public Boolean isRatingBanned = false;

    /// <summary>
    /// Время для последующего получения нового уровня
    /// </summary>
    public Double ratingLevelTime = 0;

    /// <summary>
    /// Время начала игры для того, чтобы вычислить время для рейтингового параметра уровня
    /// </summary>
    public DateTime startGame = DateTime.MinValue;

    #endregion

    #endregion



    #endregion

    public GameDataManager()
    {
        if (materialStoreList.Count == 0)
        {
            // Первый запуск, добавим склады
            for (int i = 1; i <= DEFAULT_STORE_TILE_COUNT_MATERIALS; i++)
            {
                MaterialStoreCellState toMaterial = EnlargerDescriptionMaterial.EmptyStoreCellState();
                materialStoreList.Add(toMaterial);
            }
        }

        if (machineStoreList.Count == 0)
        {
            // Первый запуск, добавим склады
            for (int i = 1; i <= DEFAULT_STORE_TILE_COUNT_MACHINES; i++)
            {
                MachineStoreCellState toMachine = EnlargerDescriptionMachine.EmptyStoreCellState();
                machineStoreList.Add(toMachine);
            }
        }
    }

    #region Обертки

    public string GameDateTimeStr
    {
        get { return SettingManager.DateTime2Str(gameDateTime); }
        set { gameDateTime = SettingManager.Str2DateTime(value); }
    }
    #endregion

    #region GetSet

    /// <summary>
    /// Журнал зарплат начисленный по отделам
    /// </summary>
    public List<SalaryLog> SalaryLogList
    {
        get
        {
            if (salaryLogList == null)
            {
                salaryLogList = new List<SalaryLog>();
            }
            
            return salaryLogList;
        }        
    }

    /// <summary>
    /// Журнал фрода
    /// </summary>
    public List<FraudLog> FraudLogList
    {
        get
        {
            if (fraudLogList == null)
            {
                fraudLogList = new List<FraudLog>();
            }

            return fraudLogList;
        }
    }

    #endregion

    #region Переопределяем базовые методы

    public override String DataFileName()
    {
        return DATAFILENAME;
    }


    public String GetNextWorkshopId()
    {
        // Return как есть, быстрее
        return Singleton.Int2Str( Singleton.Instance.gameDataManager.workshopList.Count + 1 );
    }

    public void InitDefault()
    {
        if (workshopList.Count == 0)
        {
            // Добавляем "основной цех" как первый цех
            workshopList.Add(new WorkshopState(DEFAULT_WORKSHOP_ID,WorkshopDescription.Type.DefaultWorkshop));
        }

        if (availableKindsOfMachine.Count == 0)
        {
            availableKindsOfMachine.Add(MachineDescription.KindOfMachine.Turning);
            availableKindsOfMachine.Add(MachineDescription.KindOfMachine.Milling);
            availableKindsOfMachine.Add(MachineDescription.KindOfMachine.FlatGrinding);
            availableKindsOfMachine.Add(MachineDescription.KindOfMachine.Drilling);
            availableKindsOfMachine.Add(MachineDescription.KindOfMachine.RoundGrinding);
        }

    } // <- end of InitDefault

    public void ResortMaterialStoreList()
    {

        Singleton.Instance.gameDataManager.materialStoreList.Sort(delegate(MaterialStoreCellState _a, MaterialStoreCellState _b)
        {

            if (_a.materialType == _b.materialType)
            {
                return 0;
            }

            if (_a.materialType < _b.materialType)
            {
                return 1;
            }

            return -1;
        });

    }

    public void ResortMachineStoreList()
    {
        Singleton.Instance.gameDataManager.machineStoreList.Sort(delegate(MachineStoreCellState _a, MachineStoreCellState _b)
        {
            
            if (_a.typeOfMachine == _b.typeOfMachine)
            {
                return 0;
            }
            
            if (_a.typeOfMachine < _b.typeOfMachine)
            {
                return 1;
            }
            
            return -1;
        });
    }
    

    public static string nativePathStored = string.Empty;

    /// <summary>
    /// Находит и возвращает путь к папки доступа для операционной системы, на которой запущена игра.
    /// В случае если путь не был найден, то метод возвращает пустую строку
    /// </summary>
    /// <returns>The path native.</returns>
    public static String GetPathNative()
    {
        string path = string.Empty;

        #if !UNITY_EDITOR && UNITY_ANDROID
        path = nativePathStored;
       
        try
        {
            if (!StrIsNull(path) && Directory.Exists(path))
            {
                return path;
            }

            IntPtr contextWrapperClass = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr contextWrapperGetFilesDirMethod = AndroidJNIHelper.GetMethodID(contextWrapperClass, "getFilesDir", "()Ljava/io/File;");
            using (AndroidJavaClass contextClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject contextJavaObject = contextClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                IntPtr filesDirObject = AndroidJNI.CallObjectMethod(contextJavaObject.GetRawObject(), contextWrapperGetFilesDirMethod, new jvalue[0]);
                IntPtr fileClass = AndroidJNI.FindClass("java/io/File");
                IntPtr fileGetAbsolutePathMethod = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");
                path = AndroidJNI.CallStringMethod(filesDirObject, fileGetAbsolutePathMethod, new jvalue[0]);
                if (!StrIsNull(path) && Directory.Exists(path))
                {
                    Debug.Log("Got internal path: " + path);
                }
                else
                {
                    Debug.LogError("GetPathNative - PATH WAS NOT FOUND <" + path + ">");
                }

            } // <- using

            nativePathStored = path;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
        #endif
        
        return path;
    } // <- end of GetPathNative
    
    /// <summary>
    /// Копирует файл с сохранением из одной папки в другую
    /// </summary>
    /// <param name="_oldFile">Полный путь файла источника</param>
    /// <param name="_newFile">Полный путь файла приемника</param>
    /// <param name="_newPath">Папка приемника</param>
    /// <param name="_makeBkp">Делать ли удаление старого файла с созданием бекапа</param>
    /// <param name="_oldPath">Если бекап делается, то нужно будет очистить старую папку, 
    // из-за удаления старого файла сохранения</param>
    protected void CopyDataFile(String _oldFile, 
                                String _newFile, String _newPath,
                                Boolean _makeBkp = false, String _oldPath = "")
    {
        if (!File.Exists(_newFile) && File.Exists(_oldFile))
        {
            if (!Directory.Exists(_newPath))
            {
                Directory.CreateDirectory(_newPath);
            }

            File.Copy(_oldFile, _newFile);
            if (_makeBkp && _oldPath != string.Empty)
            {
                // При удалении создадим папку БКП, если её нету и положим файл 
                // быть может он потом понадобится
                String delBkpFolder = _oldPath + @"/MoveBkp";
                if (!Directory.Exists(delBkpFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(delBkpFolder);                      
                    }
                    catch
                    {
                        UnityEngine.Debug.LogError(String.Format("Ошибка создания каталога {0}",delBkpFolder));
                    }
                }
                
                File.Copy(_oldFile, delBkpFolder + @"/" + GetType().Name + "__0001.dat", true);
            }

            if (File.Exists(_newFile))
            {
                File.Delete(_oldFile);
            }
        }
    } // <- end of CopyDataFile

    protected void CopySavedData2NewFolder(String _oldPath, String _newPath)
    {
        String oldPersPath = persistentDataPath;
        
        persistentDataPath = _oldPath;
        String oldFile = FullDataFileName();
        String oldFileBkp = FullDataFileNameBkp();
        String oldFileDubleBkp = FullDataFileNameDubleBkp();
        String oldPath = persistentDataPath;

        persistentDataPath = _newPath;
        String newFile = FullDataFileName();
        String newFileBkp = FullDataFileNameBkp();
        String newFileDubleBkp = FullDataFileNameDubleBkp();
        String newPath = persistentDataPath;
        
        String newBkpFolder = FolderBkp();
        String newDubleBkpFolder = FolderDubleBkp();
        
        persistentDataPath = oldPersPath;
        
        // Старое сохранения не перемещает, если существуют старый и новый файлы
        // Если существует сохранения в новой папке, ты мы игнорируем сохранения в старой папке,
        // если таковое есть, поэтому не будет перезаписи сохранения.
        // Если же файла в новой папке нет, то перемещаем файл из старой в новую

        // Перемещение файла сохранения выполняется так, если файла в новой папке нет, но 
        // есть файл в старой, то становимся вместо нового файла старый, а старый удаляем с папки
        CopyDataFile(oldFile, newFile, newPath, true, oldPath);
        
        // бекапы копируем в любой случай, даже если сохранение есть, так как зная контору
        // бекапы не побьются как сохранения и не будут восстановлены при удалении старого сохранения
        CopyDataFile(oldFileBkp, newFileBkp, newBkpFolder);
        CopyDataFile(oldFileDubleBkp, newFileDubleBkp, newDubleBkpFolder);

    } // <- end of CopySavedData2NewFolder

    public void ValidateSaveData()
    {
        try
        {
            String inFolder = GetSaveDirectory();
            Boolean showError = false;
            String dopInfo = String.Empty;
            String errPoint = string.Empty;
            Boolean needCopy = false;
            
            // Запись сохранения производится только в папку сгенерированную ранее, так как если 
            // установлен путь, то сохранения УЖЕ скопированы в эту папку, но, если ApplDatPath по-прежнему
            // заполнена, не будем  пытаться найти файлы сохранения, а просто будем затирать и создавать
            // новые сохранения целиком. Дополнительно проверяем на наличие директорию и создаем её, при
            // необходимости

            if (StrIsNull(inFolder))
            {
                // Совсем все плохо?
		        showError = true;
                
                // Если не получилась сгенерировать папка из Windows, то это означает что система не
                // ответила папкой. В таком случае откатываемся к старому генерированию папки и возвращению
                // сохранения по нему
                // Генерирование "старой" папки это суть извращение метода GetPath из FileSaveDataManager,
                // который был потерян, но использовался в старых версиях прожки
                if (!StrIsNull(SettingManager.ApplDataPath) && Directory.Exists(SettingManager.ApplDataPath) )
                {
                    persistentDataPath = SettingManager.ApplDataPath;
                    dopInfo += String.Format("Сгенерированный путь <{0}> пустой. Работаем по старому пути.", inFolder);
                    errPoint = "_K1_";
                }
                else
                {
                    // Нету даже старого сохранения, поэтому пробуем нативный путь,
                    // то есть GetPathNative
                    String nativePath = GetPathNative();
                    if (Directory.Exists(nativePath))
                    {
                        AbstractDataSaveManager.persistentDataPath = nativePath;
                        needCopy = true;
                        dopInfo += String.Format("Сгенерированный путь <{0}> пустой. " 
                            + "Старый путь <{1}> не заполнен. Нативный путь <{2}> найден", inFolder, SettingManager.ApplDataPath, nativePath);
                        errPoint = "_K2_";
                    }
                    else
                    {
                        dopInfo += String.Format("Сгенерированный путь <{0}> пустой. " 
                            + "Старый путь <{1}> не заполнен. Нативный путь <{2}> НЕ НАЙДЕН", inFolder, SettingManager.ApplDataPath, nativePath);
                        errPoint = "_K3_";
                    }                    
                }
            } 
            else
            {
                if ( !StrIsNull(SettingManager.ApplDataPath) && SettingManager.ApplDataPath != inFolder ) 
                {
                    // Тут мы идем читать данные по старой папке
                    showError = true;
                    if (Directory.Exists(SettingManager.ApplDataPath))
                    {
                        // Сохранения присутствуют в старой папке, заполненной в прошлом
                        // Переносим сохранение в новое место. Если сохранение в новом месте уже есть
                        // то затираем старые данные сохранения в старой папке (бывает что остались сохранения
                        // при удалении игры). Инит идет по новой папке, так как инит.сихронизации уже
                        // перенесли данные в новую папку, если данные сохранения в ней были
                        
                        // Переносим сохранения в новое место, без разницы есть ли сохранения там
                        // или нет. Смысла билетать все сохранения, экономить скорость работы фонового
                        // потока нет, так как все потом потеряется при чистке папки сохранения старой
                        if (Directory.Exists(inFolder))
                        {
                            CopySavedData2NewFolder(SettingManager.ApplDataPath, inFolder);
                            AbstractDataSaveManager.persistentDataPath = inFolder;
                            needCopy = true;
                            dopInfo += String.Format("Пути не равны. Старый путь заполнен и существует и новый тоже.");
                            errPoint = "_K4_";
                        }
                        else
                        {
                            // Данные сохранения считываем из старой папки, так как сохранения по новой
                            // папке не найдены, но и в новой папке данных нет. Инит сихронизации создаст все
                            // в случае необходимости
                            AbstractDataSaveManager.persistentDataPath = SettingManager.ApplDataPath;
                            dopInfo += String.Format("Пути не равны. Старый путь заполнен и существует а новый НЕ СУЩЕСТВУЕТ.");
                            errPoint = "_K5_";
                        }
                    }
                    else
                    {
                        // Тут все грустно, так как старых файлов нет, но есль новые, а это означает, что сохранения
                        // уже проинитили и читать небоходимо по новой папке, но в случае когда
                        // новых файлов с сохранениями нет, то нужно читать по нативному GetPathNative
                        // Нативный путь это внутренний путь внутри приложения.

                        // Если нету файла сохранения, то по сути папка может быть пустая. Заново её создавать
                        // в случае самого запуска игры смысл есть, а в случае если вернулись из фона, то смысла мало
                        if (Directory.Exists(inFolder))
                        {
                            AbstractDataSaveManager.persistentDataPath = inFolder;
                            needCopy = true;
                         
                            if (File.Exists(FullDataFileName()))
                            {
                                // Сохранения есть и читаем из сгенерированной папки, ошибку отсылать
                                // не будем
                                showError = false;
                            } 
                            else
                            {
                                dopInfo += String.Format("Пути не равны. Старый путь заполнен и НЕ СУЩЕСТВУЕТ и новый существует НО СОХРАНЯЛКИ НЕТ.");
                                errPoint = "_K6_";
                            }                        
                        }
                        else
                        {
                            // Оба пути пустые, читаем из нативного
                            String nativePath = GetPathNative();
                            if (Directory.Exists(nativePath))
                            {
                                AbstractDataSaveManager.persistentDataPath = nativePath;
                                needCopy = true;
                                dopInfo += String.Format("Пути не равны. Старый путь заполнен и НЕ СУЩЕСТВУЕТ и новый НЕ СУЩЕСТВУЕТ, но существует нативный <{0}>.", nativePath);
                                errPoint = "_K7_";
                            }
                            else
                            {
                                dopInfo += String.Format("Пути не равны. Старый путь заполнен и НЕ СУЩЕСТВУЕТ и новый НЕ СУЩЕСТВУЕТ и нативный НЕ СУЩЕСТВУЕТ <{0}>.", nativePath);
                                errPoint = "_K8_";
                            }
                        }
                    }
                }
                else
                {
                    // На этом старом пути сохранений уже нет
                    if (Directory.Exists(inFolder))
                    {
                        AbstractDataSaveManager.persistentDataPath = inFolder;
                        needCopy = true;
                    }
                    else
                    {
                        // А сухой остаток каков? А таков... На Андроидах плохо где-то пути пустые 
                        // и пути сохранения отданные становятся пустыми
                        // а сохранения пишутся в дефолтную папку со странным названием. Будем читать
                        // по старому пути, а дальше посмотрим всего отловить нельзя. Восстановление из нативки
                        // выполняется ниже, там серьезные вещи делаются. Тут только оперативные
                        showError = true;
                        String nativePath = GetPathNative();
                        if (Directory.Exists(nativePath))
                        {
                            AbstractDataSaveManager.persistentDataPath = nativePath;
                            needCopy = true;
                            dopInfo += String.Format("Новый путь не пустой. Новый путь не найден. Но существует нативный путь <{0}>", nativePath);
                            errPoint = "_K9_";
                        }
                        else
                        {
                            dopInfo += String.Format("Новый путь не пустой. Новый путь не найден. Нативный путь НЕ СУЩЕСТВУЕТ <{0}>", nativePath);
                            errPoint = "_K10_";
                        }
                    }
                }
            }
            
            // Иногда путь к сохранению становится пустым и сохранения пишутся в дефолтную папку.
            // Ошибки пишутся в InfoPanel, поэтому оповестим
            if (showError == true) 
            {
                InfoPanelController.Instance().SendPathError(SettingManager.ApplDataPath, inFolder, dopInfo, errPoint);
            }
            
            if (needCopy == true)
            {
                SettingManager.ApplDataPath = AbstractDataSaveManager.persistentDataPath;
            }
            
        }
        catch (Exception ex)
        {
            AbstractDataSaveManager.persistentDataPath = string.Empty;
            UnityEngine.Debug.LogError(String.Format ("GameDataManager.ValidateSaveData() {0}", ex.Message) );
            InfoPanelController.Instance().SendPathError(SettingManager.ApplDataPath,
                "Неизвестно", 
                String.Format("Ошибка проверки пути {0}", ex.Message), 
                "_K11_");
        }        
    } // <- end of ValidateSaveData

    /// <summary>
    /// Путь для файла бекап
    /// </summary>
    /// <returns>The bkp path.</returns>
    public String NativeBkpPath()
    {
        return GetPathNative() + @"/" + NATIVE_BKP_FOLDER_NAME;
    }

    /// <summary>
    /// Имя файла нативного бекапа
    /// </summary>
    /// <returns>The file name.</returns>
    public String NativeBkpFileName(String _nativeBkpPath)
    {
        return _nativeBkpPath + @"/" + GetType().Name + "__0001.dat";
    }

    /// <summary>
    /// Копирует данные из формируемого бекапа в нативную папку
    /// </summary>
    public void CopySaveToNative()
    {
        try
        {
            if (File.Exists(FullDataFileName()))
            {
                String nativeSaveFolder = NativeBkpPath();
                if (Directory.Exists(GetPathNative()))
                {
                    if (!Directory.Exists(nativeSaveFolder))
                    {
                        Directory.CreateDirectory(nativeSaveFolder);
                    }
                    // Копируем только в случае существования файла сохранения
                    File.Copy(FullDataFileName(), NativeBkpFileName(nativeSaveFolder), true);
                }
            }
        }
        catch(Exception ex) 
        {
            UnityEngine.Debug.LogError(String.Format("GameDataManager.CopySaveToNative() {0}", ex.Message));
        }
    } // <- end of CopySaveToNative

    /// <summary>
    /// Восстанавливает сохранение из нативного бекапа
    /// </summary>
    public void RestoreSaveFromNativeBkp()
    {
        try
        {
            if (!File.Exists(FullDataFileName()) 
                && !Singleton.IsFirstRunGame 
                && !Singleton.isStartNewGame)
            {
                // Файла сохранения нету, но игра была запущена не первым запуском
                // Не забываем ствить проверку на запуск новой игры, там надо затирать файл сохранения
                String path = NativeBkpPath();
                if (File.Exists(NativeBkpFileName(path)))
                {
                    // И к тому же есть нативный бекап, будем его грузить к нам в сохранения
                    File.Copy(NativeBkpFileName(path), FullDataFileName());
                    
                    // Уведомим об восстановлении
                    if (File.Exists(FullDataFileName()))
                    {
                        InfoPanelController.Instance().SendPathError(String.Empty,
                                                                    FullDataFileName(), 
                                                                    String.Format("Сохранение востановлено из нативного бекапа"),
                                                                    "_K13_");
                    }
                
                }
            }
        }
        catch (Exception ex)
        {
            try
            {
                UnityEngine.Debug.LogError(String.Format("GameDataManager.RestoreSaveFromNativeBkp() {0}", ex.Message));
                InfoPanelController.Instance().SendPathError(String.Empty,
                                                                FullDataFileName(), 
                                                                String.Format("Ошибка восстановления из нативного бекапа {0}", ex.Message),
                                                             "_K14_");
            }
            catch
            {

            }
        }
    } // <- end of CopySaveToNative

    /// <summary>
    /// Удаляет нативный бекап
    /// </summary>
    public void DeleteNativeBkp()
    {
        try
        {
            String path = NativeBkpPath();
            if (File.Exists(NativeBkpFileName(path)))
            {
                File.Delete(NativeBkpFileName(path));
            }
        } 
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(String.Format("GameDataManager.DeleteNativeBkp() {0}", ex.Message));
        }
    }
    
    public override void Load()
    {
        Boolean result = false;

        // Попытки получить gameDataManager c PlayerPrefs
        if (PlayerPrefs.HasKey(PREFSKEY_GAMEDATA))
        {
            try
            {
                String prefsData = PlayerPrefs.GetString(PREFSKEY_GAMEDATA);
                if (!StrIsNull(prefsData))
                {
                    BinaryFormatter bf = ConstructBinaryFormatter();
                    MemoryStream ms = new MemoryStream(Convert.FromBase64String(prefsData));
                    object fromPrefs = bf.Deserialize(ms);
                    if (fromPrefs != null)
                    {
                        // Иницим поля
                        foreach (FieldInfo fi in fromPrefs.GetType().GetFields())
                        {
                            if (!fi.IsLiteral && ThisHasField(fi))
                            {
                                fi.SetValue(this, fi.GetValue(fromPrefs));
                            }
                        }
                    }
                    result = true; // Загрузжены данны из преферсов
                }

            }
            catch (Exception ex)
            {
                result = false;
                try
                {
                    InfoPanelController.Instance().SendPathError(String.Empty,FullDataFileName(), 
                                                             String.Format("Ошибка загрузки сохранения из PlayerPrefs | {0}",ex.Message),"_K15_");
                }
                catch
                {

                }
                Debug.LogError(String.Format( "AbstractDataManager.Load() load from Prefs {0}", ex.Message)); 
            }
        } // <- end master of load from pref

        if (!result)
        {
            String oldFileDatePath = SettingManager.ApplDataPath;
            ValidateSaveData();

            // Проверка файла сохранения, возможно оно исчезло, а бекап на месте
            // Восстановление сохранения, если его нет по бекапу

            try
            {
                if (!File.Exists(FullDataFileName()) && File.Exists(FullDataFileNameBkp()))
                {
                    File.Copy(FullDataFileNameBkp(), FullDataFileName());
                }
            }
            catch (Exception ex)
            {
                // Ошибки игнорируем, было бы неплохо вывести ошибку, получается, что ошибка все равно проявит себя позже
                Debug.LogError(ex.Message);
            }
            
            RestoreSaveFromNativeBkp();
            
            FileStream fs = null;
            // Попытки загрузки с файла c использованием бекапа
            if (File.Exists( FullDataFileName() ) )
            {
                Boolean haveBkp = true;
                System.Object bkpData = null;
                try
                {
                    if (File.Exists(FullDataFileNameBkp()))
                    {
                        BinaryFormatter bfBkp = ConstructBinaryFormatter();
                        fs = File.Open(FullDataFileNameBkp(), FileMode.Open);
                        bkpData = bfBkp.Deserialize(fs);
                        fs.Close();
                    }
                    else
                    {
                        haveBkp = false;
                    }
                }
                catch
                {
                    try
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    catch
                    {

                    }
                    
                    haveBkp = false;
                }

                // Проверка основного файла | Первая попытка
                try
                {
                    BinaryFormatter bf = ConstructBinaryFormatter();
                    fs = File.Open(FullDataFileName(), FileMode.Open);
                    object data = bf.Deserialize(fs);
                    if (haveBkp)
                    {
                        GameDataManager dataMain = (GameDataManager)data;
                        GameDataManager dataBkp = (GameDataManager)bkpData;
                        // Теперь проверяем, если основной данны хуже чем в бекапе
                        // загружаем их
                        if (dataBkp.saveDateTime > dataMain.saveDateTime)
                        {
                            data = bkpData;
                        }

                    }

                    if (data != null)
                    {
                        // Иницим поля
                        foreach (FieldInfo fi in data.GetType().GetFields())
                        {
                            if (!fi.IsLiteral && ThisHasField(fi))
                            {
                                fi.SetValue(this, fi.GetValue(data));
                            }
                        }
                    }

                    fs.Close();
                }
                catch
                {
                    // Загрузка с основного файла провалилась
                    try
                    {
                        if ( fs != null)
                        {
                            fs.Close();
                        }
                    }
                    catch
                    {

                    }
                    
                    if (haveBkp)
                    {
                        try
                        {
                            
                            
                            if (bkpData != null)
                            {
                                // Иницим поля
                                foreach (FieldInfo fi in bkpData.GetType().GetFields())
                                {
                                    if (!fi.IsLiteral && ThisHasField(fi))
                                    {
                                        fi.SetValue(this, fi.GetValue(bkpData));
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Короче все достало, испульпуемся на бекап
                            LoadFromDubleBkp();
                        }

                    }
                    else
                    {
                        LoadFromDubleBkp();
                    }
                }
            }
            else
            {
                // Может быть такое, что сохранения для устройства не существует
                // Такое возможно, если используется облачка для устройств, у кого есть такая функция
                // Может быть и другая причина, но вероятность эьой причины маленькая
                // Но этот if не для всех, надо предусмотреть, что в случае когда игра запущена в первый раз
                // то эта ошибка действительно быть может и ничего страшного, но если нет, то это не тот
                // случай и отправлять сообщение об ошибке надо
                if (!Singleton.IsFirstRunGame && !Singleton.isStartNewGame)
                {
                    InfoPanelController.Instance().SendPathError(oldFileDatePath,FullDataFileName(), 
                        String.Format("Игра запущена не в первый раз, но файл сохранялки не найден."),"_K12_");
                }
            }
        } // <- end of first load
        
        // Убираем пустых рабочих вне цеха и сбрасываем у оставшихся признак нахождения в пути
        try
        {
            List<int> removeItems = new List<int>();
            for (int i = 0; i < workersOutsideList.Count; i++)
            {
                if (workersOutsideList[i] == null)
                {
                    removeItems.Add(i);
                }
            }
            
            removeItems.Reverse();
            foreach (int ind in removeItems)
            {
                workersOutsideList.RemoveAt(ind);
            }
            
            foreach (ManState man in workersOutsideList.FindAll(x => x.inTransit == true))
            {
                man.inTransit = false;
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(String.Format("GameDataManager.Load() цикл по рабочим внецеха {0}", ex.Message));
        }
        

        // Инициализация поля версий
        InitCurrentVersion();  

        SaveBkp();
        SaveDubleBkp();
    }

    public void DeleteSaves()
    {
        DirectoryInfo dir = new DirectoryInfo( GetSaveDirectory() );
        foreach( FileInfo file in dir.GetFiles() )
        {
            if (File.Exists(file.FullName))
            {
                File.Delete(file.FullName);
            }
        }
    }

    /// <summary>
    /// Валидация при использовании десериализации данных
    /// </summary>
    /// <param name="_context">Context.</param>
    [OnDeserialized]
    public void OnDeserialized( StreamingContext _context)
    {
        // Валидация на основании исходя версии системы, 
        if (currentVersion < VERSION_1)
        {
            // Первая версия, нужно проинициализировать массив историй
            specOfferManager  = new SpecOfferManager(DEFAULT_WORKSHOP_ID);
        }

        if (currentVersion < VERSION_2)
        {
            // Версия 2, у игорка время для напоминания 
            feedbackLater = DateTime.MinValue;
        }

        if (currentVersion < VERSION_3)
        {
            // Версия 3, награда за вход
            everyDayRewardState = new EveryDayRewardState();
        }

        if (currentVersion < VERSION_4)
        {
            // Версия 4, без обзора
            isFirstRun = true;
        }

        if (currentVersion < VERSION_5)
        {
            // Версия 5, дата время зарплаты
            lastSalaryPaymentDateTime = HRManager.GetCurretSalaryPaymentDateTime();
        }

        if (currentVersion < VERSION_6)
        {
            // Версия 6, дата время сохранения, 
            // чтобы выбрать из файла и бекапа последний, если файл не существует
            saveDateTime = DateTime.Now;
        }

        if (currentVersion < VERSION_7)
        {
            // Версия 7, счетчик рекламы на вход 
            rewardedAdvertDayCounter = 0;
        }

        if (currentVersion < VERSION_8)
        {
            // Версия 8, счетчик рекламы на вход 
            rewardedAdvertDayCounterRub = 0;
            rewardedAdvertDayCounterGold = 0;
        }

        if (currentVersion < VERSION_9)
        {
            // Версия 9
            botButtonsInfoShown = false;   // Флаг отображения высплывающей инфы о кнопочках бота
            repairButtonInfoShown = false; // Флаг отображения высплывающей инфы о кнопочке починки                      
            fullDegradationMachineInfoShown = false; // Флаг отображения высплывающей инфы о полной деградации станка
        }

        if (currentVersion < GameDataManager.VERSION_10)
        {
            // Версия 10
            wsTileListIsClear = false; // Флаг для очистки и перенастройки тайлов на складе под станки
        }

        if (currentVersion < VERSION_11)
        {
            // Версия 11, вторичные переменные lvl и ovA для PlayerState
            playerState.InitSecValues();
        }

        if (currentVersion < VERSION_12)
        {
            // Версия 12, вторичные переменные lvl и ovA для PlayerState
            // Причем у всех существующих пользователей gotFreeCoins ставится в ход показа
            // что подарочные монеты получил уже
            SettingManager.Instance.GetFreeCoinsWasShown = true;
        }

        if (currentVersion < VERSION_13)
        {
            // Версия 13, создаем поле с ординами и денежными выплатами, которые просто стоят и ничего не делают
            ordersStopList = new List<string>();
        }

        if (currentVersion < VERSION_14)
        {
            // Версия 14, создаем поле с ординами и денежными выплатами, которые просто стоят и ничего не делают
            // Теперь расчитать фактор обновления filter only
            InitImprovementResearchFactor();
        }

        if (currentVersion < VERSION_15)
        {
            // Версия 15. Создаем объекты для отображения статистики на новом табло завода
            if (factoryState == null)
            {
                factoryState = new FactoryState();
                factoryState.InitDefault();
            }
            
            if (factoryStatsManager == null)
            {
                factoryStatsManager = new FactoryStatsManager();
            }
        }

        if (currentVersion < VERSION_16)
        {
            // Версия 16. Создаем меючку - пометку о том, что игрок со стажем и для него обучение по версии 1.1
            // не будет показываться

            if (playerState != null && playerState.Lvl >= 3)
            {
                isOldPlayerV11 = true;
            }
        }
        
        if (currentVersion < VERSION_17)
        {
            // Версия 17. Доработка антифрода

            lastFraudCheckDateTimeLess        = DateTimeOffset.MinValue;
            lastFraudCheckDateTimeServer      = DateTime.MinValue;
            lastFraudDateTime                 = DateTime.MinValue;
            fraudTimeDiff                     = 0;
            fraudCounter                      = 0;
            isFraud                           = false;
            isFraudTimeDiffInited             = false;
            deviceDateTimeOffset              = DateTimeOffset.Now;
            lockMessageSendTime               = DateTime.MinValue;
            fraudSalaryTimeInited             = false;
        }

        if (orderCardList == null)
        {
            // Просто проивилизируем поле, оно слишком много триггерит, поэтому редко
            // будет соответствовать версии запуска игры
            orderCardList = new List<OrderCard>();
        }

        if (currentVersion < VERSION_18)
        {
            // Версия 18. Добавил два поля для fraudDayCounter валидации и счетчиков решения демона

            fraudDayCounter               = 0;                          // Значение суммарного фрода за день
            fraudDayCounterLastReset      = DateTime.MinValue;          // С какого момента накапливаются значения фрода
            fraudLastMonthAmnesty         = DateTime.MinValue;          // Время, когда была посследняя амнистия демона за фрод
            iapLog                        = new IAPLog();               // Запрос на покупки
        }

        if (currentVersion < VERSION_19)
        {
            // Версия 19. Добавил поле для индикатора падения славы на фабрике
            // используется для сообщения игроку о том, что слава фабрики упала
            factoryFameAlarm              = 25;
        }

        if (currentVersion < VERSION_20)
        {
            // Версия 20. Столичная зарплата

            lastSalaryPaymentDateTime = new DateTime(Singleton.CurrentDateTime.Year, Singleton.CurrentDateTime.Month, Singleton.CurrentDateTime.Day, HRManager.SALARY_TIME,0,0);
        }

        if (currentVersion < VERSION_21)
        {
            // Версия 21.  Рейтинга бах бах

            // Задаем врямя последнего запроса на смену имени пользователя в далекое прошлое
            lastPlayerNameChangeRequest       =  DateTime.MinValue;

            lastGetPlayerRatingValuesRequest  =  DateTime.MinValue;

            ratingLevelTime                   =  0;
            startGame                         =  DateTime.MinValue;
            isRatingBanned                    =  false;
        }

        #region Исследования

        if (factoryStatsManager != null)
        {
            if (factoryStatsManager.profitRubList == null || factoryStatsManager.profitRubList.Length != 30)
            {
                factoryStatsManager.profitRubList = new double[30];
            }

            if (factoryStatsManager.profitGoldList == null || factoryStatsManager.profitGoldList.Length != 30)
            {
                factoryStatsManager.profitGoldList = new double[30];
            }

            if (factoryStatsManager.spendRubList == null || factoryStatsManager.spendRubList.Length != 30)
            {
                factoryStatsManager.spendRubList = new double[30];
            }

            if (factoryStatsManager.spendGoldList == null || factoryStatsManager.spendGoldList.Length != 30)
            {
                factoryStatsManager.spendGoldList = new double[30];
            }

            if (factoryStatsManager.doneOrdersList == null || factoryStatsManager.doneOrdersList.Length != 30)
            {
                factoryStatsManager.doneOrdersList = new int[30];
            }
            
            if (factoryStatsManager.machineDegradationList == null || factoryStatsManager.machineDegradationList.Length != 30)
            {
                factoryStatsManager.machineDegradationList = new double[30];
            }
        }
        #endregion
        
    } // <- end of OnDeserialized

    /// <summary>
    /// Возвращает текущую версию приложения
    /// </summary>
    /// <returns>The version.</returns>
    public Int32 CurrentVersion()
    {
        return VERSION_21;
    }

    /// <summary>
    /// Инициализирует поле текущей версии
    /// </summary>
    public void InitCurrentVersion()
    {
        if (currentVersion <  CurrentVersion())
        {
            currentVersion = CurrentVersion();
        }
    }

    /// <summary>
    /// Сохраняет данные в файл.
    /// </summary>
    public override void Save()
    {
        GameManager.canSave = false;
        saveDateTime = DateTime.Now;
        base.Save();
        CopySaveToNative();
        GameManager.canSave = true;
    }

    #region Дубле бекап

    /// <summary>
    /// Каталог с бекапами сохранения
    /// </summary>
    /// <returns>The bkp.</returns>
    public String FolderBkp()
    {
        return GetSaveDirectory() + @"/" + BKP_FOLDER_NAME;
    }

    /// <summary>
    /// Получает полное имя файла бекапа
    /// </summary>
    public String FullDataFileNameBkp()
    {
        return FolderBkp() + @"/" + GetType().Name + "__0001.dat";
    }

    /// <summary>
    /// Сохраняет данные в файл бекап.
    public void SaveBkp()
    {
        try
        {
            if (!Directory.Exists(FolderBkp()))
            {
                Directory.CreateDirectory(FolderBkp());
            }

            saveDateTime = DateTime.Now;

            BinaryFormatter bf = ConstructBinaryFormatter();
            FileStream fs = File.Open(FullDataFileNameBkp(), FileMode.OpenOrCreate, FileAccess.Write);
            bf.Serialize(fs, this);
            fs.Close();
            SaveToPrefsFromFile(FullDataFileNameBkp());
        }
        catch
        {
            try
            {
                Debug.LogError("GameDataMaager.SaveBkp() error");
                if (File.Exists(FullDataFileNameBkp()))
                {
                    File.Delete(FullDataFileNameBkp());
                }
            }
            catch
            {
                
            }
        }
    }

    /// <summary>
    /// Удаляет данные в файл бекап.
    /// </summary>
    public void DeleteSavesBkp()
    {
        try
        {
            if (Directory.Exists(FolderBkp()))
            {
                DirectoryInfo dir = new DirectoryInfo(FolderBkp());
                foreach (FileInfo file in dir.GetFiles())
                {
                    if (File.Exists(file.FullName))
                    {
                        File.Delete(file.FullName);
                    }
                }
            }
        }
        catch
        {
            Debug.LogError("GameDataMaager.DeleteSavesDubleBkp() error");
        }
    }

    /// <summary>
    /// Каталог с дубле бекапами сохранения
    /// </summary>
    /// <returns>The bkp.</returns>
    public String FolderDubleBkp()
    {
        return GetSaveDirectory() + @"/" + DUBLE_BKP_FOLDER_NAME;
    }

    /// <summary>
    /// Получает полное имя файла дубле бекапа
    /// </summary>
    public String FullDataFileNameDubleBkp()
    {
        return FolderDubleBkp() + @"/" + GetType().Name + "__0001.dat";
    }

    /// <summary>
    /// Сохраняет данные в файл дубле бекап.
    public void SaveDubleBkp()
    {
        try
        {
            Directory.CreateDirectory(FolderDubleBkp());
            FileStream fs = File.Open(FullDataFileNameDubleBkp(), FileMode.Create, FileAccess.Write);
            ConstructBinaryFormatter().Serialize(fs, this);
            fs.Close();
        }
        catch
        {
            Debug.LogError("GameDataMaager.SaveDubleBkp() error");
        }
    }

    /// <summary>
    /// Удаляет данные в файл бекап.
    /// </summary>
    public void DeleteSavesDubleBkp()
    {
        try
        {
            if (Directory.Exists(FolderDubleBkp()))
            {
                DirectoryInfo dir = new DirectoryInfo(FolderDubleBkp());
                foreach (FileInfo file in dir.GetFiles())
                {
                    if (File.Exists(file.FullName))
                    {
                        File.Delete(file.FullName);
                    }
                }
            }
        }
        catch
        {
            Debug.LogError("GameDataMaager.DeleteSavesDubleBkp() error");
        }
    }
    
    /// <summary>
    /// Грузит из дубле бекапа всю инфу безусловно, надо загружать, потому что
    /// приложения слетели
    /// </summary>
    public void LoadFromDubleBkp()
    {
        FileStream fs = null;
        try
        {
            if (File.Exists(FullDataFileNameDubleBkp()))
            {
                BinaryFormatter bf = ConstructBinaryFormatter();
                fs = File.Open(FullDataFileNameDubleBkp(), FileMode.Open);
                object data = bf.Deserialize(fs);
                if (data != null)
                {
                    // Иницим поля
                    foreach (FieldInfo fi in data.GetType().GetFields())
                    {
                        if (!fi.IsLiteral && ThisHasField(fi))
                        {
                            fi.SetValue(this, fi.GetValue(data));
                        }
                    }
                }

                fs.Close();
            }
            else
            {
                // До сюда дошли, но сейва нету считываем из бекапов
                InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0287"));
            }

        }
        catch
        {
            try
            {
                InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0287"));
                Debug.LogError("GameDataMaager.LoadFromDubleBkp() error");
                if (fs != null)
                {
                    fs.Close();
                }
            }
            catch
            {
                
            }
        }
    } // <- end LoadFromDubleBkp

    #endregion

    #region Валидация данных состояния
    /// <summary>
    /// Валидирует состояние всех данных, по образу ex-editorManager
    /// </summary>
    public void ValidateData()
    {
        try
        {
            foreach (WorkshopState workshop in Singleton.Instance.gameDataManager.workshopList)
            {
                // нужно перебрать все занятые станки 
                foreach (MachineState machine in workshop.machinesInsideList.FindAll(x => (x.OrderId != String.Empty)) )
                {
                    // и выбрать у какого из них есть активный заказ
                    OrderActiveState order = Singleton.Instance.gameDataManager.orderActiveList.Find(x => (x.OrderId == machine.OrderId));
                    if (order == null)
                    {
                        // если нет - сбросить станок
                        machine.OrderId = String.Empty;
                    }
                }

                // нужно перебрать всех рабочих внутри
                foreach (ManState worker in workshop.workersInsideList.FindAll(x => (x.CountOrders() > 0)))
                {
                    worker.ValidateOrders();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);    
        }        
    }
    #endregion

    public static GameDataManager ResotreFromStr(String _strData)
    {
        GameDataManager thisObj = new GameDataManager();
        if (!StrIsNull(_strData))
        {
            BinaryFormatter bf = ConstructBinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(_strData));
            object fromData = bf.Deserialize(ms);
            if (fromData != null)
            {
                // Иницим поля
                foreach (FieldInfo fi in fromData.GetType().GetFields())
                {
                    if (!fi.IsLiteral && thisObj.ThisHasField(fi))
                    {
                        fi.SetValue(thisObj, fi.GetValue(fromData));
                    }
                }
            }
        }

        return thisObj;
    }

    public void SetNewGameDateTime()
    {
        // Делает как бы округление времени до двух знаков после секунды, чтобы время было "нормальным"
        gameDateTime = SettingManager.Str2DateTime(SettingManager.DateTime2Str(Singleton.CurrentDateTime));
    }

    public void ReInitGameDateTime()
    {
        if (gameDateTime        != DateTime.MinValue && 
            gameDateTime.Millisecond > 0)
        {
            // Делает как бы округление времени до двух знаков после секунды, чтобы время было "нормальным"
            gameDateTime = SettingManager.Str2DateTime(SettingManager.DateTime2Str(gameDateTime));
        }
    }

    public void InitImprovementResearchFactor()
    {
        if (    researchDegradationFactor <= 0.9f 
            &&  researchDegradationFactor >  0.8f)
        {
            improvementResearchFactor = 0.02f;
        }
        else if (    researchDegradationFactor <= 0.8f 
                 &&  researchDegradationFactor >  0.6f)
        {
            improvementResearchFactor = 0.07f;
        }
        else if (    researchDegradationFactor <= 0.6f 
                 &&  researchDegradationFactor >  0.3f)
        {
            improvementResearchFactor = 0.15f;
        }
        else if (    researchDegradationFactor <= 0.3f 
                 )
        {
            improvementResearchFactor = 0.25f;
        }
    }

    public void ValidateFullDegradation_v_1_1()
    {
        if ( !isFullDegradationInited_v_1_1 )
        {
            try
            {
                // Проинициализировать те станки, которые полностью деградировали 
                // и там, соответственно нужно заставить валидировать весь барак, так как станок может быть
                // лишь представителем большой фабрики
                foreach (WorkshopState workshop in workshopList)
                {
                    foreach (MachineState machineState in workshop.machinesInsideList.FindAll(x => x.IsFullDegradation == true))
                    {
                        machineState.ValidateFullDegradaion();
                    }
                }

                isFullDegradationInited_v_1_1 = true;
            }
            catch (Exception ex)
            {
                Debug.LogError(String.Format("ValidateFullDegradation_v_1_1() | {0}",ex.Message));
            }
        }
    }

    /// <summary>
    /// Полная переинициализация факторов
    /// </summary>
    public void ReinitSpeedFactors()
    {
        try
        {
            repairResearchSpreedFactor = 0f;
            productionResearchSpeedFactor = 0f;

            foreach (ResearchDescription rd in Singleton.ResearchListDynamic)
            {
                // инициируем факторы их настроек сервера
                rd.InitFactorsFromRemoteSettigs();

                ResearchDescription.ResearchType researchType = rd.Type;
                switch (researchType)
                {
                    // проверяем каждый завершенный ресерч обучения ремонтников
                    case ResearchDescription.ResearchType.EducationRepairer:
                        // -       если завершен - изменяем фактор repairResearchSpreedFactor
                        if (rd.State != null &&
                            rd.State.CurrentStatus == ResearchState.Status.Finished)
                        {
                            repairResearchSpreedFactor += rd.defectFactor;
                        }
                        break;
                    
                    // проверяем каждый запущенный ресерч остальных типов
                    default:
                        // -       если запущен - изменяем фактор productionResearchSpeedFactor
                        if (rd.State != null &&
                            rd.State.CurrentStatus == ResearchState.Status.Started)
                        {
                            if (rd.Type == ResearchDescription.ResearchType.PremiumRepairer)
                            {
                                repairResearchSpreedFactor += rd.productionSpeedFactor;
                            }
                            else
                            {
                                productionResearchSpeedFactor += rd.productionSpeedFactor;
                            }
                        }
                        break;
                }
            }
        } 
        catch (Exception ex)
        {
            Debug.LogError(String.Format("GameDataManager.ReinitSpeedFactors() | {0}",ex.Message));
        }
    } // <- end of  ReinitSpeedFactors

    /// <summary>
    /// Сравнивает эффекты от научных исследований, созданные вагонового расчета по умолчанию и
    /// количества выполнения/завершения учебки, предусмотренные в настройках сервера
    /// </summary>
    public void CompareSpeedFactors()
    {
        try
        {
            if (Singleton.factorsCompareCounter > 60)
            {
                foreach (ResearchDescription rd in Singleton.ResearchListDynamic)
                {
                    if (!rd.CompareFactorsFromRemoteSettigs())
                    {
                        ReinitSpeedFactors();
                        break;
                    }
                }

                Singleton.factorsCompareCounter = 0;
            }
            else
            {
                Singleton.factorsCompareCounter++;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format("GameDataManager.ReinitSpeedFactors() | {0}", ex.Message));
        }
    } // <- end of ReinitSpeedFactors
         
    #endregion
} // <- code
