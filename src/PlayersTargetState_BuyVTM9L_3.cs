/// <summary>
/// Target to own three VTM9L machines, counted by the shared PlayersTargetState_BuyMachines check.
/// It rewards 150 experience, returns 18 from PlayersLvl and shows a translated completion text.
/// </summary>
[System.Serializable]
public class PlayersTargetState_BuyVTM9L_3 : PlayersTargetState_BuyMachines
{
    public PlayersTargetState_BuyVTM9L_3(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.BuyVTM9L_3;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 150;
    }

    public override int PlayersLvl()
    {
        return 18;
    }

    public override int NeedMachines()
    {
        return 3;
    }

    public override MachineDescription.TypeOfMachine TypeOfMachine()
    {
        return MachineDescription.TypeOfMachine.VTM9L;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0389");
    }
}
