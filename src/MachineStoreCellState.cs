/*
 * Wraps a MachineState as a store cell. The constructor passes the machine's item id to the base
 * class and copies its machine type. That type then decides whether the cell is blank and which
 * description GetItemDescription returns.
 */
using UnityEngine;
using UnityEngine.UI;
using LM = LangManager;

[System.Serializable]
public class MachineStoreCellState : StoreCellState {
	public const string SCENEOBJECTID_PREFIX = "MachineStoreCell_";
	/// <summary>
	/// The cast throws if the inherited ItemDescription is not a MachineDescription.
	/// </summary>
	public MachineDescription MachineDescription { get { return (MachineDescription)ItemDescription; }}
	public MachineDescription.TypeOfMachine typeOfMachine;
	public MachineState machineState;

	public MachineStoreCellState(MachineState _machineState) : base(_machineState.ItemId) {
		InitFromMachineState(_machineState);
	}
	
	public override string SceneObjectIdPrefix() {return SCENEOBJECTID_PREFIX;}

	/// <summary>
	/// Calling this again rebinds the cell to another machine state, and typeOfMachine is refreshed
	/// so IsBlank follows the new machine.
	/// </summary>
	public void InitFromMachineState(MachineState _machineState) {
		machineState = _machineState;
		typeOfMachine = machineState.typeOfMachine;
	}
	
	public override ItemDescription GetItemDescription()
	{
		// пустую ячейку не грузим в хранилище
		ItemDescription result;
		if (typeOfMachine == MachineDescription.TypeOfMachine.None) {
			result = new MachineDescription(MachineDescription.KindOfMachine.None,MachineDescription.TypeOfMachine.None);
		}
		else {
			result = this.ItemDescription;
		}
		// A null result is logged but still returned to the caller.
		if(result == null)
			Debug.LogError(string.Format("В хранилище materialItemRepository не найден материал {0}", typeOfMachine));
		return result;
	}

	public override GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
	{
		return Singleton.Instance.uiManager.prefabWindowTileStoreMachine;
	}

	public bool IsBlank() {return typeOfMachine == MachineDescription.TypeOfMachine.None;}
}
