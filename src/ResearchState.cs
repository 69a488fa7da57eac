/*
 * Tracks one research in the scene: its status, its timer and which window tile prefab shows it.
 * Permanent research counts processedTime up from 0 to totalTime. Temporary research starts with
 * processedTime at totalTime, counts down to 0, then passes through Finished back to None.
 * SetStatus is the only path that changes status: it checks the transition, runs the description's
 * start or finish action, reprocesses active player targets on finish and can refresh open
 * research tiles and messages.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class ResearchState : SceneObjectState, IUIWindowTile
{
	public const string SCENEOBJECTID_PREFIX = "Research_";

	protected ResearchDescription.ResearchType researchType;

	public ResearchState(ResearchDescription.ResearchType _researchType)
		:base(_researchType.ToString())
	{
		researchType = _researchType;
		totalTime = ResearchDescription.totalTime;
		InitProcessedTime(ResearchDescription);
	}

	public ResearchDescription ResearchDescription
	{
		get
		{
			return (ResearchDescription)ItemDescription;
		}
	}

	public enum Status
	{
		None,
		Started,
		Finished
	}

	protected Status status = Status.None;

	public Status CurrentStatus
	{
		get
		{
			return status;
		}
	}

	public ResearchDescription.ResearchType ResearchType
	{
		get
		{
			return researchType;
		}
	}

	public override string SceneObjectIdPrefix()
	{
		return SCENEOBJECTID_PREFIX;
	}

	protected void InitProcessedTime(ResearchDescription _researchDescription)
	{
		if (_researchDescription.isTmp)
		{
			// For temporary research processedTime holds the time left, so it starts full.
			processedTime = totalTime;
		}
		else
		{
			processedTime = 0f;
		}

		lastTickTime = Singleton.CurrentDateTime;
	}

	public ItemDescription GetItemDescription()
	{
		return ItemDescription;
	}

	public GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
	{
		var ret = Singleton.Instance.uiManager.prefabWindowTileResearchDefault;
		switch (_prefabType)
		{
			case ItemDescription.ItemPrefabType.PremiumResearch:
				ret = Singleton.Instance.uiManager.prefabWindowTileResearchPremium;
				break;
		}
		return ret;
	}

	public SceneObjectState GetSceneObjectState()
	{
		return this;
	}

	public bool Visible()
	{
		return true;
	}

	public void SetStatus(Status _newStatus, bool _updateWindowTile = false)
	{
		// Invalid transitions are logged and leave status and timers unchanged.
		if (!ValidateChangeStatus(status, _newStatus))
		{
			Debug.LogError(string.Format("Невозможно изменить статус исследования с {0} на {1}", status.ToDescription(), _newStatus.ToDescription()));
			return;
		}
		status = _newStatus;

		switch (status)
		{
			case Status.Started:
				InitProcessedTime(ResearchDescription);
				ResearchDescription.StartAction();
				break;
			case Status.Finished:
				ResearchDescription.FinishAction();
				
				//PlayersTarget при готовности исследования сбрасываем обработку активаций
				PlayersTargetState.ProcessAllActive();
				
				break;
		}

		if (_updateWindowTile && GameObject.FindObjectOfType<WindowTileIniterResearch>())
		{
			foreach (var wt in GameObject.FindObjectsOfType<WindowTileIniterResearch>().ToList().FindAll(x => x.ResearchState == this))
			{
				wt.InitViewByState();
			}
		}

		if (_updateWindowTile && GameObject.FindObjectOfType<MEMessageResearchController>())
		{
			foreach (var wt in GameObject.FindObjectsOfType<MEMessageResearchController>().ToList().FindAll(x => x.ResearchState == this))
			{
				wt.InitViewByState();
			}
		}
	}

	public bool ValidateChangeStatus(Status _oldStatus, Status _newStatus)
	{
		// The allowed moves are None to Started, Started to Finished, Finished to None, and None
		// straight to Finished. Started to None or Finished to Started, for example, return false.
		var ret = false;
		if (_oldStatus == Status.None && _newStatus == Status.Started)
		{
			ret = true; //началось
		}
		else if (_oldStatus == Status.Started && _newStatus == Status.Finished)
		{
			ret = true; //завершилось
		}
		else if (_oldStatus == Status.Finished && _newStatus == Status.None)
		{
			ret = true; //во временное исследование перешло из законченного
		}
		else if (_oldStatus == Status.None && _newStatus == Status.Finished)
		{
			ret = true; //для постоянного завершилось
		}
		return ret;
	}

	public override void Update(float _deltaTime, float _preProcessedTime)
	{
		base.Update(_deltaTime, _preProcessedTime);

		switch (status)
		{
			case Status.Started:
				if (ResearchDescription.isTmp)
				{
					if (processedTime <= 0f)
					{
						// Both transitions run in one tick, so a finished temporary research ends
						// in None and can be started again.
						SetStatus(Status.Finished, true);
						SetStatus(Status.None, true);
					}
				}
				else
				{
					if (processedTime >= totalTime)
					{
						SetStatus(Status.Finished, true);
					}
				}
				break;
		}
	}

	public override void IncProcessedTime(float _deltaTime)
	{
		if (ResearchDescription.isTmp)
		{
			processedTime -= _deltaTime;
		}
		else
		{
			processedTime += _deltaTime;
		}
	}

	public int GetProcessedTime4WindowTile()
	{
		// For permanent research the tile gets the time left, never below 0: totalTime 3600 and
		// processedTime 1000 give 2600. For temporary research processedTime already is the time
		// left.
		var ret = TimeLeftInt();
		if (ResearchDescription.isTmp)
		{
			ret = (int)ProcessedTime;
		}
		return ret;
	}

	public void SetTotalTime(float _value)
	{
		totalTime = _value;
	}
}
