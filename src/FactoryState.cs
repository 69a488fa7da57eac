/*
 * Tracks three factory ratings (fame, technology, empls) as doubles kept between 0 and 100, and
 * turns them into fractions, UI strings, a defect percentage and alarm flags. AddDirectionValue is
 * the single write path: it adds a delta, clamps the result and then calls ShowAlarm, which raises
 * or clears the message-window flags against thresholds held by the game data and stock managers.
 * ProcessTimer drives the decay: after skipping its first call, it measures the time since the
 * game data's lastUpdateTick and feeds a negative delta from CalcDecrease into AddDirectionValue
 * for each unlocked direction. InitDefault restores the starting values and re-arms the first-tick
 * skip.
 */
using System;
using UnityEngine;

[Serializable]
public class FactoryState
{
    /// <summary>
    /// Scale of every rating: AddDirectionValue clamps to 0..100, and dividing by MAX_PERCENT_VALUE
    /// turns a rating into a 0..1 fraction.
    /// </summary>
    public const float MAX_PERCENT_VALUE = 100f;
    public const float MIN_PERCENT_VALUE = 0f;
    public const int START_INIT_LVL = 5;
    /// <summary>
    /// Starting ratings, used both by the field initializers and by InitDefault.
    /// </summary>
    public const float FAME_LVL_1_VALUE = 50f;
    public const float TECHNOLOGY_LVL_1_VALUE = 45f;
    public const float EMPLS_VLV_1_VALUE = 67f;
    public const float MAX_DEFECT = 60f;
    /// <summary>
    /// Defect points removed by finished education research in DefectPercent.
    /// MAINENGINEER_EDU_DEFECT is also the base defect there, so the top tier brings the base down
    /// to 0.
    /// </summary>
    public const float WORKERS_EDU_DEFECT = 4f;
    public const float ENGINEERS_EDU_DEFECT = 9f;
    public const float MAINENGINEER_EDU_DEFECT = 15f;
    /// <summary>
    /// Latches so each alarm flag is raised once per drop below its threshold. They are cleared
    /// again only once the rating is back at or above the threshold.
    /// </summary>
    protected bool fameAlarmShown = false;
    protected bool technologyAlarmShown = false;
    protected bool emplsAlarmShown = false;

    protected double fame = FAME_LVL_1_VALUE;

    protected double technology = TECHNOLOGY_LVL_1_VALUE;

    protected double empls = EMPLS_VLV_1_VALUE;

    /// <summary>
    /// Makes the first ProcessTimer call after construction or InitDefault return without applying
    /// decay.
    /// </summary>
    protected bool isFirstTick = true;

    public double Fame
    {
        get { return this.fame; }
    }

    public double Technology
    {
        get { return this.technology; }
    }

    public double Empls
    {
        get { return this.empls; }
    }

    /// <summary>
    /// Unknown directions give 0. With _isPartOfOne the rating is scaled to a fraction, e.g. fame
    /// 50 returns 0.5, or 50 when the flag is false.
    /// </summary>
    public float GetPercentValue(ImproveFactoryServiceDescription.FactoryDirection _direction, bool _isPartOfOne = true)
    {
        float result = 0f;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = (float)this.fame;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = (float)this.technology;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = (float)this.empls;
                break;
        }
        if (_isPartOfOne)
        {
            result /= MAX_PERCENT_VALUE;
        }
        return result;
    }

    /// <summary>
    /// Builds the info line per direction. Fame shows the available-order count next to the level's
    /// order count, technology shows MaxMachineImproveLvl against
    /// MachineImprovementDescription.MAX_IMPROVE_LVL, and empls shows the defect percent for the
    /// current empls. Unknown directions give an empty string.
    /// </summary>
    public string GetDescriptionStr(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        string result = string.Empty;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = string.Format("{0} {1} {2} {3}", LangManager.Translate("LBLY0288"), Singleton.Instance.orderItemRepository.GetAvailableOrders().Count, LangManager.Translate("LBLY0289"), Singleton.Instance.orderItemRepository.GetOrders4Lvl().Count);
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = string.Format("{0} {1} {2} {3}", LangManager.Translate("LBLY0290"), this.MaxMachineImproveLvl(), LangManager.Translate("LBLY0291"), MachineImprovementDescription.MAX_IMPROVE_LVL);
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = string.Format("{0} {1}%", LangManager.Translate("LBLY0292"), Singleton.Float2StrInt(DefectPercent(this.empls)));
                break;
        }
        return result;
    }

    /// <summary>
    /// One level per full 19 technology points, e.g. 45 gives floor(2.37) = 2 and 100 gives 5.
    /// </summary>
    public int MaxMachineImproveLvl()
    {
        return Mathf.FloorToInt((float)this.Technology / 19f);
    }

    /// <summary>
    /// Defect = 15 - education bonus + (100 - empls) * 0.45. With empls 67 and no finished research
    /// that is 15 + 33 * 0.45 = 29.85. With empls 0 and no research it is 60, and with empls 100
    /// plus the main-engineer research it is 0. _isPartOfOne divides the result by 100.
    /// </summary>
    public static float DefectPercent(double _empls, bool _isPartOfOne = false)
    {
        float edu_value = 0;

        // Tiers are checked from highest to lowest, so only the best finished education research
        // counts.
        if (Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.EducationMainEngineer).CurrentStatus == ResearchState.Status.Finished)
        {
            edu_value = FactoryState.MAINENGINEER_EDU_DEFECT;
        }
        else if (Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.EducationEngineer).CurrentStatus == ResearchState.Status.Finished)
        {
            edu_value = FactoryState.ENGINEERS_EDU_DEFECT;
        }
        else if (Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.EducationWorker).CurrentStatus == ResearchState.Status.Finished)
        {
            edu_value = FactoryState.WORKERS_EDU_DEFECT;
        }

        // Each missing empls point adds 45/100 = 0.45 defect points.
        float technology_defect_1 = FactoryState.TECHNOLOGY_LVL_1_VALUE;
        double onePercentTechDefect = technology_defect_1 / FactoryState.MAX_PERCENT_VALUE;

        float result = FactoryState.MAINENGINEER_EDU_DEFECT - edu_value + (float)((100d - _empls) * onePercentTechDefect);
        if (_isPartOfOne)
        {
            result /= FactoryState.MAX_PERCENT_VALUE;
        }
        return result;
    }

    /// <summary>
    /// Returns the translated help text for the direction. Unknown directions give an empty string.
    /// </summary>
    public string GetHelpStr(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        string result = string.Empty;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = LangManager.Translate("LBLY0293");
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = LangManager.Translate("LBLY0294");
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = LangManager.Translate("LBLY0295");
                break;
        }
        return result;
    }

    /// <summary>
    /// Positive _value raises the rating and negative lowers it. The result is clamped to 0..100,
    /// e.g. fame 98 + 5 becomes 100.
    /// </summary>
    public void AddDirectionValue(double _value, ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                this.fame += _value;
                if (this.fame > 100d)
                {
                    this.fame = 100d;
                }
                else if (this.fame < 0d)
                {
                    this.fame = 0d;
                }
                // Only a fame gain refreshes the order cards' not-enough-fame status; losses and
                // other directions leave it alone.
                if (_value > 0)
                {
                    OrderCard.ReinitStatusFameNotEnough();
                }
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                this.technology += _value;
                if (this.technology > 100d)
                {
                    this.technology = 100d;
                }
                else if (this.technology < 0d)
                {
                    this.technology = 0d;
                }
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                this.empls += _value;
                if (this.empls > 100d)
                {
                    this.empls = 100d;
                }
                else if (this.empls < 0d)
                {
                    this.empls = 0d;
                }
                break;
        }
        // Alarms are re-evaluated after every change, including changes that only hit a clamp
        // bound.
        ShowAlarm();
    }

    /// <summary>
    /// For each rating, a value under its threshold sets the window flag once (guarded by the
    /// latch). A value at or over the threshold resets the latch and clears the flag if it is set.
    /// </summary>
    protected void ShowAlarm()
    {
        // The fame threshold comes from the game data manager. When that manager is null, the code
        // takes the else branch and the fame alarm is cleared.
        if (Singleton.Instance.IsGameDataManagerNotNull() && fame < Singleton.Instance.gameDataManager.factoryFameAlarm)
        {
            if (!fameAlarmShown)
            {
                MainEngineerMessageWindowController.Instance.ShowFameAlarm = true;
                fameAlarmShown = true;
            }
        }
        else
        {
            fameAlarmShown = false;
            if (MainEngineerMessageWindowController.Instance.ShowFameAlarm)
            {
                MainEngineerMessageWindowController.Instance.ShowFameAlarm = false;
            }
        }
        // Technology and empls thresholds are read from StockManager, with no null check on the
        // game data manager.
        if (technology < StockManager.Instance.FactoryTechnologyAlarm)
        {
            if (!technologyAlarmShown)
            {
                MainEngineerMessageWindowController.Instance.ShowTechnologyAlarm = true;
                technologyAlarmShown = true;
            }
        }
        else
        {
            technologyAlarmShown = false;
            if (MainEngineerMessageWindowController.Instance.ShowTechnologyAlarm)
            {
                MainEngineerMessageWindowController.Instance.ShowTechnologyAlarm = false;
            }
        }
        if (empls < StockManager.Instance.FactoryEmplsAlarm)
        {
            if (!emplsAlarmShown)
            {
                MainEngineerMessageWindowController.Instance.ShowEmplsAlarm = true;
                emplsAlarmShown = true;
            }
        }
        else
        {
            emplsAlarmShown = false;
            if (MainEngineerMessageWindowController.Instance.ShowEmplsAlarm)
            {
                MainEngineerMessageWindowController.Instance.ShowEmplsAlarm = false;
            }
        }
    }

    /// <summary>
    /// Exceptions from any step are caught and logged by message only, so one failed tick leaves
    /// the ratings as far as they got.
    /// </summary>
    public void ProcessTimer()
    {
        try
        {
            // No decay is applied on the first tick, because the elapsed time measured then would
            // span the period before this state was active.
            if (this.isFirstTick)
            {
                this.isFirstTick = false;
                return;
            }

            // Elapsed time since the game data's last update tick. A zero or negative span applies
            // no decay.
            TimeSpan timeDiff = Singleton.CurrentDateTime - Singleton.Instance.gameDataManager.lastUpdateTick;
            if (timeDiff.TotalMilliseconds > 0)
            {
                // Locked directions keep their value and do not decay.
                if (this.IsDirectionUnlocked(ImproveFactoryServiceDescription.FactoryDirection.Fame))
                {
                    AddDirectionValue(CalcDecrease(ImproveFactoryServiceDescription.FactoryDirection.Fame, timeDiff), ImproveFactoryServiceDescription.FactoryDirection.Fame);
                }
                if (this.IsDirectionUnlocked(ImproveFactoryServiceDescription.FactoryDirection.Technology))
                {
                    AddDirectionValue(CalcDecrease(ImproveFactoryServiceDescription.FactoryDirection.Technology, timeDiff), ImproveFactoryServiceDescription.FactoryDirection.Technology);
                }
                if (this.IsDirectionUnlocked(ImproveFactoryServiceDescription.FactoryDirection.Empls))
                {
                    AddDirectionValue(CalcDecrease(ImproveFactoryServiceDescription.FactoryDirection.Empls, timeDiff), ImproveFactoryServiceDescription.FactoryDirection.Empls);
                }
            }
            // Runs on every non-first tick, whether or not any decay was applied.
            OrderManager.RefrashOrdersAlarmCircle();
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("FactoryState.ProcessTimer() | {0}", ex.Message));
        }
    }

    /// <summary>
    /// Negative delta for AddDirectionValue: -(rate per second) * seconds. For example, an hourly
    /// decrease of 36 gives 0.01 per second, so 90 seconds returns -0.9.
    /// </summary>
    public double CalcDecrease(ImproveFactoryServiceDescription.FactoryDirection _direction, TimeSpan _timeDiff)
    {
        return (-1d) * this.GetDecreasePerSec(_direction) * (_timeDiff.TotalMilliseconds / 1000d);
    }

    /// <summary>
    /// StockManager values are per hour; dividing by 3600 gives the per-second rate. Unknown
    /// directions give 0.
    /// </summary>
    public double GetDecreasePerSec(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        double result = 0d;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = StockManager.Instance.FactoryFameDecrease / 3600d;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = StockManager.Instance.FactoryTechnologyDecrease / 3600d;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = StockManager.Instance.FactoryEmplsDecrease / 3600d;
                break;
        }
        return result;
    }

    /// <summary>
    /// Alarm latches are left as they are; the next AddDirectionValue call updates them.
    /// </summary>
    public void InitDefault()
    {
        this.fame = FactoryState.FAME_LVL_1_VALUE;
        this.technology = FactoryState.TECHNOLOGY_LVL_1_VALUE;
        this.empls = FactoryState.EMPLS_VLV_1_VALUE;
        this.isFirstTick = true;
    }

    /// <summary>
    /// Only the fame message is formatted, filled with the fame alarm threshold, or with 100 when
    /// the game data manager is null.
    /// </summary>
    public static string GetAlarmMessageByType(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        string result = string.Empty;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = string.Format(LangManager.Translate("LBLY0296"), Singleton.Instance.IsGameDataManagerNotNull() ? Singleton.Instance.gameDataManager.factoryFameAlarm : MAX_PERCENT_VALUE);
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = LangManager.Translate("LBLY0297");
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = LangManager.Translate("LBLY0298");
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns false when the game data manager is null or the direction is unknown, which also
    /// stops decay in ProcessTimer.
    /// </summary>
    public bool IsDirectionUnlocked(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        bool result = false;
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            switch (_direction)
            {
                case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                    result = Singleton.Instance.gameDataManager.isFactoryFameUnlocked;
                    break;
                case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                    result = Singleton.Instance.gameDataManager.isFactoryTechnologyUnlocked;
                    break;
                case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                    result = Singleton.Instance.gameDataManager.isFactoryEmplsUnlocked;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the per-direction education flag from the game data manager. Returns false when the
    /// manager is null or the direction is unknown.
    /// </summary>
    public bool IsDirectionEduDone(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        bool result = false;
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            switch (_direction)
            {
                case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                    result = Singleton.Instance.gameDataManager.isFactoryFameEduDone;
                    break;
                case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                    result = Singleton.Instance.gameDataManager.isFactoryTechnologyEduDone;
                    break;
                case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                    result = Singleton.Instance.gameDataManager.isFactoryEmplsEduDone;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Maps a direction to the service type used for its education. Unknown directions fall back to
    /// CorporateEvent, the same value as empls.
    /// </summary>
    public static ImproveFactoryServiceDescription.ImproveFactoryServiceType GetEduType(ImproveFactoryServiceDescription.FactoryDirection _direction)
    {
        ImproveFactoryServiceDescription.ImproveFactoryServiceType result = ImproveFactoryServiceDescription.ImproveFactoryServiceType.CorporateEvent;
        switch (_direction)
        {
            case ImproveFactoryServiceDescription.FactoryDirection.Fame:
                result = ImproveFactoryServiceDescription.ImproveFactoryServiceType.ExhibitionAdvert;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Technology:
                result = ImproveFactoryServiceDescription.ImproveFactoryServiceType.NanoTechnology;
                break;
            case ImproveFactoryServiceDescription.FactoryDirection.Empls:
                result = ImproveFactoryServiceDescription.ImproveFactoryServiceType.CorporateEvent;
                break;
        }
        return result;
    }
}
