using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Finds the way of a man over the workshop floor, tile by tile. A man steps along one axis at a
/// time (see ManController.MoveByPath), so only the four side neighbours of a tile are steps. The
/// tiles under machines (Workshop.unwalkableTilesList) can't be walked; busyTilesList only keeps
/// machines apart when they are placed, and the men stand on it at their machines.
/// </summary>
public class PathFinder
{
	protected int lenX;

	protected int lenY;

	// true - по тайлу нельзя пройти
	protected bool[,] unwalkableMap;

	// Шаги к четырем соседям тайла
	protected static readonly int[] stepsX = { 1, -1, 0, 0 };
	protected static readonly int[] stepsY = { 0, 0, 1, -1 };

	public PathFinder(Workshop _workshop)
	{
		SetMap(_workshop);
	}

	/// <summary>
	/// Takes the floor size and the tiles under machines as they are now.
	/// </summary>
	public void SetMap(Workshop _workshop)
	{
		lenX = _workshop.GetLenX();
		lenY = _workshop.GetLenY();
		unwalkableMap = new bool[lenX, lenY];

		foreach (WorkshopTileState tile in _workshop.unwalkableTilesList)
		{
			int x = Mathf.RoundToInt(tile.curIsoPos.x);
			int y = Mathf.RoundToInt(tile.curIsoPos.y);
			if (IsOnMap(x, y))
			{
				unwalkableMap[x, y] = true;
			}
		}
	}

	protected bool IsOnMap(int _x, int _y)
	{
		return _x >= 0 && _y >= 0 && _x < lenX && _y < lenY;
	}

	protected bool IsWalkable(int _x, int _y)
	{
		return IsOnMap(_x, _y) && !unwalkableMap[_x, _y];
	}

	/// <summary>
	/// A shortest path of whole tiles (boxed Vector2) from _begin to _end, both included; the tile
	/// a man stands on counts as walkable, so he can leave a tile a machine was just put on. Empty
	/// when _end can't be reached.
	/// </summary>
	public ArrayList GetPath(Vector2 _begin, Vector2 _end)
	{
		ArrayList path = new ArrayList();

		int beginX = Mathf.RoundToInt(_begin.x);
		int beginY = Mathf.RoundToInt(_begin.y);
		int endX = Mathf.RoundToInt(_end.x);
		int endY = Mathf.RoundToInt(_end.y);

		if (beginX == endX && beginY == endY)
		{
			path.Add(new Vector2(beginX, beginY));
			return path;
		}

		if (!IsWalkable(endX, endY) || !IsOnMap(beginX, beginY))
		{
			return path;
		}

		// Поиск в ширину: все шаги одной цены, так что первый дошедший до цели путь самый короткий.
		// cameFrom хранит номер тайла (x + y * lenX), с которого на него пришли; -1 - еще не были
		int[] cameFrom = new int[lenX * lenY];
		for (int i = 0; i < cameFrom.Length; i++)
		{
			cameFrom[i] = -1;
		}
		int begin = beginX + beginY * lenX;
		int end = endX + endY * lenX;
		Queue<int> queue = new Queue<int>();
		cameFrom[begin] = begin;
		queue.Enqueue(begin);

		while (queue.Count > 0 && cameFrom[end] < 0)
		{
			int tile = queue.Dequeue();
			int x = tile % lenX;
			int y = tile / lenX;
			for (int i = 0; i < stepsX.Length; i++)
			{
				int nextX = x + stepsX[i];
				int nextY = y + stepsY[i];
				if (IsWalkable(nextX, nextY) && cameFrom[nextX + nextY * lenX] < 0)
				{
					cameFrom[nextX + nextY * lenX] = tile;
					queue.Enqueue(nextX + nextY * lenX);
				}
			}
		}

		if (cameFrom[end] >= 0)
		{
			for (int tile = end; tile != begin; tile = cameFrom[tile])
			{
				path.Insert(0, new Vector2(tile % lenX, tile / lenX));
			}
			path.Insert(0, new Vector2(beginX, beginY));
		}

		return path;
	}
}
