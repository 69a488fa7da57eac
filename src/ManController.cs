/*
 * Moves a person figure from tile to tile along a list of iso positions. Each frame it takes one
 * step on one axis at MOVESPEED tiles per second and sets a direction action state for the
 * animation. SetPath takes a path at once only if it starts at the current tile. Any other path
 * waits in newPath, and MoveByPath asks the workshop pathfinder for a route from the current or
 * next tile before swapping it in. When the path is used up, the figure stops and may respawn or
 * remove its scene object.
 */
using System.Collections;
using UnityEngine;

public class ManController : IsoObject
{
	public const float SPAWN_POS_X = 24f;
	public const float SPAWN_POS_Y = 18f;
	public const float MOVESPEED = 1.5f;

	public bool needRespawn = false;
	public bool needDestroy = false;
	/// <summary>
	/// True once newPath has been recomputed by the pathfinder and may replace path.
	/// </summary>
	protected bool newPathWasCalculated = false;
	/// <summary>
	/// path.Count saved when newPath was recomputed during a walk; a different count means the next
	/// tile was reached, which is when the swap happens.
	/// </summary>
	protected int pathLen = 0;

	public enum ActionState
	{
		Stop,
		DownLeft,
		DownRight,
		UpLeft,
		UpRight,
		Work
	};

	public Vector3 ZeroTileManPos = new Vector3(0f,-3.42f,0f);

	/// <summary>
	/// Starts at the constant spawn tile; a subclass or the inspector may give another value.
	/// </summary>
	public Vector2 WorkerSpawnPos = SpawnPos();

	/// <summary>
	/// path is the active route, consumed from index 0; newPath is a pending route whose last
	/// element is the destination.
	/// </summary>
	protected ArrayList path = new ArrayList();
	protected ArrayList newPath = new ArrayList();

	public ManState ManState
	{
		get
		{
			return (ManState)sceneObjectState;
		}
	}

	override public Vector2 GetSpawnPos()
	{
		return WorkerSpawnPos;
	}

	public override Vector3 ZeroTilePos()
	{
		return ZeroTileManPos;
	}

	public static Vector2 SpawnPos()
	{
		return new Vector2(SPAWN_POS_X, SPAWN_POS_Y);
	}

	public void SetPath(ArrayList _path, bool _needDestroy)
	{
		Vector2 prePathPos = new Vector2(-1f, -1f);
		// For a non-empty path, the target becomes its last element. An empty path goes into
		// newPath, so nothing is queued and the current path keeps running.
		if (_path.Count > 0)
		{
			prePathPos = (Vector2) _path [0];
			ManState.targetIsoPos = (Vector2) _path [_path.Count - 1];
		}

		// A path that does not start at the current tile is queued for recomputation instead of
		// being followed from a wrong start.
		if (_path.Count == 0 || prePathPos.x != IsoPos.x || prePathPos.y != IsoPos.y)
		{
			newPath = _path;
			newPathWasCalculated = false;
			pathLen = 0;
		}
		else
		{
			path = _path;
		}
		needDestroy = _needDestroy;
	}

	public void SetPath(ArrayList _path)
	{
		SetPath(_path, needDestroy);
	}

	public ArrayList GetPath()
	{
		return path;
	}

	public void RecalcPath(bool _clearPath = true)
	{
		if(_clearPath) path = new ArrayList();
		// Nothing is done when the target itself is unwalkable. Otherwise there are up to six
		// pathfinder tries, each logged on failure, and if all fail the figure is moved straight
		// to the target.
		if (!Singleton.Instance.workshop.unwalkableTilesList.Exists(x => x.curIsoPos == ManState.targetIsoPos))
		{
			bool fined = false;
			int failCount = 0;
			while(!fined){
				ArrayList localPath = Singleton.Instance.workshop.GetPath(ManState.curIsoPos, ManState.targetIsoPos);
				if(localPath.Count > 0)
				{
					SetPath(localPath);
					fined = true;
				}else{
					Debug.LogWarning(ManState.curIsoPos);
					Debug.LogWarning(ManState.targetIsoPos);
					foreach(WorkshopTileState wts in Singleton.Instance.workshop.unwalkableTilesList)
					{
						Debug.Log(wts.curIsoPos);
					}
				}
				failCount++;
				//if fail >5 exit
				if(failCount>5)break;
			}
			if(!fined)
			{
				//тыпырнёмся
				SetPositionIso(ManState.targetIsoPos);
			}

		}
	}

	private void MoveByPath()
	{
		// When standing still with a pending route, one frame recomputes it from the current tile
		// and the next frame takes it over.
		if(path.Count == 0 && newPath.Count != 0)
		{
			if (newPathWasCalculated)
			{
				path = newPath;
				newPathWasCalculated = false;
				pathLen = 0;
				newPath = new ArrayList();
			}
			else
			{
				newPath = Singleton.Instance.workshop.GetPath(IsoPos, (Vector2)newPath[newPath.Count - 1]);
				newPathWasCalculated = true;
			}
		}
		if(path.Count!=0)
		{
			ManState.inTransit = true;
			Vector2 NextPoint = (Vector2)path[0];
			Vector2 pos =  IsoPos;

			// While walking, a pending route is recomputed from the next tile and used only once
			// that tile has been reached, so the figure never leaves the grid.
			if(newPath.Count!= 0)
			{
				if (!newPathWasCalculated)
				{
					newPath = Singleton.Instance.workshop.GetPath(NextPoint, (Vector2)newPath[newPath.Count - 1]);
					newPathWasCalculated = true;
					pathLen = path.Count;
				}
				else if (pathLen != path.Count)
				{
					path = newPath;
					NextPoint = (Vector2)path[0];
					newPathWasCalculated = false;
					pathLen = 0;
					newPath = new ArrayList();
				}
			}

			if (path.Count == 0)
			{
				Debug.LogError("ManController MoveByPath() if (path.Count == 0)");
			}
			else if(NextPoint.x == pos.x && NextPoint.y == pos.y)
			{
				path.RemoveAt(0);
				if(path.Count > 0)
				{
					NextPoint = (Vector2)path[0];
				}
			}
			
			// Only one axis changes per step. Overshoot is clamped to the tile, and that tile is
			// removed from the path.
			if(pos.x == NextPoint.x)
			{
				if(pos.y > NextPoint.y)
				{
					ManState.actionState = (int)ActionState.DownRight;
					pos.y -= MOVESPEED*Time.deltaTime;
					if(pos.y <= NextPoint.y)
					{
						pos.y = NextPoint.y;
						if(path.Count>0)
						{
							path.RemoveAt(0);
						}
					}
				}
				else
				{
					ManState.actionState = (int)ActionState.UpLeft;
					pos.y += MOVESPEED*Time.deltaTime;
					if(pos.y >= NextPoint.y)
					{
						pos.y = NextPoint.y;
						if(path.Count>0)
						{
							path.RemoveAt(0);
						}
					}
				}
			}
			else
			{
				if(pos.x > NextPoint.x)
				{
					ManState.actionState =  (int)ActionState.DownLeft;
					pos.x -= MOVESPEED*Time.deltaTime;
					if(pos.x <= NextPoint.x)
					{
						pos.x = NextPoint.x;
						if(path.Count>0)
						{
							path.RemoveAt(0);
						}
					}
				}
				else
				{
					ManState.actionState =  (int)ActionState.UpRight;
					pos.x += MOVESPEED*Time.deltaTime;
					if(pos.x >= NextPoint.x)
					{
						pos.x = NextPoint.x;
						if(path.Count>0)
						{
							path.RemoveAt(0);
						}
					}
				}
			}
			SetPositionIso(pos);
		}
		else
		{
			// With the path empty, a move state turns into Stop and any other state is
			// recalculated from the ManState.
			ManState.inTransit = false;
			if (ManState.IsMoveActionState())
			{
				ManState.actionState = (int)ActionState.Stop;
			}
			else
			{
				ManState.actionState = ManState.CalcCurrentActionState();
			}
			if(needRespawn)
			{
				needRespawn = false;
				ManState.ReSpawn();
			}
			// Removal closes the doors and destroys the scene object once the figure has arrived.
			if(needDestroy)
			{
				WorkshopAnimator.Instance.HideDoors();
				Singleton.Instance.gameManager.DestroyGOScene(gameObject);
			}
		}
		SetAnimation();
	}

	override protected void Start()
	{
		base.Start();
		animator = GetComponent<Animator>();
	}

	override protected void Update()
	{
		MoveByPath();
		base.Update();
	}
}
