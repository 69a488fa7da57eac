/*
 * Level goal that completes when the EducationRepairer research is finished, giving 40 experience
 * with a PlayersLvl value of 15; ValidateDone finds that research through the static predicate.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetResearchEducationRepairer : PlayersTargetStateLvl
{
	static System.Predicate<ResearchState> isEducationRepairerResearch = delegate(ResearchState x) 
	{
		return x.ResearchType == ResearchDescription.ResearchType.EducationRepairer;
	};

	public PlayersTargetState_GetResearchEducationRepairer(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetResearchEducationRepairer;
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
		// Only the Finished status counts, so any other status leaves the goal open.
		return Singleton.Instance.gameDataManager.researchList.Find(isEducationRepairerResearch).CurrentStatus == ResearchState.Status.Finished;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0368");
	}
}
