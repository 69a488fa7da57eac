/*
 * Refills the tiles with gameDataManager's workshop list; StateList returns that list itself, not
 * a copy.
 */
using System.Collections.Generic;

public class WindowTileListScrollWorkshopList : WindowTileListScroll 
{
	public WindowTileListScrollWorkshopList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<WorkshopState>( StateList() );
	}

	public static List<WorkshopState> StateList()
	{
		return Singleton.Instance.gameDataManager.workshopList;
	}
}
