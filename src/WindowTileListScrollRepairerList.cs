/*
 * Refills the tiles with repairer employees; the static StateList gives other code the same
 * source.
 */
using System.Collections.Generic;

public class WindowTileListScrollRepairerList : WindowTileListScroll 
{
	public WindowTileListScrollRepairerList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<ManState>( StateList() );
	}
	
	public static List<ManState> StateList()
	{
		return Singleton.Instance.hrManager.GetEmpsList( ManState.ManType.Repairer );
	}
}
