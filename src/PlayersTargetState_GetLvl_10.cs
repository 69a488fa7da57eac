/*
 * Level goal that completes when the player's level reaches 10 or more and returns a Gold profit
 * of 20, with a PlayersLvl value of 5.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_10 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_10(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_10;
		profitType = PlayersTargetState.ProfitType.Gold;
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
		// A player already past level 10 also passes.
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 10;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0356");
	}
}
