/*
 * Level goal that completes when the StoreSheet research is finished, giving 40 experience with a
 * PlayersLvl value of 15.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetResearchStore2 : PlayersTargetStateLvl
{
	static System.Predicate<ResearchState> isStoreSheetResearch = delegate(ResearchState x) 
	{
		return x.ResearchType == ResearchDescription.ResearchType.StoreSheet;
	};

	public PlayersTargetState_GetResearchStore2(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetResearchStore2;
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
		// Reads the first StoreSheet entry of the shared research list; any CurrentStatus other
		// than Finished keeps the goal open.
		return Singleton.Instance.gameDataManager.researchList.Find(isStoreSheetResearch).CurrentStatus == ResearchState.Status.Finished;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0369");
	}
}
