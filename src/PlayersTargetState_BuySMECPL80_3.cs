/// <summary>
/// Target to own three SMECPL80 machines, counted by the shared PlayersTargetState_BuyMachines
/// check. It rewards 300 experience, returns 27 from PlayersLvl and shows a translated completion
/// text.
/// </summary>
[System.Serializable]
public class PlayersTargetState_BuySMECPL80_3 : PlayersTargetState_BuyMachines
{
    public PlayersTargetState_BuySMECPL80_3(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.BuySMECPL80_3;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 300;
    }

    public override int PlayersLvl()
    {
        return 27;
    }

    public override int NeedMachines()
    {
        return 3;
    }

    public override MachineDescription.TypeOfMachine TypeOfMachine()
    {
        return MachineDescription.TypeOfMachine.SMECPL80;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0391");
    }
}
