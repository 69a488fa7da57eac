/// <summary>
/// Asks gameDataManager to re-sort its machine store list, then fills the tiles from it in that
/// order.
/// </summary>
public class WindowTileListScrollMachineStore : WindowTileListScroll 
{
	public WindowTileListScrollMachineStore()
	{
	}

	public override void SortList()
	{
		base.SortList();

		Singleton.Instance.gameDataManager.ResortMachineStoreList();
		
		InitFromList<MachineStoreCellState>( Singleton.Instance.gameDataManager.machineStoreList );
	}

}
