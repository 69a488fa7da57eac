/*
 * Models the current workshop floor, a grid 25 by 21 by default. It finds paths on that grid,
 * places men and machines in the scene, and keeps the busy and unwalkable tile lists derived from
 * the machines. Init runs in a fixed order: machines first, then workers at their assigned
 * positions, then employee assignment to free machines, and finally a tile rebuild. Each machine,
 * each worker and the assignment step sits in its own try/catch, so one failure is logged and the
 * rest still load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Workshop 
{
	public const int LenXWorkshopDefault = 25;
		
	public const int LenYWorkshopDefault = 21;
		
	/// <summary>
	/// These lists are cleared and rebuilt by RecalcWorkshopTiles from every machine in the
	/// workshop state.
	/// </summary>
	public List<WorkshopTileState> unwalkableTilesList = new List<WorkshopTileState>();

	public List<WorkshopTileState> busyTilesList = new List<WorkshopTileState>();

	public PathFinder pathFinder; 
	
	private int lenX;
	
	private int lenY;
	
	public Workshop( string _workshopId, int _lenX = LenXWorkshopDefault, int _lenY = LenYWorkshopDefault )
	{
		lenX = _lenX;
		
		lenY = _lenY;
		
		pathFinder = new PathFinder( this );
	}

	public int GetLenX()
	{
		return lenX;
	}
	
	public int GetLenY()
	{
		return lenY;
	}
	
	public ArrayList GetPath( Vector2 _begin, Vector2 _end )
	{
		// The map is handed to the path finder again before each query, so the path follows the
		// current tiles.
		pathFinder.SetMap( this );

		return pathFinder.GetPath( _begin, _end );
	}
	
	/// <summary>
	/// Requires a non-empty SceneObjectId. A man in transit reuses his existing object; otherwise a
	/// new one is created. He is then placed in one of three ways: an in-transit man gets a path,
	/// _inSpawnPos starts him at the spawn point and walks him to his target, and any other man is
	/// set directly on his target.
	/// </summary>
	public void SpawnMan ( ManState _manState, bool _inSpawnPos = false )
	{
		if( _manState.SceneObjectId == String.Empty )
		{
			Debug.LogError( "Невозможно создать рабочего без идентификатора <Workshop.SpawnMan()>" );
			return;
		}
		

		GameObject curGameObject = null;
		
		if( _manState.inTransit )
		{
			//если мы его уже встретили то просто берем его
			//если не встретили, создаем
			curGameObject = _manState.GetGameObject( false );
		}

		//если его не нашли
		if( curGameObject == null )
		{
			// The flag is cleared so a man whose object was just created takes the spawn or direct
			// placement branch below.
			_manState.inTransit = false;

			// Spawning at the door hides the door sprite; WorkshopAnimator shows it again after
			// DOORS_HIDE_TIME.
			if( _manState.curIsoPos == ManController.SpawnPos() )
			{
				WorkshopAnimator.Instance.HideDoors();
			}
		
			curGameObject = Singleton.Instance.gameManager.InstantiateSceneObject( _manState.GetPrefab(), _manState );			
		}
		
		ManController curManController = curGameObject.GetComponent<ManController>();

		if( _manState.inTransit )
		{
			curManController.SetPath( GetPath(_manState.targetIsoPos, _manState.targetIsoPos), false );
		}
		else if( _inSpawnPos )
		{
			Vector2 startPos = curManController.GetSpawnPos();			
			
			// A path is set only when the target differs from the start, so a man whose target is
			// the spawn point simply stands there.
			ArrayList curPath = GetPath( startPos, _manState.targetIsoPos);

			curManController.SetPositionIso( startPos );
			
			if( _manState.targetIsoPos != startPos )
			{
				curManController.SetPath( curPath, false );
			}		
		}
		else
		{
			_manState.curIsoPos = _manState.targetIsoPos;
			
			curManController.SetPositionIso( _manState.curIsoPos );
		}
	}
	
	public MachineController SpawnMachine( MachineDescription _machineDescription, MachineState _machineState )
	{
		GameObject curGameObject = Singleton.Instance.gameManager.InstantiateSceneObject( _machineDescription.gameObject, _machineState );
			
		MachineController curMachineController = curGameObject.GetComponent<MachineController>();
		
		curMachineController.machineDescription= _machineDescription;

		curMachineController.SetPositionIso( _machineState.curIsoPos );
		
		return curMachineController;
	}
	
	public Vector2 CalcSpawnPosMachine( MachineDescription _machineDescription )
	{
		// Converts the machine's zeroTilePos through isoWorld.GetIsoScreenCenter and keeps only x
		// and y.
		return (Vector2) Singleton.Instance.isoWorld.GetIsoScreenCenter( (Vector3) _machineDescription.zeroTilePos, true );
	}
	
	public void Init()
	{
		foreach( MachineState curMachineState in Singleton.Instance.workshopState.machinesInsideList )
		{
			try 
			{
				//специально храним предыдущую позицию станка и даем команду загрузить станок с этой позиции
				if( curMachineState.posBeforeMove != Vector2.zero ) 
				{
					curMachineState.curIsoPos = curMachineState.posBeforeMove;
					curMachineState.posBeforeMove = Vector2.zero;
					curMachineState.CalcMachineTiles(); // нам нужно сразу проревести в тайлы т.к. если мы будем ускорять строительства в цехе до запуска, то таких тайлов просто не будет
				}


				MachineDescription curMachineDescription = curMachineState.MachineDescription;
								
				// A machine with no description is logged and skipped, and the loop moves on to
				// the next one.
				if( curMachineDescription != null )
				{
					SpawnMachine( curMachineDescription, curMachineState );
				}				
				else
				{
					Debug.LogError( String.Format( "В хранилице объектов не найден станок <{0}>", curMachineState.ItemId ) );		
				}
			}
			catch ( Exception x )
			{
				Debug.LogError( x.Message);
			}
		}
		
		//спавним рабочих
		//сразу не получится так как есть рабочие движущиеся между станками, поэтому для начала
		//спавним рабочих которые не в пути и ставим им назначанные им позиции
		foreach( ManState curManState in Singleton.Instance.workshopState.workersInsideList )
		{
			try 
			{
				// Every worker is forced out of transit so he is placed directly on his target.
				curManState.inTransit = false;
								
				SpawnMan( curManState, false );
			}
			catch ( Exception x )
			{
				Debug.LogError( x.Message );
			}
		}
		
		try 
		{
			// This runs only after all machines and workers exist, so employees can be matched to
			// free machines.
			Singleton.Instance.machineManager.FindEmpls4FreeMachines();
		}
		catch ( Exception x )
		{
			Debug.LogError( x.Message );	
		}
		
		RecalcWorkshopTiles();
	}
	
	/// <summary>
	/// Clears both lists and refills them from every machine. It returns false if anything throws,
	/// and the lists may then be only partly filled.
	/// </summary>
	public bool RecalcWorkshopTiles()
	{
		bool recalcResult = true;
				
		try 
		{
			busyTilesList.Clear();
			
			unwalkableTilesList.Clear();
			
			foreach( MachineState curMachineState in Singleton.Instance.workshopState.machinesInsideList )
			{						
				curMachineState.CopyTilePos2SaveList( busyTilesList, curMachineState.CalcBusyTiles() );
				
				curMachineState.CopyTilePos2SaveList( unwalkableTilesList, curMachineState.CalcUnwalkableTilesList() );
			}
		}
		catch
		{
			recalcResult = false;
			
			Debug.LogError( "Workshop.RestoreWorkshopTiles() error" );
		}
			
		return recalcResult;
	}
}
