/// <summary>
/// Refills the tiles with the machine manager's list, called with true.
/// </summary>
public class WindowTileListScrollMachineList : WindowTileListScroll 
{
	public WindowTileListScrollMachineList()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<MachineState>( Singleton.Instance.machineManager.GetMachineList( true ) );
	}
}
