/// <summary>
/// Refills the tiles with the player status descriptions held by PlayerStatusManager.
/// </summary>
public class WindowTileListScrollPlayerStatus : WindowTileListScroll 
{
	public WindowTileListScrollPlayerStatus()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<PlayerStatusDescription>( PlayerStatusManager.Instance.PlayerStatusList );
	}
}
