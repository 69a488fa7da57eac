/// <summary>
/// Refills the tiles with the item descriptions on the order white list.
/// </summary>
public class WindowTileListScrollOrderWhiteList : WindowTileListScroll 
{
	public WindowTileListScrollOrderWhiteList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<ItemDescription>( Singleton.Instance.orderItemRepository.GetWhiteList() );
	}
}
