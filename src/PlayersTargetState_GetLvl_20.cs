/*
 * Level goal that completes once the player's level is at least 20, with a Gold profit of 50 and a
 * PlayersLvl value of 10.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_20 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_20(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_20;
		profitType = PlayersTargetState.ProfitType.Gold;
	}

	public override int ProfitValue()
	{
		return 50;
	}

	public override int PlayersLvl()
	{
		return 10;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		// Reads the level from the shared player state on each call.
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 20;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0371");
	}
}
