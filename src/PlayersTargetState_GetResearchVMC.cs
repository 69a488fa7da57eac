/*
 * Level goal that completes when the VerticalMachiningCenter research is finished, giving 40
 * experience with a PlayersLvl value of 15.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetResearchVMC : PlayersTargetStateLvl
{
	static System.Predicate<ResearchState> isVerticalMachiningCenterResearch = delegate(ResearchState x) 
	{
		return x.ResearchType == ResearchDescription.ResearchType.VerticalMachiningCenter;
	};

	public PlayersTargetState_GetResearchVMC(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetResearchVMC;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 40;
	}

	public override int PlayersLvl()
	{
		return 15;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		// The static predicate selects the VerticalMachiningCenter research, and the goal passes
		// only once that entry's CurrentStatus is Finished.
		return Singleton.Instance.gameDataManager.researchList.Find(isVerticalMachiningCenterResearch).CurrentStatus == ResearchState.Status.Finished;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0370");
	}
}
