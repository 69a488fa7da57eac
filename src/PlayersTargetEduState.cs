/*
 * Base for tutorial steps: each step is an Education target that stays out of the target list,
 * gives no profit, needs no level and has empty description and completion texts. DoneEducation
 * skips the tutorial by marking every unfinished education target done without a message, except
 * the excluded types and isEduV11 targets, and then clears educationIsActive.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class PlayersTargetEduState : PlayersTargetState
{
	protected PlayersTargetEduState(string _itemId)
		: base(_itemId)
	{
		kind = TargetKind.Education;
	}

	public override bool ShowInList()
	{
		return false;
	}

	public override int ProfitValue()
	{
		return 0;
	}

	public override int PlayersLvl()
	{
		return 0;
	}

	public override string DescriptionTxt()
	{
		string ret = string.Empty;
		return ret;
	}

	public static void DoneEducation()
	{
		foreach (var _eduTarget in Singleton.Instance.gameDataManager.playersTargetList.FindAll(x => x.Kind == TargetKind.Education && x.Status != TargetStatus.Done && x.Type != TargetType.CNCResearchEdu && x.Type != TargetType.GetFreeCoins && !x.isEduV11))
		{
			_eduTarget.SetDone(false);
			_eduTarget.InitView();
		}
		Singleton.Instance.gameDataManager.educationIsActive = false;
	}

	public override string CompleteTxt()
	{
		string ret = string.Empty;
		return ret;
	}

	public override string OkButtonText()
	{
		string ret = LangManager.Translate("LBLY0313");
		return ret;
	}
}
