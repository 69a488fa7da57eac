/*
 * Gold target that is done once the player's level is 60 or more. It pays 800 gold and returns 50
 * from PlayersLvl. Its completion text joins a translated label, "+800" and a second translated
 * label, ending with a full stop.
 */
using System;

[Serializable]
public class PlayersTargetState_GetLvl_60 : PlayersTargetStateLvl
{
    public PlayersTargetState_GetLvl_60(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetLvl_60;
        profitType = ProfitType.Gold;
    }

    public override int ProfitValue()
    {
        return 800;
    }

    public override int PlayersLvl()
    {
        return 50;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        return Singleton.Instance.gameDataManager.playerState.Lvl >= 60;
    }

    public override string CompleteTxt()
    {
        return string.Format("{0} +{1} {2}.", LangManager.Translate("LBLY0376"), ProfitValue(), LangManager.Translate("LBLY0373"));
    }
}
