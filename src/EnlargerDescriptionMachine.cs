/*
 * Store enlarger for machines: Enlarge appends one empty machine cell, built from
 * MachineState.ConstructNone, to the game data's machine store list.
 */
using UnityEngine;

public class EnlargerDescriptionMachine : EnlargerDescription {

	public EnlargerDescriptionMachine(float _priceRUB, float _priceGold): base(_priceRUB, _priceGold){
		tileTxt = LangManager.Translate("LBLY0401");
	}
	
	public static MachineStoreCellState EmptyStoreCellState(){
		return new MachineStoreCellState(MachineState.ConstructNone());
	}

	//================
	public override StoreCellState GetEmptyStoreCellState(){
		return EmptyStoreCellState();
	}
	
	public override void Enlarge(){
		// The cast relies on GetEmptyStoreCellState returning a MachineStoreCellState, as this
		// class's override does.
		Singleton.Instance.gameDataManager.machineStoreList.Add(
			(MachineStoreCellState)GetEmptyStoreCellState());
	}
	
	public override string BuyRequestMessage(){

		return LangManager.Translate("LBLY0402");
	}

	public override bool ShowInLvlInfoWindow () {
		return false;
	}
}
