/*
 * Refills the tiles with factory improvement services for one direction.
 */
using System.Collections.Generic;

public class WindowTileListScrollImproveFactory : WindowTileListScroll 
{
	/// <summary>
	/// Selects which direction's services SortList loads, so set it before calling SortList.
	/// </summary>
	public ImproveFactoryServiceDescription.FactoryDirection direction;

	public WindowTileListScrollImproveFactory()
	{
	}

	public override void SortList()
	{
		base.SortList();

		InitFromList<ImproveFactoryServiceDescription>( StateList( direction) );
	}
	
	public static List<ImproveFactoryServiceDescription> StateList( ImproveFactoryServiceDescription.FactoryDirection _direction )
	{
		return ImproveFactoryServiceDescription.GetServicesByDirection( _direction );
	}
}
