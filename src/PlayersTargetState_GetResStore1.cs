/*
 * Level goal that completes when the StoreSort research is finished, giving 20 experience; the
 * static predicate picks that research from the shared research list.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetResStore1 : PlayersTargetStateLvl
{
	static System.Predicate<ResearchState> isStoreSortResearch = delegate(ResearchState x) 
	{
		return x.ResearchType == ResearchDescription.ResearchType.StoreSort;
	};

	public PlayersTargetState_GetResStore1(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetResearchStore1;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 20;
	}

	public override int PlayersLvl()
	{
		return 5;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		// Find returns the first StoreSort entry, and only the Finished status counts; any other
		// status keeps the goal open.
		return Singleton.Instance.gameDataManager.researchList.Find(isStoreSortResearch).CurrentStatus == ResearchState.Status.Finished;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0354");
	}
}
