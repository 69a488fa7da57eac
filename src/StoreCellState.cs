/*
 * Store cell that holds a quantity of an item; subclasses provide its description and tile prefab,
 * and it is always visible as a window tile.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class StoreCellState : SceneObjectState, IUIWindowTile
{
	public float qty = 0;

	public StoreCellState(string _itemId)
		:base(_itemId)
	{
	}

	public abstract ItemDescription GetItemDescription();
	
	public abstract GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default);

	public SceneObjectState GetSceneObjectState()
	{
		return this;
	}

	public bool Visible()
	{
		return true;
	}
}
