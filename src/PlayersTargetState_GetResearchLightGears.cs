/*
 * Level goal that completes when the LightGears research is finished, giving 40 experience with a
 * PlayersLvl value of 15.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetResearchLightGears : PlayersTargetStateLvl
{
	static System.Predicate<ResearchState> isLightGearsResearch = delegate(ResearchState x) 
	{
		return x.ResearchType == ResearchDescription.ResearchType.LightGears;
	};

	public PlayersTargetState_GetResearchLightGears(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetResearchLightGears;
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
		// Finds the first LightGears entry in the shared research list and passes only when its
		// CurrentStatus equals Finished.
		return Singleton.Instance.gameDataManager.researchList.Find(isLightGearsResearch).CurrentStatus == ResearchState.Status.Finished;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0367");
	}
}
