/*
 * Gold target that is done once the player's level is 90 or more. It pays 1000 gold and returns 80
 * from PlayersLvl. Its completion text joins a translated label, "+1000" and a second translated
 * label, ending with a full stop.
 */
using System;

[Serializable]
public class PlayersTargetState_GetLvl_90 : PlayersTargetStateLvl
{

    public PlayersTargetState_GetLvl_90(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetLvl_90;
        profitType = ProfitType.Gold;
    }

    public override int ProfitValue()
    {
        return 1000;
    }

    public override int PlayersLvl()
    {
        return 80;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        return Singleton.Instance.gameDataManager.playerState.Lvl >= 90;
    }

    public override string CompleteTxt()
    {
        return string.Format("{0} +{1} {2}.", LangManager.Translate("LBLY0379"), ProfitValue(), LangManager.Translate("LBLY0373"));
    }
}
