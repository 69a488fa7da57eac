/*
 * Level goal that completes at player level 40 or above, with a Gold profit of 200 and a
 * PlayersLvl value of 30.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_40 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_40(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_40;
		profitType = PlayersTargetState.ProfitType.Gold;
	}

	public override int ProfitValue()
	{
		return 200;
	}

	public override int PlayersLvl()
	{
		return 30;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 40;
	}

	public override string CompleteTxt()
	{
		// Same format as GetLvl_30 and GetLvl_50, producing the first translation, " +200 ", the
		// second translation and a full stop.
		return string.Format("{0} +{1} {2}.", LangManager.Translate("LBLY0374"), ProfitValue(), LangManager.Translate("LBLY0373"));
	}
}
