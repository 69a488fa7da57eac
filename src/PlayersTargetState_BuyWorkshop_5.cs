/*
 * Level goal met once at least five workshops are constructed, giving 250 experience; ValidateDone
 * re-counts the constructed workshops from the shared game data on every call.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_BuyWorkshop_5 : PlayersTargetStateLvl
{
	static System.Predicate<WorkshopState> isConstructedWorkshop = delegate(WorkshopState x) 
	{
		return x.isConstructed;
	};

	public PlayersTargetState_BuyWorkshop_5(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.BuyWorkshop_5;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 250;
	}

	public override int PlayersLvl()
	{
		return 14;
	}

	public override bool ShowMessageIfDoneInActivation()
	{
		return false;
	}
	
	public override string ActivateTxt()
	{
		return string.Empty;
	}

    public override bool ValidateDone()
    {
		// Example: five constructed and one unconstructed give a count of 5, which meets the
		// threshold.
		return Singleton.Instance.gameDataManager.workshopList.FindAll(isConstructedWorkshop).Count >= 5;
    }

    public override string CompleteTxt()
    {
		return LangManager.Translate("LBLY0365");
    }
}
