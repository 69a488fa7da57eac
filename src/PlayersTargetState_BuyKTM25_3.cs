/// <summary>
/// Target to own three KTM25 machines, counted by the shared PlayersTargetState_BuyMachines check.
/// It rewards 500 experience, returns 35 from PlayersLvl and shows a translated completion text.
/// </summary>
[System.Serializable]
public class PlayersTargetState_BuyKTM25_3 : PlayersTargetState_BuyMachines 
{

    public PlayersTargetState_BuyKTM25_3(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.BuyKTM25_3;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 500;
    }

    public override int PlayersLvl()
    {
        return 35;
    }

    public override int NeedMachines()
    {
        return 3;
    }

    public override MachineDescription.TypeOfMachine TypeOfMachine()
    {
        return MachineDescription.TypeOfMachine.KTM25;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0392");
    }
}
