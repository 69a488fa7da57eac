/*
 * Maps the player's level onto a ladder of ten business-status ranks and measures progress toward
 * the next rank. The current rank is computed lazily on first read, and the rank list is built
 * lazily on first read; Reset recalculates both. Each rank starts at a fixed level: 0 for the
 * first rank, then 5, 9, 13 and so on in steps of four. Progress is the experience gained inside
 * the current rank's level span divided by the experience that whole span requires. Access goes
 * through the lazily created Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatusManager
{
    /// <summary>
    /// Ranks are declared in progression order, so their underlying values 0 to 9 are used for
    /// comparison and for the ±1 stepping in GetPreStatus and GetNextStatus.
    /// </summary>
    public enum StatusType
    {
        [EnumDisplayTxt("LBLY0263")]
        IllegalWorkshop,        // IllegalWorkshop  = Нелегальный цех 
        [EnumDisplayTxt("LBLY0264")]
        CottageIndustry,        // CottageIndustry  = Кустарное производство 
        [EnumDisplayTxt("LBLY0265")]
        SmallBusiness,          // SmallBusiness    = Малый бизнес
        [EnumDisplayTxt("LBLY0266")]
        SharkBusiness,          // SharkBusiness    = Акула бизнеса
        [EnumDisplayTxt("LBLY0267")]
        MediumMusiness,         // MediumMusiness   = Средний бизнес
        [EnumDisplayTxt("LBLY0268")]
        BigBusiness,            // BigBusiness      = Крупный бизнес
        [EnumDisplayTxt("LBLY0269")]
        IndustrialGiant,        // IndustrialGiant  = Индустриальный гигант
        [EnumDisplayTxt("LBLY0270")]
        IndustrialTycoon,       // IndustrialTycoon = Индустриальный магнат 
        [EnumDisplayTxt("LBLY0271")]
        FirstPlaceOfForbes,     // First Place Of Forbes = Первое место Форбес
        [EnumDisplayTxt("LBLY0272")]
        WorldCorporation        // WorldCorporation = Мировая корпорация 
    }

    

    /// <summary>
    /// Stays false until CurrentStatus is first read, so that first calculation never triggers the
    /// rank-change animation.
    /// </summary>
    protected bool currentStatusInited = false;
    protected StatusType currentStatus;

    protected List<PlayerStatusDescription> playerStatusList = null;

    #region Singletone
    private static PlayerStatusManager instance;

    /// <summary>
    /// The first read calls CalcCurrentStatus. Later reads return the cached rank until
    /// CalcCurrentStatus or Reset is called again.
    /// </summary>
    public StatusType CurrentStatus
    {
        get
        {
            if (!currentStatusInited)
            {
                CalcCurrentStatus();
                currentStatusInited = true;
            }
                

            return currentStatus;
        }                
    }

    public string CurrentStatusTxt
    {
        get
        {
            return CurrentStatus.ToDescription();
        }
    }

    /// <summary>
    /// Built on first access with one PlayerStatusDescription per rank, in enum order.
    /// </summary>
    public List<PlayerStatusDescription> PlayerStatusList
    {
        get
        {
            if (playerStatusList == null)
            {
                BuildStatusList();
            }

            return playerStatusList;
        }
    }


    /// <summary>
    /// Created on first access, without any locking.
    /// </summary>
    public static PlayerStatusManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerStatusManager();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Start levels run 0, 5, 9, 13 … 37. A value outside the enum logs an error and returns 1.
    /// </summary>
    public int GetStartLvlOfStatus(StatusType _statusType)
    {
        int startLvl = 1;
        switch (_statusType)
        {
            case StatusType.IllegalWorkshop:
                startLvl = 0;
                break;
            case StatusType.CottageIndustry:
                startLvl = 5;
                break;
            case StatusType.SmallBusiness:
                startLvl = 9;
                break;
            case StatusType.SharkBusiness:
                startLvl = 13;
                break;
            case StatusType.MediumMusiness:
                startLvl = 17;
                break;
            case StatusType.BigBusiness:
                startLvl = 21;
                break;
            case StatusType.IndustrialGiant:
                startLvl = 25;
                break;
            case StatusType.IndustrialTycoon:
                startLvl = 29;
                break;
            case StatusType.FirstPlaceOfForbes:
                startLvl = 33;
                break;
            case StatusType.WorldCorporation:
                startLvl = 37;
                break;
            default:
                Debug.LogError(String.Format("Неизвестный статус {0}", _statusType));
                break;
        }

        return startLvl;
    }

    /// <summary>
    /// Walks the ranks in order and stops at the first one whose start level is above the player's
    /// level, then steps back one rank. For level 10: 0, 5 and 9 are ≤ 10, 13 &gt; 10, so the
    /// result is SmallBusiness. At level 37 or higher the loop never breaks, and the rank stays
    /// WorldCorporation. Exceptions are only logged.
    /// </summary>
    public void CalcCurrentStatus()
    {
        try
        {
            // Запоминаем текущий статус
            StatusType preStatus = currentStatus;

            // Пробегаем по всем и ищем первый уровень, который больше текущего уровня игрока
            foreach (StatusType item in Enum.GetValues(typeof(StatusType)))
            {
                currentStatus = item;
                if (GetStartLvlOfStatus(item) > Singleton.Instance.gameDataManager.playerState.Lvl)
                {
                    // Устанавливаем предыдущий
                    currentStatus = GetPreStatus();
                    break;
                }
            }

            // Если статус изменился - вызвать анимацию
            if (currentStatusInited && preStatus != currentStatus)
            {
                // Runs only when a rank that was already known has changed, for example after a
                // level-up followed by Reset.
                InfoPanelController.Instance().PlayerStatusTextAnimationEnable(true);
            }
        }
        catch
        {
            Debug.LogError("Catch PlayerStatusManager.CalcCurrentStatus()");
        }
    }

    /// <summary>
    /// Steps back one rank from currentStatus, with no lower bound check.
    /// </summary>
    public StatusType GetPreStatus()
    {
        int preStatusNum = (int) currentStatus - 1;
        return (StatusType) preStatusNum;
    }

    /// <summary>
    /// Steps forward one rank, capped at the last rank, so WorldCorporation returns itself.
    /// </summary>
    public StatusType GetNextStatus()
    {
        int nextStatusNum = (int)currentStatus + 1;

        int maxElement = Enum.GetValues(typeof (StatusType)).Length - 1;
        if (nextStatusNum > maxElement)
        {
            nextStatusNum = maxElement;
        }
        return (StatusType)nextStatusNum;
    }

    /// <summary>
    /// Sums GetExp4LvlUp over the levels from the current rank's start up to the level before the
    /// next rank. SmallBusiness sums levels 9–12. For WorldCorporation the range is 37..36, so the
    /// sum is 0. A start level of 0 is raised to 1.
    /// </summary>
    public int CalcExp4NextStatus()
    {
        int exp = 0;

        try
        {
            int startIndex = GetStartLvlOfStatus(CurrentStatus);
            int endIndex = GetStartLvlOfStatus(GetNextStatus()) - 1;

            if (startIndex <= 0)
            {
                startIndex = 1;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                exp += Singleton.Instance.gameDataManager.playerState.GetExp4LvlUp(i);
            }

        }
        catch
        {
            Debug.LogError("Catch PlayerStatusManager.CalcExp4NextStatus()");
        }

        return exp;
    }

    /// <summary>
    /// Sums the experience for the full levels already completed within the current rank, then adds
    /// the player's Experience on the current level. At level 11 in SmallBusiness this is levels 9
    /// and 10 plus the current Experience.
    /// </summary>
    public int CalcObtainedExp4NextStatus()
    {
        int exp = 0;

        try
        {
            int startIndex = GetStartLvlOfStatus(CurrentStatus);
            int endIndex = Singleton.Instance.gameDataManager.playerState.Lvl - 1;

            if (startIndex <= 0)
            {
                startIndex = 1;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                exp += Singleton.Instance.gameDataManager.playerState.GetExp4LvlUp(i);
            }

            exp += Singleton.Instance.gameDataManager.playerState.Experience;

        }
        catch
        {
            Debug.LogError("Catch PlayerStatusManager.CalcObtainedExp4NextStatus()");
        }

        return exp;
    }

    /// <summary>
    /// Uses the enum's declaration order, so any rank at or below the cached current rank counts as
    /// open.
    /// </summary>
    public bool StatusIsOpen(StatusType _status)
    {
        // This is true for the current rank and every earlier one.
        return _status <= CurrentStatus;
    }

    /// <summary>
    /// Replaces any existing list. If building fails, the list stays partly filled and the error is
    /// only logged.
    /// </summary>
    public void BuildStatusList()
    {
        playerStatusList = new List<PlayerStatusDescription>();

        try
        {
            foreach (StatusType item in Enum.GetValues(typeof(StatusType)))
            {
                playerStatusList.Add(new PlayerStatusDescription(item));
            }
        }
        catch
        {
            Debug.LogError("Catch PlayerStatusManager.BuildStatusList()");
        }
    }

    /// <summary>
    /// The int numerator is divided by a float, giving a 0–1 fraction. When the required experience
    /// is 0, as at the top rank, the result is 0 to avoid dividing by zero.
    /// </summary>
    public float GetProgressFillAmount()
    {
        float exp = CalcExp4NextStatus();

        return exp != 0 ? CalcObtainedExp4NextStatus() / exp : 0;
    }

    /// <summary>
    /// Recalculates the rank before rebuilding the list. If the rank was already known and has
    /// changed, the rank-change animation plays.
    /// </summary>
    public void Reset()
    {
        CalcCurrentStatus();
        BuildStatusList();
    }

    /// <summary>
    /// This mtd can only inits when game starts - as the latest part of exp update after first load
    /// </summary>
    public void InitStatus()
    {
        // Reading CurrentStatus only forces the lazy first calculation; the local variable is
        // never used.
        StatusType st = CurrentStatus;        
    }
}
