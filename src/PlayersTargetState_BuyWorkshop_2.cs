/*
 * Level goal met once at least two workshops in the game data are constructed, rewarding
 * experience; ValidateDone filters workshopList with the static isConstructed predicate and
 * compares the count.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_BuyWorkshop_2 : PlayersTargetStateLvl
{
	static System.Predicate<WorkshopState> isConstructedWorkshop = delegate(WorkshopState x) 
	{
		return x.isConstructed;
	};

	public PlayersTargetState_BuyWorkshop_2(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.BuyWorkshop_2;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 100;
	}

	public override int PlayersLvl()
	{
		return 6;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

    public override bool ShowMessageIfDoneInActivation()
    {
        return false;
    }

    public override bool ValidateDone()
    {
		// Example: three workshops with two constructed give a count of 2, which meets the
		// threshold.
		return Singleton.Instance.gameDataManager.workshopList.FindAll(isConstructedWorkshop).Count >= 2;
    }

    public override string CompleteTxt()
    {
		return LangManager.Translate("LBLY0365");
    }
}
