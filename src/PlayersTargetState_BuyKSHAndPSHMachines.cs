/*
 * Decides whether the player owns at least one KSH1432 and at least one PSH7140 machine, counting
 * machines inside workshops and in machine store cells. ValidateDone searches the workshops first
 * and reads the store only for a type still missing; the static predicates hold the type tests.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_BuyKSHAndPSHMachines : PlayersTargetStateLvl
{
    static System.Predicate<MachineState> isKSHMachine = delegate(MachineState x) 
	{
        return x.typeOfMachine == MachineDescription.TypeOfMachine.KSH1432;
    };
    
    static System.Predicate<MachineState> isPSHMachine = delegate(MachineState x) 
	{
        return x.typeOfMachine == MachineDescription.TypeOfMachine.PSH7140;
    };
	
    /// <summary>
    /// Store cells can be empty, so these predicates test machineState for null before reading its
    /// type.
    /// </summary>
    static System.Predicate<MachineStoreCellState> isKSHMachineCell = delegate(MachineStoreCellState x) 
	{
        return (x.machineState != null && x.machineState.typeOfMachine == MachineDescription.TypeOfMachine.KSH1432);
    };
    
    static System.Predicate<MachineStoreCellState> isPSHMachineCell = delegate(MachineStoreCellState x) 
	{
        return (x.machineState != null && x.machineState.typeOfMachine == MachineDescription.TypeOfMachine.PSH7140);
    };

	public PlayersTargetState_BuyKSHAndPSHMachines(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.BuyKSHAndPSHMachines;
		profitType = PlayersTargetState.ProfitType.Exp;
	}

	public override int ProfitValue()
	{
		return 100;
	}

	public override int PlayersLvl()
	{
		return 7;
	}

	public override string ActivateTxt()
	{
		return string.Empty;
	}

	public override bool ValidateDone()
	{
		bool _verifyKSHMachine = false;
		bool _verifyPSHMachine = false;
		
		foreach (var _workshopState in Singleton.Instance.gameDataManager.workshopList)
		{
			// Each flag is ORed so that a hit in an earlier workshop is kept; the loop stops as
			// soon as both are found.
			_verifyKSHMachine = _verifyKSHMachine || _workshopState.machinesInsideList.Exists(isKSHMachine);
			
			_verifyPSHMachine = _verifyPSHMachine || _workshopState.machinesInsideList.Exists(isPSHMachine);
			
			if (_verifyKSHMachine && _verifyPSHMachine)
			{
				break;
			}
		}

		// Example: a KSH in a workshop and a PSH only in the store gives true after this fallback.
		if (!_verifyKSHMachine || !_verifyPSHMachine)
		{
			_verifyKSHMachine = _verifyKSHMachine || Singleton.Instance.gameDataManager.machineStoreList.Exists(isKSHMachineCell);
			
			_verifyPSHMachine = _verifyPSHMachine || Singleton.Instance.gameDataManager.machineStoreList.Exists(isPSHMachineCell);
		}
		
		return _verifyKSHMachine && _verifyPSHMachine;
	}

	public override string CompleteTxt()
	{
		return LangManager.Translate("LBLY0364");
	}
}
