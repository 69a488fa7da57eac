/*
 * Base for targets that require owning a number of machines of one type. Subclasses supply the
 * count and the type. ValidateDone counts matching machines placed in any workshop, plus those
 * held in the machine store.
 */
using System;

[Serializable]
public abstract class PlayersTargetState_BuyMachines : PlayersTargetStateLvl
{

    public abstract int NeedMachines();

    public abstract MachineDescription.TypeOfMachine TypeOfMachine();

    public PlayersTargetState_BuyMachines(string _itemId) : base(_itemId)
    {
        profitType = ProfitType.Exp;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        // Example: with 3 needed, workshops holding 2 and the store 1 give 3, so the target is
        // done. The store is checked only when the workshops fall short.
        int machinesCounter = 0;
        foreach (var workshopState in Singleton.Instance.gameDataManager.workshopList)
        {
            machinesCounter += workshopState.machinesInsideList.FindAll(x => x.typeOfMachine == TypeOfMachine()).Count;
            if (machinesCounter >= NeedMachines())
            {
                break;
            }
        }
        if (machinesCounter < NeedMachines())
        {
            machinesCounter += Singleton.Instance.gameDataManager.machineStoreList.FindAll(x => x.machineState != null && x.machineState.typeOfMachine == TypeOfMachine()).Count;
        }
        return machinesCounter >= NeedMachines();
    }
}
