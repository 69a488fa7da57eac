/*
 * Level goal that completes once the player's level is 4 or more, paying 4000 in the Rub profit
 * type, with a PlayersLvl value of 3.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetLvl_4 : PlayersTargetStateLvl
{
    public PlayersTargetState_GetLvl_4(string _itemId)
		: base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetLvl_4;
        profitType = PlayersTargetState.ProfitType.Rub;
    }

    public override int ProfitValue()
    {
        return 4000;
    }

    public override int PlayersLvl()
    {
        return 3;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
		return Singleton.Instance.gameDataManager.playerState.Lvl >= 4;
    }

    public override string CompleteTxt()
    {
        // The amount comes from ProfitValue, so the text always shows the value ProfitValue
        // returns.
        return LangManager.Translate("LBLY0359") + " " + ProfitValue() + " " + Singleton.Currency.RUB.ToDescription() + ".";
    }
}
