/*
 * Level goal that completes at player level 50 or above, with a Gold profit of 400 and a
 * PlayersLvl value of 40.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_50 : PlayersTargetStateLvl
{
	public PlayersTargetState_GetLvl_50(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetLvl_50;
		profitType = PlayersTargetState.ProfitType.Gold;
	}

	public override int ProfitValue()
	{
		return 400;
	}

	public override int PlayersLvl()
	{
		return 40;
	}

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 50;
    }

    public override string CompleteTxt()
    {
		// Produces the first translation, " +400 ", the second translation shared with the level
		// 30 and 40 goals, and a full stop.
		return string.Format("{0} +{1} {2}.", LangManager.Translate("LBLY0375"), ProfitValue(), LangManager.Translate("LBLY0373"));
    }
}
