/// <summary>
/// Target to own three CT61160 machines, counted by the shared PlayersTargetState_BuyMachines
/// check. It rewards 200 experience, returns 23 from PlayersLvl and shows a translated completion
/// text.
/// </summary>
[System.Serializable]
public class PlayersTargetState_BuyCT61160_3 : PlayersTargetState_BuyMachines 
{

    public PlayersTargetState_BuyCT61160_3(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.BuyCT61160_3;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 200;
    }

    public override int PlayersLvl()
    {
        return 23;
    }

    public override int NeedMachines()
    {
        return 3;
    }

    public override MachineDescription.TypeOfMachine TypeOfMachine()
    {
        return MachineDescription.TypeOfMachine.CT61160;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0390");
    }
}
