/// <summary>
/// Refills the tiles with the item descriptions on the order stop list.
/// </summary>
public class WindowTileListScrollOrderStopList : WindowTileListScroll
{
	public WindowTileListScrollOrderStopList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<ItemDescription>( Singleton.Instance.orderItemRepository.GetStopList() );
	}
}
