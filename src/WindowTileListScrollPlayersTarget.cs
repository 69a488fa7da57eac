/*
 * Sorts the shared player target list in place, then refills the tiles from it.
 */
using System;

public class WindowTileListScrollPlayersTarget : WindowTileListScroll 
{
	public WindowTileListScrollPlayersTarget()
	{
	}

	public override void SortList()
	{
		base.SortList();

		Singleton.Instance.gameDataManager.playersTargetList.Sort( 
		delegate( PlayersTargetState _a, PlayersTargetState _b ) 
		{ 
			// Unfinished targets come before finished ones. Within the same state a higher
			// PlayersLvl comes first, so level 5 goes before level 3. When levels match, a higher
			// Type comes first.
			if( _a.IsDone() == _b.IsDone() )
			{
				if( _a.PlayersLvl() != _b.PlayersLvl() )
				{
					if( _a.PlayersLvl() > _b.PlayersLvl() )
					{	
						return -1;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if( _a.Type > _b.Type )
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
			}
			else
			{
				if(  !_a.IsDone() && _b.IsDone() )
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
					
		}  );

		InitFromList<PlayersTargetState>( Singleton.Instance.gameDataManager.playersTargetList );
	}
}
