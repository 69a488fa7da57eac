/*
 * A tile list that each subclass refills in SortList. InitFromList empties the list and adds every
 * source element cast to IUIWindowTile.
 */
using System.Collections.Generic;

public class WindowTileListScroll : List<IUIWindowTile> 
{
	public WindowTileListScroll()
	{
	}

	public void InitFromList<T>( List<T> _list )
	{
		RemoveAll(delegate(IUIWindowTile x){ return true;});

		foreach( IUIWindowTile curElement in _list )
		{
			Add( curElement );
		}
	}

	public virtual void SortList()
	{
	}
}
