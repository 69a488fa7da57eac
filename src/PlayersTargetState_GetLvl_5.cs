/*
 * Level goal that completes once the player's level is 5 or more, paying 5000 in the Rub profit
 * type, with a PlayersLvl value of 4.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_5 : PlayersTargetStateLvl
{
    public PlayersTargetState_GetLvl_5(string _itemId)
		: base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetLvl_5;
        profitType = PlayersTargetState.ProfitType.Rub;
    }
    
	public override int ProfitValue()
	{
		return 5000;
	}

	public override int PlayersLvl()
	{
		return 4;
	}

    public override string ActivateTxt()
    {
        return string.Empty;
    }

	public override bool ValidateDone()
	{
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 5;
	}
	
	public override string CompleteTxt()
    {
		// Example: the translated text, " 5000 ", the RUB description and a full stop.
		return LangManager.Translate("LBLY0360") + " " + ProfitValue() + " " + Singleton.Currency.RUB.ToDescription() + ".";
    }
}
