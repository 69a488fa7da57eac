/*
 * Level goal met once at least three workshops in the game data are constructed, rewarding
 * experience and returning false from ShowMessageIfDoneInActivation; ValidateDone counts
 * constructed entries of workshopList.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_BuyWorkshop_3 : PlayersTargetStateLvl
{
	static System.Predicate<WorkshopState> isConstructedWorkshop = delegate(WorkshopState x) 
	{
		return x.isConstructed;
	};

	public PlayersTargetState_BuyWorkshop_3(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.BuyWorkshop_3;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 100;
	}

	public override int PlayersLvl()
	{
		return 9;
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
		// Example: four entries with two constructed give 2, below the threshold of 3.
		return Singleton.Instance.gameDataManager.workshopList.FindAll(isConstructedWorkshop).Count >= 3;
    }
	
    public override string CompleteTxt()
    {
		return LangManager.Translate("LBLY0365");
    }
}
