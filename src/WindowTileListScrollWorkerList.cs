/*
 * Refills the tiles with worker employees; the static StateList gives other code the same source.
 */
using System.Collections.Generic;

public class WindowTileListScrollWorkerList : WindowTileListScroll
{
	public WindowTileListScrollWorkerList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<ManState>( StateList() );
	}
	
	public static List<ManState> StateList()
	{
		return Singleton.Instance.hrManager.GetEmpsList( ManState.ManType.Worker );
	}
}
