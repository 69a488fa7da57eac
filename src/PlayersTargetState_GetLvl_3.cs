/*
 * Level goal that completes once the player's level is at least 3, paying 3000 in the Rub profit
 * type.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_3 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_3(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_3;
		profitType = PlayersTargetState.ProfitType.Rub;
	}

	public override int ProfitValue()
	{
		return 3000;
	}

	public override int PlayersLvl()
	{
		return 2;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 3;
	}

	public override string CompleteTxt()
	{
		// Example result: the translated text, then " 3000 ", then the RUB description and a full
		// stop.
		return LangManager.Translate("LBLY0357") + " " + ProfitValue() + " " + Singleton.Currency.RUB.ToDescription() + ".";
	}
}
