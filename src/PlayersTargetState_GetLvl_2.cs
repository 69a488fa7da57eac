/*
 * Level goal that completes once the player's level is 2 or more, paying 2000 in the Rub profit
 * type.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayersTargetState_GetLvl_2 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_2(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_2;
		profitType = PlayersTargetState.ProfitType.Rub;
	}

	public override int ProfitValue()
	{
		return 2000;
	}

	public override int PlayersLvl()
	{
		return 1;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 2;
	}

	public override string CompleteTxt()
	{
		// Builds the translated text, a space, 2000, a space, the RUB description and a full stop.
		return LangManager.Translate("LBLY0358") + " " + ProfitValue() + " " + Singleton.Currency.RUB.ToDescription() + ".";
	}
}
