/// <summary>
/// Asks gameDataManager to re-sort its material store list, then fills the tiles from it in that
/// order.
/// </summary>
public class WindowTileListScrollMaterialStore : WindowTileListScroll 
{
	public WindowTileListScrollMaterialStore()
	{
	}

	public override void SortList()
	{
		base.SortList();

		Singleton.Instance.gameDataManager.ResortMaterialStoreList();
		
		InitFromList<MaterialStoreCellState>( Singleton.Instance.gameDataManager.materialStoreList );
	}
}
