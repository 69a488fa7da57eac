/*
 * Sorts the shared active order list in place by time left, then refills the tiles from it.
 */
using System;

public class WindowTileListScrollOrderActive : WindowTileListScroll 
{
	public WindowTileListScrollOrderActive()
	{
	}

	public override void SortList()
	{
		base.SortList();

		Singleton.Instance.gameDataManager.orderActiveList.Sort( 
			delegate( OrderActiveState _a, OrderActiveState _b ) 
			{ 
				// Less time left comes first, so an order with 30 left goes before one with 90.
				if( _a.TimeLeftInt() >= _b.TimeLeftInt() )
				{
					return 1;
				}			
			
				return -1;
			}  
		);

		InitFromList<OrderActiveState>( Singleton.Instance.gameDataManager.orderActiveList );
	}
}
