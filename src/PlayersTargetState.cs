/*
 * Models player goals, both education targets and tasks, as serializable scene objects; each
 * subclass sets a type and a reward and supplies texts, an activation check and a completion
 * check. Construct maps each TargetType to its subclass, and AddTarget2List and FindOrCreate add a
 * target to the shared gameDataManager.playersTargetList only when none of that type is there yet.
 * The static Process methods then move each target through None, NotActive, Active and Done.
 * Activate and SetDone change the status, pay the reward, show messages through
 * MainEngineerMessageWindowController and refresh the alarm counter. When no target is left
 * active, SetDone can activate the lowest-level waiting tasks, and the IUIWindowTile members let a
 * target appear as a tile in a UI window list.
 */
using UnityEngine;

/// <summary>
/// Состояние цели. Обучающие подсказки и таски
/// </summary>
[System.Serializable]
public abstract class PlayersTargetState : SceneObjectState, IUIWindowTile
{
    /// <summary>
    /// Returned by SceneObjectIdPrefix; the id that Construct passes to each constructor is the
    /// TargetType name alone, for example EduHello.
    /// </summary>
    public const string SCENEOBJECTID_PREFIX = "PlayersTarget_";

    /// <summary>
    /// Set in the constructors of the subclasses shown here; IsLvlUpTarget, LvlUpNum,
    /// AddTarget2List and FindOrCreate all identify a target by this value alone.
    /// </summary>
    protected TargetType type;
    /// <summary>
    /// Starts at its default, None, until ProcessTarget, Activate or SetDone moves it.
    /// </summary>
    protected TargetStatus status;

    /// <summary>
    /// Chooses in SetDone whether the reward goes to RUB, Gold or experience, and names the unit in
    /// ProfitText; None pays nothing in SetDone.
    /// </summary>
    public ProfitType profitType;

    public bool isEduV11;

    /// <summary>
    /// Вид цели
    /// </summary>
    public enum TargetKind
    {
        /// <summary>
        /// Kind controls CanBeActivatedEarly and the base TitleTxt; Education targets are never
        /// picked by ActivateIfListEmpty.
        /// </summary>
        [EnumDisplayTxt("LBLY0109")]Education = 0, // Обучение
        [EnumDisplayTxt("LBLY0110")]Target = 1,    //Таска
    }

    /// <summary>
    /// Статус цели
    /// </summary>
    public enum TargetStatus
    {
        [EnumDisplayTxt("LBLY0111")]None = 0,
        [EnumDisplayTxt("LBLY0112")]NotActive = 1,   //Не активна
        [EnumDisplayTxt("LBLY0113")]Active = 2,      //активна
        [EnumDisplayTxt("LBLY0114")]Done = 3,        //Выполнена
        /// <summary>
        /// These two values have no display text, and nothing in this class sets or handles them:
        /// ProcessTarget has no case for them, and IsActive, ShowInList and the alarm count only
        /// match the plain Active value.
        /// </summary>
        ActiveNotShowed = 4,
        ActiveInWindow = 5,
    }

    /// <summary>
    /// Уведомление о достижении цели
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// GetMessageByType picks ActivateTxt for Activate and CompleteTxt for Done; the window
        /// controller receives the type together with the target.
        /// </summary>
        [EnumDisplayTxt("LBLY0115")]Activate = 0, //Сообщение о активации
        [EnumDisplayTxt("LBLY0116")]Done = 1,     //Сообщение о завершении
    }

    /// <summary>
    /// Тип бонуса за цель
    /// </summary>
    public enum ProfitType
    {
        [EnumDisplayTxt("")]None = 0,
        [EnumDisplayTxt("LBLY0118")]Exp = 1,
        [EnumDisplayTxt("LBLY0119")]Rub = 2,
        [EnumDisplayTxt("LBLY0120")]Gold = 3,
    }

    /// <summary>
    /// Тип цели
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// LoadPlayersTargets walks these values in ascending numeric order, so on a first load the
        /// education targets 0 to 6 are created and processed before any task.
        /// </summary>
        [EnumDisplayTxt("LBLY0050")]	EduHello = 0,
        [EnumDisplayTxt("LBLY0051")]	EduFirstMachine = 1,
        [EnumDisplayTxt("LBLY0052")]	EduFirstEmpl = 2,
        [EnumDisplayTxt("LBLY0053")]	EduEngineerInfo = 3,
        [EnumDisplayTxt("LBLY0054")]	EduBuyMaterial = 4,
        [EnumDisplayTxt("LBLY0055")]    EduTakeOrder = 5,
        [EnumDisplayTxt("LBLY0056")]	EduPremiumResearch = 6,

        [EnumDisplayTxt("LBLY0057")]	FirstOrderIsDone = 7,
        [EnumDisplayTxt("LBLY0058")]	Take5Orders = 8,

        [EnumDisplayTxt("LBLY0059")]	GetResearchStrongBearings = 9,
        [EnumDisplayTxt("LBLY0060")]	GetResearchEducationWorker = 10,
        [EnumDisplayTxt("LBLY0061")]	GetResearchStore1 = 11,
        [EnumDisplayTxt("LBLY0062")]	GetResearchTurningCNC = 12,

        [EnumDisplayTxt("LBLY0063")]	GetLvl_10 = 13,

        [EnumDisplayTxt("LBLY0064")]	BuyKSHAndPSHMachines = 14,
        [EnumDisplayTxt("LBLY0065")]	BuyWorkshop_2 = 15,
        [EnumDisplayTxt("LBLY0066")]	BuyWorkshop_3 = 16,

        [EnumDisplayTxt("LBLY0067")]	GetResearchLightGears = 17,
        [EnumDisplayTxt("LBLY0068")]	GetResearchEducationRepairer = 18,
        [EnumDisplayTxt("LBLY0069")]	GetResearchStore2 = 19,
        [EnumDisplayTxt("LBLY0070")]	GetResearchVMC = 20,

        [EnumDisplayTxt("LBLY0071")]	GetLvl_20 = 21,

        [EnumDisplayTxt("LBLY0072")]	BuyWorkshop_4 = 22,
        [EnumDisplayTxt("LBLY0073")]	BuyWorkshop_5 = 23,
        [EnumDisplayTxt("LBLY0074")]	BuyWorkshop_6 = 24,
        [EnumDisplayTxt("LBLY0075")]	BuyWorkshop_7 = 25,

        [EnumDisplayTxt("LBLY0076")]	GetLvl_30 = 26,
        [EnumDisplayTxt("LBLY0077")]	GetLvl_40 = 27,
        [EnumDisplayTxt("LBLY0078")]	GetLvl_50 = 28,
        [EnumDisplayTxt("LBLY0079")]	GetLvl_60 = 29,
        [EnumDisplayTxt("LBLY0080")]	GetLvl_70 = 30,
        [EnumDisplayTxt("LBLY0081")]	GetLvl_80 = 31,
        [EnumDisplayTxt("LBLY0082")]	GetLvl_90 = 32,
        [EnumDisplayTxt("LBLY0083")]	GetLvl_100 = 33,

        [EnumDisplayTxt("LBLY0084")]	GetResearchTitaniumShaft = 34,
        [EnumDisplayTxt("LBLY0085")]	GetResearchEducationEngineer = 35,
        [EnumDisplayTxt("LBLY0086")]	GetResearchStore3 = 36,
        [EnumDisplayTxt("LBLY0087")]	GetResearchHorizontalBoringMachine = 37,
        [EnumDisplayTxt("LBLY0088")]	GetResearchHighSpeedEngines = 38,
        [EnumDisplayTxt("LBLY0089")]	GetResearchEducationMainEngineer = 39,
        [EnumDisplayTxt("LBLY0090")]	GetResearchStore4 = 40,
        [EnumDisplayTxt("LBLY0091")]	GetResearchLatheBoringMachiningCenter = 41,

        [EnumDisplayTxt("LBLY0092")]	BuyVTM9L_3 = 42,
        [EnumDisplayTxt("LBLY0093")]	BuyCT61160_3 = 43,
        [EnumDisplayTxt("LBLY0094")]	BuySMECPL80_3 = 44,
        [EnumDisplayTxt("LBLY0095")]	BuyKTM25_3 = 45,

        /// <summary>
        /// GetLvl_3 and GetLvl_2 come after GetLvl_100 in numeric order, so level order comes from
        /// LvlUpNum and PlayersLvl, not from these values.
        /// </summary>
        [EnumDisplayTxt("LBLY0096")]	GetLvl_3 = 46,
        [EnumDisplayTxt("LBLY0097")]	GetLvl_2 = 47,

        [EnumDisplayTxt("LBLY0098")]	GetLvl_4 = 48,
        [EnumDisplayTxt("LBLY0099")]	GetLvl_5 = 49,

        [EnumDisplayTxt("LBLY0100")]	HowToBuildWorkshop = 50,
        [EnumDisplayTxt("LBLY0101")]    CNCResearchEdu = 51,
        [EnumDisplayTxt("LBLY0102")]    GetFreeCoins = 52,
        [EnumDisplayTxt("LBLY0103")]    EduFactoryEmpls = 53,
        [EnumDisplayTxt("LBLY0104")]    EduFactoryFame = 54,
        [EnumDisplayTxt("LBLY0105")]    EduMachineImprove = 55,
        [EnumDisplayTxt("LBLY0106")]    EduFactoryTechnology = 56,
        [EnumDisplayTxt("LBLY0107")]    OrderProfitEdu = 57,
        [EnumDisplayTxt("LBLY0108")]    ReliabilityEdu = 58,
    }

    /// <summary>
    /// Описание задачи. Что требуется сделать?
    /// </summary>
    /// <returns></returns>
    public abstract string ActivateTxt();

    /// <summary>
    /// Описание задачи. Что ознаменует выполнение задачи
    /// </summary>
    /// <returns></returns>
    public abstract string CompleteTxt();

    /// <summary>
    /// Краткое описание задачи
    /// </summary>
    /// <returns></returns>
    public abstract string DescriptionTxt();

    /// <summary>
    /// Контроллер активации цели
    /// </summary>
    /// <returns></returns>
    public abstract bool ValidateActivate();

    /// <summary>
    /// Контроллер завершения цели
    /// </summary>
    /// <returns></returns>
    public abstract bool ValidateDone();

    /// <summary>
    /// Размер вознаграждения
    /// </summary>
    /// <returns></returns>
    public abstract int ProfitValue();

    /// <summary>
    /// На каком уровне нужно брать цель
    /// </summary>
    /// <returns></returns>
    public abstract int PlayersLvl();

    /// <summary>
    /// Defaults to Target; a subclass that leaves it alone counts as a task for CanBeActivatedEarly
    /// and TitleTxt.
    /// </summary>
    protected TargetKind kind = PlayersTargetState.TargetKind.Target;

    /// <summary>
    /// Subclasses pass the id through to SceneObjectState and then set type and profitType in their
    /// own constructors.
    /// </summary>
    protected PlayersTargetState(string _itemId) : base(_itemId)
    {
    }

    /// <summary>
    /// Обучение или задача
    /// </summary>
    public TargetKind Kind
    {
        get
        {
            return kind;
        }
    }

    /// <summary>
    /// Тип цели
    /// </summary>
    public TargetType Type
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Статус цели
    /// </summary>
    public TargetStatus Status
    {
        get
        {
            return status;
        }
        // Public setter with no checks and no side effects: unlike Activate and SetDone it pays
        // nothing, shows no message and does not refresh the alarm counter.
        set
        {
            status = value;
        }
    }

    /// <summary>
    /// Является ли цель целью повышения уровня
    /// </summary>
    /// <returns></returns>
    public bool IsLvlUpTarget()
    {
        var _r = false;

        // These fourteen GetLvl values are exactly the ones LvlUpNum turns into a number; SetDone
        // skips the reward and the done message for them.
        if (type == TargetType.GetLvl_2 ||
            type == TargetType.GetLvl_3 ||
            type == TargetType.GetLvl_4 ||
            type == TargetType.GetLvl_5 ||
            type == TargetType.GetLvl_10 ||
            type == TargetType.GetLvl_20 ||
            type == TargetType.GetLvl_30 ||
            type == TargetType.GetLvl_40 ||
            type == TargetType.GetLvl_50 ||
            type == TargetType.GetLvl_60 ||
            type == TargetType.GetLvl_70 ||
            type == TargetType.GetLvl_80 ||
            type == TargetType.GetLvl_90 ||
            type == TargetType.GetLvl_100
            )
        {
            _r = true;
        }

        return _r;
    }

    /// <summary>
    /// Reads the level from the type name, not from the enum value: GetLvl_20 (value 21) gives 20,
    /// GetLvl_2 (value 47) gives 2, and any type that IsLvlUpTarget rejects gives 0.
    /// </summary>
    public int LvlUpNum()
    {
        var _r = 0;

        if (type == TargetType.GetLvl_2)
        {
            _r = 2;
        }
        else if (type == TargetType.GetLvl_3)
        {
            _r = 3;
        }
        else if (type == TargetType.GetLvl_4)
        {
            _r = 4;
        }
        else if (type == TargetType.GetLvl_5)
        {
            _r = 5;
        }
        else if (type == TargetType.GetLvl_10)
        {
            _r = 10;
        }
        else if (type == TargetType.GetLvl_20)
        {
            _r = 20;
        }
        else if (type == TargetType.GetLvl_30)
        {
            _r = 30;
        }
        else if (type == TargetType.GetLvl_40)
        {
            _r = 40;
        }
        else if (type == TargetType.GetLvl_50)
        {
            _r = 50;
        }
        else if (type == TargetType.GetLvl_60)
        {
            _r = 60;
        }
        else if (type == TargetType.GetLvl_70)
        {
            _r = 70;
        }
        else if (type == TargetType.GetLvl_80)
        {
            _r = 80;
        }
        else if (type == TargetType.GetLvl_90)
        {
            _r = 90;
        }
        else if (type == TargetType.GetLvl_100)
        {
            _r = 100;
        }

        return _r;
    }


    /// <summary>
    /// Нужно ли пытаться досрочно активировать цель
    /// </summary>
    /// <returns></returns>
    public virtual bool CanBeActivatedEarly()
    {
        // Only tasks qualify, and every status except Done counts, Active included;
        // ActivateIfListEmpty uses this to choose its candidates.
        return Kind != PlayersTargetState.TargetKind.Education && Status != PlayersTargetState.TargetStatus.Done;
    }

    /// <summary>
    /// Показывать ли цель в списке целей
    /// </summary>
    /// <returns></returns>
    public virtual bool ShowInList()
    {
        var _r = false;

        // None, NotActive and the two extra Active values keep a target out of the list; Visible
        // and so the alarm count go through this, so an override changes both.
        _r = Status == TargetStatus.Done || Status == TargetStatus.Active;

        return _r;
    }

    public override string SceneObjectIdPrefix()
    {
        return SCENEOBJECTID_PREFIX;
    }

    /// <summary>
    /// Короткое заглавие
    /// </summary>
    /// <returns></returns>
    public virtual string TitleTxt()
    {
        // The base title is the display text of the kind, Education or Target;
        // PlayersTargetStateLvl replaces it with a fixed translated label.
        return kind.ToDescription();
    }

    /// <summary>
    /// Проверка и обработка статуса цели
    /// </summary>
    /// <param name="_playersTargetState"></param>
    public static void ProcessTarget(PlayersTargetState _playersTargetState)
    {
        //Статус проверяемой цели
        switch (_playersTargetState.Status)
        {
            // A target seen for the first time becomes NotActive before the check, so when its
            // condition is not yet met it stays NotActive instead of None.
            case TargetStatus.None:
                {
                    _playersTargetState.Status = TargetStatus.NotActive;

                    if (_playersTargetState.ValidateActivate())
                    {
                        _playersTargetState.Activate();
                    }
                }
                break;
            // Checked again on every pass until ValidateActivate holds; Activate may then mark the
            // target Done at once.
            case TargetStatus.NotActive:
                {
                    if (_playersTargetState.ValidateActivate())
                    {
                        _playersTargetState.Activate();
                    }
                }
                break;
            // InitView runs after the completion check, so it also runs for a target that SetDone
            // has just finished; Done and the two extra Active values have no case and are left as
            // they are.
            case TargetStatus.Active:
                {
                    if (_playersTargetState.ValidateDone())
                    {
                        _playersTargetState.SetDone();
                    }
                    _playersTargetState.InitView();
                }
                break;
        }
    }

    /// <summary>
    /// Активация и загрузка целей
    /// </summary>
    public static void LoadPlayersTargets()
    {
        // The try wraps the whole loop, so one exception skips every remaining type, which is then
        // neither created nor processed, and only a general error is logged.
        try
        {
            // On a first load a SetDone inside ProcessTarget can start ActivateIfListEmpty, which
            // then picks only among targets that earlier iterations have already added.
            foreach (int targetState in System.Enum.GetValues(typeof(TargetType)))
            {
                // FindOrCreate adds the target when its type is missing, so a pass that finishes
                // leaves a target for each TargetType in playersTargetList.
                var _playersTargetState = PlayersTargetState.FindOrCreate((PlayersTargetState.TargetType)targetState);
                PlayersTargetState.ProcessTarget(_playersTargetState);
            }
        }
        catch
        {
            Debug.LogError("Ошибка загрузки целей");
        }
    }

    /// <summary>
    /// Все цели
    /// </summary>
    public static void ProcessAll()
    {
        try
        {
            // Unlike LoadPlayersTargets this touches only targets already in the list and creates
            // none.
            foreach (var _target in Singleton.Instance.gameDataManager.playersTargetList)
            {
                ProcessTarget(_target);
            }
        }
        catch
        {
            Debug.LogError("Ошибка проверки целей");
        }
    }

    /// <summary>
    /// Только активные цели
    /// </summary>
    public static void ProcessAllActive()
    {
        try
        {
            // FindAll builds its result list before the loop, so targets that become Active during
            // the loop, for example through ActivateIfListEmpty, are not processed in this pass.
            foreach (var _target in Singleton.Instance.gameDataManager.playersTargetList.FindAll(x => x.Status == PlayersTargetState.TargetStatus.Active))
            {
                ProcessTarget(_target);
            }
        }
        catch
        {
            Debug.LogError("Ошибка проверки целей");
        }
    }

    /// <summary>
    /// Добавление цели в список целей
    /// </summary>
    /// <param name="_targetType"></param>
    /// <returns></returns>
    public static bool AddTarget2List(TargetType _targetType)
    {
        var _r = false;

        // Returns true only when a new target was added; an existing target of the type is left
        // untouched whatever its status.
        if (!Singleton.Instance.gameDataManager.playersTargetList.Exists(x => x.Type == _targetType))
        {
            Singleton.Instance.gameDataManager.playersTargetList.Add(PlayersTargetState.Construct(_targetType));
            _r = true;
        }

        return _r;
    }

    /// <summary>
    /// Найти цель по тип
    /// </summary>
    /// <param name="_targetType"></param>
    /// <returns></returns>
    public static PlayersTargetState FindOrCreate(TargetType _targetType)
    {
        PlayersTargetState _r = null;

        try
        {
            // Adding first and then searching returns the stored instance whether it was just
            // built or already present; on any exception the method logs and returns null, which
            // ActivateTarget, TargetIsDone, TargetIsActive and TargetSetDone check.
            AddTarget2List(_targetType);
            _r = Singleton.Instance.gameDataManager.playersTargetList.Find(x => x.Type == _targetType);

        }
        catch
        {
            Debug.LogError("PlayersTargetState.FindOrCreate() Ошибка поиска экземпляра обучения");
        }

        return _r;
    }

    /// <summary>
    /// Has a case for each TargetType value, so the default branch only logs and returns null when
    /// an int that names no member is cast to TargetType.
    /// </summary>
    public static PlayersTargetState Construct(TargetType _targetType)
    {
        PlayersTargetState _r = null;

        switch (_targetType)
        {
            //	EDU START

            case TargetType.EduHello:
                // Each instance gets the enum name as its id, so EduHello is built with the string
                // "EduHello".
                _r = new PlayersTargetEduState_Hello(_targetType.ToString());
                break;
            case TargetType.EduFirstMachine:
                _r = new PlayersTargetEduState_FirstMachine(_targetType.ToString());
                break;
            case TargetType.EduFirstEmpl:
                _r = new PlayersTargetEduState_FirstEmpl(_targetType.ToString());
                break;
            case TargetType.EduEngineerInfo:
                _r = new PlayersTargetEduState_EngineerInfo(_targetType.ToString());
                break;
            case TargetType.EduBuyMaterial:
                _r = new PlayersTargetEduState_BuyMaterial(_targetType.ToString());
                break;
            case TargetType.EduTakeOrder:
                _r = new PlayersTargetEduState_TakeOrder(_targetType.ToString());
                break;
            case TargetType.EduPremiumResearch:
                _r = new PlayersTargetEduState_PremiumResearch(_targetType.ToString());
                break;

            //			EDU END

            //	TARGET START

            case TargetType.FirstOrderIsDone:
                _r = new PlayersTargetState_1_FirstOrder(_targetType.ToString());
                break;
            case TargetType.Take5Orders:
                _r = new PlayersTargetState_Take5Orders(_targetType.ToString());
                break;

            case TargetType.GetResearchStrongBearings:
                _r = new PlayersTargetState_GetResStrongBearings(_targetType.ToString());
                break;
            case TargetType.GetResearchEducationWorker:
                _r = new PlayersTargetState_GetResEducationWorker(_targetType.ToString());
                break;
            case TargetType.GetResearchStore1:
                _r = new PlayersTargetState_GetResStore1(_targetType.ToString());
                break;
            case TargetType.GetResearchTurningCNC:
                _r = new PlayersTargetState_GetResTurningCNC(_targetType.ToString());
                break;

            case TargetType.GetLvl_10:
                _r = new PlayersTargetState_GetLvl_10(_targetType.ToString());
                break;

            case TargetType.BuyKSHAndPSHMachines:
                _r = new PlayersTargetState_BuyKSHAndPSHMachines(_targetType.ToString());
                break;
            case TargetType.BuyWorkshop_2:
                _r = new PlayersTargetState_BuyWorkshop_2(_targetType.ToString());
                break;
            case TargetType.BuyWorkshop_3:
                _r = new PlayersTargetState_BuyWorkshop_3(_targetType.ToString());
                break;

            case TargetType.GetResearchLightGears:
                _r = new PlayersTargetState_GetResearchLightGears(_targetType.ToString());
                break;
            case TargetType.GetResearchEducationRepairer:
                _r = new PlayersTargetState_GetResearchEducationRepairer(_targetType.ToString());
                break;
            case TargetType.GetResearchStore2:
                _r = new PlayersTargetState_GetResearchStore2(_targetType.ToString());
                break;
            case TargetType.GetResearchVMC:
                _r = new PlayersTargetState_GetResearchVMC(_targetType.ToString());
                break;

            case TargetType.GetLvl_20:
                _r = new PlayersTargetState_GetLvl_20(_targetType.ToString());
                break;

            case TargetType.BuyWorkshop_4:
                _r = new PlayersTargetState_BuyWorkshop_4(_targetType.ToString());
                break;
            case TargetType.BuyWorkshop_5:
                _r = new PlayersTargetState_BuyWorkshop_5(_targetType.ToString());
                break;
            case TargetType.BuyWorkshop_6:
                _r = new PlayersTargetState_BuyWorkshop_6(_targetType.ToString());
                break;
            case TargetType.BuyWorkshop_7:
                _r = new PlayersTargetState_BuyWorkshop_7(_targetType.ToString());
                break;

            case TargetType.GetLvl_30:
                _r = new PlayersTargetState_GetLvl_30(_targetType.ToString());
                break;

            case TargetType.GetLvl_40:
                _r = new PlayersTargetState_GetLvl_40(_targetType.ToString());
                break;

            case TargetType.GetLvl_50:
                _r = new PlayersTargetState_GetLvl_50(_targetType.ToString());
                break;

            case TargetType.GetLvl_60:
                _r = new PlayersTargetState_GetLvl_60(_targetType.ToString());
                break;

            case TargetType.GetLvl_70:
                _r = new PlayersTargetState_GetLvl_70(_targetType.ToString());
                break;

            case TargetType.GetLvl_80:
                _r = new PlayersTargetState_GetLvl_80(_targetType.ToString());
                break;

            case TargetType.GetLvl_90:
                _r = new PlayersTargetState_GetLvl_90(_targetType.ToString());
                break;

            case TargetType.GetLvl_100:
                _r = new PlayersTargetState_GetLvl_100(_targetType.ToString());
                break;

            case TargetType.GetResearchTitaniumShaft:
                _r = new PlayersTargetState_GetResearchTitaniumShaft(_targetType.ToString());
                break;
            case TargetType.GetResearchEducationEngineer:
                _r = new PlayersTargetState_GetResearchEducationEngineer(_targetType.ToString());
                break;
            case TargetType.GetResearchStore3:
                _r = new PlayersTargetState_GetResearchStore3(_targetType.ToString());
                break;
            case TargetType.GetResearchHorizontalBoringMachine:
                _r = new PlayersTargetState_GetResearchHorizontalBoringMachine(_targetType.ToString());
                break;
            case TargetType.GetResearchHighSpeedEngines:
                _r = new PlayersTargetState_GetResearchHighSpeedEngines(_targetType.ToString());
                break;
            case TargetType.GetResearchEducationMainEngineer:
                _r = new PlayersTargetState_GetResearchEducationMainEngineer(_targetType.ToString());
                break;
            case TargetType.GetResearchStore4:
                _r = new PlayersTargetState_GetResearchStore4(_targetType.ToString());
                break;
            case TargetType.GetResearchLatheBoringMachiningCenter:
                _r = new PlayersTargetState_GetResearchLatheBoringMachiningCenter(_targetType.ToString());
                break;

            case TargetType.BuyVTM9L_3:
                _r = new PlayersTargetState_BuyVTM9L_3(_targetType.ToString());
                break;

            case TargetType.BuyCT61160_3:
                _r = new PlayersTargetState_BuyCT61160_3(_targetType.ToString());
                break;

            case TargetType.BuySMECPL80_3:
                _r = new PlayersTargetState_BuySMECPL80_3(_targetType.ToString());
                break;

            case TargetType.BuyKTM25_3:
                _r = new PlayersTargetState_BuyKTM25_3(_targetType.ToString());
                break;

            case TargetType.GetLvl_3:
                _r = new PlayersTargetState_GetLvl_3(_targetType.ToString());
                break;

            case TargetType.GetLvl_2:
                _r = new PlayersTargetState_GetLvl_2(_targetType.ToString());
                break;

            case TargetType.GetLvl_4:
                _r = new PlayersTargetState_GetLvl_4(_targetType.ToString());
                break;

            case TargetType.GetLvl_5:
                _r = new PlayersTargetState_GetLvl_5(_targetType.ToString());
                break;

            case TargetType.HowToBuildWorkshop:
                _r = new PlayersTargetState_HowToBuildWorkshop(_targetType.ToString());
                break;
            case TargetType.CNCResearchEdu:
                _r = new PlayersTargetState_CNCResearchEdu(_targetType.ToString());
                break;
            case TargetType.GetFreeCoins:
                _r = new PlayersTargetState_GetFreeCoins(_targetType.ToString());
                break;
            case TargetType.EduFactoryFame:
                _r = new PlayersTargetEduState_FactoryFame(_targetType.ToString());
                break;
            case TargetType.EduFactoryTechnology:
                _r = new PlayersTargetEduState_FactoryTechnology(_targetType.ToString());
                break;
            case TargetType.EduFactoryEmpls:
                _r = new PlayersTargetEduState_FactoryEmpls(_targetType.ToString());
                break;
            case TargetType.EduMachineImprove:
                _r = new PlayersTargetEduState_MachineImprove(_targetType.ToString());
                break;
            case TargetType.OrderProfitEdu:
                _r = new PlayersTargetEduState_OrderProfit(_targetType.ToString());
                break;
            case TargetType.ReliabilityEdu:
                _r = new PlayersTargetEduState_Reliability(_targetType.ToString());
                break;

            //			TARGET END

            default:
                Debug.LogError(string.Format("PlayersTargetState.Construct() неизвестный тип {0}", _targetType));
                break;
        }

        return _r;

    }

    /// <summary>
    /// Acts only when no target is Active. It first finds the lowest PlayersLvl among targets that
    /// CanBeActivatedEarly, then activates each of them at that level: with waiting tasks at levels
    /// 5, 5 and 10, both level-5 tasks are activated, and no level check against the player is made
    /// here.
    /// </summary>
    public static void ActivateIfListEmpty()
    {
        if (Singleton.Instance.gameDataManager.playersTargetList.Find(x => x.Status == PlayersTargetState.TargetStatus.Active) == null)
        {
            // If no target qualifies, this stays int.MaxValue and the second pass matches only a
            // target whose PlayersLvl is int.MaxValue.
            var _minLvl = int.MaxValue;

            foreach (var _target in Singleton.Instance.gameDataManager.playersTargetList.FindAll(x => x.CanBeActivatedEarly()))
            {
                if (_target.PlayersLvl() < _minLvl)
                {
                    _minLvl = _target.PlayersLvl();
                }
            }

            foreach (var _target in Singleton.Instance.gameDataManager.playersTargetList.FindAll(x => x.PlayersLvl() == _minLvl && x.CanBeActivatedEarly()))
            {
                // Passing false keeps a target that is already done on activation from starting
                // another ActivateIfListEmpty through SetDone while this list is still being
                // walked.
                _target.Activate(false);
            }
        }
    }

    /// <summary>
    /// Устанвоить цель как выпоолненную
    /// </summary>
    public virtual void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
    {
        // Done is set before the reward and before ActivateIfListEmpty, so that pass sees this
        // target neither as Active nor as a candidate. The previous status is not checked, so each
        // call runs the reward branch again.
        status = TargetStatus.Done;

        // Level-up targets get neither a reward nor a done message; for them only the activation
        // pass and the counter refresh run.
        if (!IsLvlUpTarget())
        {
            switch (profitType)
            {
                case ProfitType.Rub:
                    Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.RUB, ProfitValue(), 0, true);
                    break;
                case ProfitType.Gold:
                    Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, ProfitValue(), 0, true);
                    break;
                case ProfitType.Exp:
                    // ProfitValue is read at payout time: PlayersTargetState_Take5Orders, with
                    // profitType Exp, adds 250 here, while Rub and Gold rewards go through
                    // CommitBuyTrans with the matching currency.
                    Singleton.Instance.gameDataManager.playerState.AddExp(ProfitValue());
                    break;
            }

            if (_showMessage)
            {
                ShowMessage(MessageType.Done);
            }
        }

        // Activate forwards its own flag here, so a target activated by ActivateIfListEmpty, which
        // passes false, never starts a further pass.
        if (_activateIfEmpty)
        {
            ActivateIfListEmpty();
        }

        // Runs on every path through SetDone, so the counter reflects the new Done status.
        RefrashTargetsAlarmCircle();
    }

    /// <summary>
    /// Lets a subclass hide the done message when the target is already complete at the moment
    /// Activate runs.
    /// </summary>
    public virtual bool ShowMessageIfDoneInActivation()
    {
        return true;
    }

    /// <summary>
    /// Активировать цель
    /// </summary>
    public virtual void Activate(bool _activateOtherIfEmpty = true)
    {
        // Active is set before ValidateDone so that, if the goal is already met, SetDone moves the
        // target straight from Active to Done and the activation message is skipped.
        status = TargetStatus.Active;

        if (ValidateDone())
        {
            SetDone(ShowMessageIfDoneInActivation(), _activateOtherIfEmpty);
        }
        else
        {
            ShowMessage(MessageType.Activate);
        }

        // On the path through SetDone the counter is refreshed twice, and both calls see the same
        // statuses.
        RefrashTargetsAlarmCircle();
    }

    public virtual string GetMessageByType(MessageType _messageType, bool _withProfitTex = false)
    {
        string _resultTxt = string.Empty;

        switch (_messageType)
        {
            case MessageType.Activate:
                _resultTxt = ActivateTxt();
                break;
            case MessageType.Done:
                _resultTxt = CompleteTxt();

                // The reward line is added only to Done messages, only on request and only for a
                // positive ProfitValue; for Take5Orders the text is CompleteTxt directly followed
                // by the translated label, a space, and ProfitText with "+250" and the Exp unit.
                if (_withProfitTex && ProfitValue() > 0)
                {
                    _resultTxt += string.Format("{0} {1}", LangManager.Translate("LBLY0348"), ProfitText());
                }

                break;
            default:
                break;
        }

        return _resultTxt;
    }

    /// <summary>
    /// Вывести сообщение о цели
    /// </summary>
    public virtual void ShowMessage(MessageType _messageType)
    {
        // The window opens only when the plain text, without the reward line, is not empty, so a
        // target whose ActivateTxt is empty, as in PlayersTargetStateLvl, activates without a
        // message; the window receives the target and the type, not the text.
        if (GetMessageByType(_messageType, false) != string.Empty)
        {
            MainEngineerMessageWindowController.Instance.ShowMessage(this, _messageType);
        }
    }

    /// <summary>
    /// Инициализация представления для цели
    /// </summary>
    public virtual void InitView()
    {
    }

    /// <summary>
    /// Заголовок на кнопке
    /// </summary>
    /// <returns></returns>
    public virtual string OkButtonText()
    {
        return LangManager.Translate("LBLY0313");
    }

    /// <summary>
    /// Что делать после закрытия окна с сообщением
    /// </summary>
    public virtual void CloseMessageAction()
    {
    }

    public virtual bool IsDone()
    {
        return Status == TargetStatus.Done;
    }
    public virtual bool IsActive()
    {
        return Status == TargetStatus.Active;
    }

    /// <summary>
    /// Creates the target if missing and activates it whatever its current status or
    /// ValidateActivate says; a Done target is set Active again and goes through SetDone if
    /// ValidateDone still holds.
    /// </summary>
    public static void ActivateTarget(PlayersTargetState.TargetType _targetType)
    {
        var _target = FindOrCreate(_targetType);

        if (_target != null)
        {
            _target.Activate();
        }
    }

    public static bool TargetIsDone(PlayersTargetState.TargetType _targetType)
    {
        var _r = false;

        // Asking creates and stores the target if absent; a freshly created one has not been
        // through ProcessTarget and reports the status its constructor left.
        var _target = FindOrCreate(_targetType);

        if (_target != null)
        {
            _r = _target.IsDone();
        }

        return _r;
    }

    public static bool TargetIsActive(PlayersTargetState.TargetType _targetType)
    {
        var _r = false;

        var _target = FindOrCreate(_targetType);

        if (_target != null)
        {
            _r = _target.IsActive();
        }

        return _r;
    }

    public static void TargetSetDone(PlayersTargetState.TargetType _targetType)
    {
        // Marks the target done without calling ValidateDone, with the reward, the message and the
        // activation pass at their defaults.
        var _target = FindOrCreate(_targetType);

        if (_target != null)
        {
            _target.SetDone();
        }
    }
    public ItemDescription GetItemDescription()
    {
        // Each call builds a new description with an empty id.
        return new PlayersTargetDescription(string.Empty);
    }

    public GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
    {
        // The prefab type argument is not read; every target uses the same tile prefab from
        // uiManager.
        GameObject _r = Singleton.Instance.uiManager.prefabWindowTilePlayersTarget;
        return _r;
    }

    public SceneObjectState GetSceneObjectState()
    {
        return this;
    }

    public bool Visible()
    {
        return ShowInList();
    }

    public virtual string ProfitText()
    {
        // With profitType Exp and a value of 20 this gives "+20 " followed by the Exp display
        // text.
        return string.Format("+{0} {1}", ProfitValue(), profitType.ToDescription());
    }

    public static void RefrashTargetsAlarmCircle()
    {
        // The circle counts the active targets that the targets list shows; at zero it is hidden.
        int activeCount = Singleton.Instance.gameDataManager.playersTargetList.FindAll(x => x.Status == TargetStatus.Active && x.Visible()).Count;
        Singleton.Instance.uiManager.targetAlarmCircle.SetActive(activeCount > 0);
        // The text is updated even when the circle is hidden.
        Singleton.Instance.uiManager.targetAlarmText.text = Singleton.Int2Str(activeCount);
    }
}
