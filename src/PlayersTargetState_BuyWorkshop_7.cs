/*
 * Level goal met once at least seven workshops are constructed, giving 500 experience; its
 * completion text uses the same translation key as the other workshop goals.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_BuyWorkshop_7 : PlayersTargetStateLvl
{
	static System.Predicate<WorkshopState> isConstructedWorkshop = delegate(WorkshopState x) 
	{
		return x.isConstructed;
	};

	public PlayersTargetState_BuyWorkshop_7(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.BuyWorkshop_7;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 500;
	}

	public override int PlayersLvl()
	{
		return 20;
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
		// A count above 7 also passes, so the check stays true if more workshops become
		// constructed.
		return Singleton.Instance.gameDataManager.workshopList.FindAll(isConstructedWorkshop).Count >= 7;
    }

    public override string CompleteTxt()
    {
		return LangManager.Translate("LBLY0365");
    }
}
