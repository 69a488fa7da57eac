/*
 * Saved state of one workshop: its tile lists, the workers and machines inside it, its display
 * name and its construction progress. A workshop starts built only for a premium description or id
 * "1". Others gain processed time through UpdateStates until Update sees it reach TotalTime, then
 * mark themselves built, re-check active player targets and recalculate workshop prices. The class
 * also acts as a UI window tile and derives an Ok, Warning or Alarm status from its machines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorkshopState : SceneObjectState, IUIWindowTile
{
    public const string SCENEOBJECTID_PREFIX = "Workshop_";

    protected WorkshopDescription.Type typeOfWorkshop;
    protected string workshopName = string.Empty;
    protected string workshopId = string.Empty;
    public bool isConstructed = true;

    public List<WorkshopTileState> unwalkableTilesList = new List<WorkshopTileState>();

    public List<WorkshopTileState> busyTilesList = new List<WorkshopTileState>();

    public List<ManState> workersInsideList = new List<ManState>();

    /// <summary>Все машины в мастерской</summary>
    public List<MachineState> machinesInsideList = new List<MachineState>();

    public WorkshopState(string _workshopId, WorkshopDescription.Type _typeOfWorkshop) : base(_typeOfWorkshop.ToString())
    {
        typeOfWorkshop = _typeOfWorkshop;
        workshopId = _workshopId;
        // Every other workshop starts unbuilt and waits for its build timer.
        isConstructed = WorkshopDescription.isPremium || _workshopId == "1";
        totalTime = WorkshopDescription.BuildingTime();
        // workshopName is still empty at this point, so a new workshop always gets the translated
        // label plus a space and its id, as in label + " 2".
        if(workshopName == string.Empty)
        {
            workshopName = LangManager.Translate("LBLY0311") + string.Format(" {0}", WorkshopId);
        }
    }

    public string WorkshopName
    {
        get
        {
            // Rebuilds the default name whenever the stored one is null or empty, so callers never
            // receive an empty name.
            if(workshopName == null || workshopName == string.Empty)
            {
                workshopName = LangManager.Translate("LBLY0311")+string.Format(" {0}", WorkshopId);
            }
            return workshopName;
        }
    }

    public string WorkshopId
    {
        get
        {
            return workshopId;
        }
    }

    public WorkshopDescription WorkshopDescription
    {
        get
        {
            return (WorkshopDescription)this.ItemDescription;
        }
    }

    #region SceneObjectState
    public override string SceneObjectIdPrefix()
    {
        return SCENEOBJECTID_PREFIX;
    }
    #endregion

	public void LoadWorkshop()
	{
		// Replaces whatever workshop the singleton held with one for this id. It must be assigned
		// before Init runs on it.
		Singleton.Instance.workshop = new Workshop (WorkshopId, 25, 21);
		Singleton.Instance.workshop.Init();
	}

    #region IUIWindowTile
    public ItemDescription GetItemDescription()
    {
        return ItemDescription;
    }

    public GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
    {
        // Returns the same go-to tile prefab whatever _prefabType is.
        GameObject gameObject = Singleton.Instance.uiManager.prefabWindowTileWorkdhopGoTo;
        return gameObject;
    }

    public SceneObjectState GetSceneObjectState()
    {
        return this;
    }

    public bool Visible()
    {
        return true;
    }
    #endregion

    #region ConstructingProgress
    /// <summary>
    /// Количество сотрудников указанного типа
    /// </summary>
    public int CountEmplsInside(ManState.ManType _type)
    {
        return workersInsideList.FindAll(x => x.manType == _type).Count;
    }

    public string CountWorkersInsideStr(ManState.ManType _type)
    {
        return Singleton.Int2Str(CountEmplsInside(_type));
    }

    public int CountMachinesInside()
    {
        return machinesInsideList.Count;
    }

    public string CountMachinesInsideStr()
    {
        return Singleton.Int2Str(CountMachinesInside());
    }

    public int CountOrdersInside()
    {
        // Counts entries in the global active order list whose WorkshopId matches this workshop.
        return Singleton.Instance.gameDataManager.orderActiveList.FindAll(x => x.WorkshopId == WorkshopId).Count;
    }

    public string CountOrdersInsideStr()
    {
        return Singleton.Int2Str(CountOrdersInside());
    }

    public float ConstructingProgressPercent(bool _partOfOne = true)
    {
        // Ratio of processed time to total build time, multiplied by 100 when _partOfOne is false.
        return (processedTime / TotalTime) * (_partOfOne ? 1 : 100);
    }

    public string ConstructingProgressText()
    {
        string str = UIManager.Int2TimeStrWithNoDays(TimeLeftInt());
        return str;
    }

    public override void Update(float _deltaTime, float _preProcessedTime)
    {
        base.Update(_deltaTime, _preProcessedTime);
        // Reaching the build time flags the workshop as built, which drops it from UpdateStates.
        // Active targets are then re-evaluated, since a built workshop can change their results,
        // and workshop prices are recalculated.
        if (processedTime >= TotalTime)
        {
            isConstructed = true;
            PlayersTargetState.ProcessAllActive();
            WorkshopItemRepository.RecalcPrice(true);
        }
    }

    public static void UpdateStates()
    {
        // FindAll returns a separate list, so flags that change during the loop do not affect the
        // iteration.
        foreach (WorkshopState workshopState in Singleton.Instance.gameDataManager.workshopList.FindAll(x => !x.isConstructed))
        {
            workshopState.IncProcessedTime(true);
        }
    }
    #endregion

    public WSStatus GetCurrentStatus()
    {
        WSStatus wrkshpStatus = WSStatus.Ok;
        // Alarm wins over Warning. Any machine that is broken, or fully degraded, and not yet
        // repaired gives Alarm. Failing that, any machine with positive rub, gold or experience
        // profit gives Warning; otherwise the status is Ok.
        bool alarm = machinesInsideList.Exists(x => (x.IsBroken && !x.IsRepaired) || (x.CurStatus == MachineState.Status.FullDegradation && !x.IsRepaired));
        if(alarm)
        {
            wrkshpStatus = WSStatus.Alarm;
        }
        else
        {
            bool warning = machinesInsideList.Exists(x => x.ProfitRub > 0 || x.ProfitGold > 0 || x.ProfitExp > 0);
            if (warning)
            {
                wrkshpStatus = WSStatus.Warning;
            }
        }
        return wrkshpStatus;
    }

    public bool HasProfitMachine()
    {
        // True when any machine inside reports HasProfit.
        return machinesInsideList.Exists(x => x.HasProfit());
    }

    public enum WSStatus
    {
        Ok = 0,
        Warning = 1,
        Alarm = 2
    }
}
