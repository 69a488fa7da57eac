/// <summary>
/// Experience target that is done once the game's done-order counter is above zero. It pays 21
/// experience, returns 0 from PlayersLvl, can always be activated, and has empty activation and
/// completion texts.
/// </summary>
[System.Serializable]
public class PlayersTargetState_1_FirstOrder : PlayersTargetState
{
    public PlayersTargetState_1_FirstOrder(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.FirstOrderIsDone;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 21;
    }

    public override int PlayersLvl()
    {
        return 0;
    }

    public override string DescriptionTxt()
    {
        return LangManager.Translate("LBLY0349");
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        return Singleton.Instance.gameDataManager.doneOrderCounter > 0;
    }

    public override bool ValidateActivate()
    {
        return true;
    }

    public override string TitleTxt()
    {
        return LangManager.Translate("LBLY0347");
    }

    public override string CompleteTxt()
    {
        return string.Empty;
    }

}
