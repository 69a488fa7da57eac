/*
 * Level goal that completes at player level 30 or above, with a Gold profit of 100 and a
 * PlayersLvl value of 20.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_30 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_30(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_30;
		profitType = PlayersTargetState.ProfitType.Gold;
	}

	public override int ProfitValue()
	{
		return 100;
	}

	public override int PlayersLvl()
	{
		return 20;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 30;
	}

	public override string CompleteTxt()
	{
		// Format gives the first translation, then " +100 ", then the second translation and a
		// full stop.
		return string.Format("{0} +{1} {2}.", LangManager.Translate("LBLY0372"), ProfitValue(), LangManager.Translate("LBLY0373"));
	}
}
