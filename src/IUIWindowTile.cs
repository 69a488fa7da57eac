using UnityEngine;

/// <summary>
/// An item that a scrolling window shows as a tile: catalogue descriptions and saved states alike.
/// </summary>
public interface IUIWindowTile
{
    // Hidden items are left out unless the window shows all items
    bool Visible();

    GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType);

    ItemDescription GetItemDescription();

    // Null for catalogue items, which have no saved state
    SceneObjectState GetSceneObjectState();
}
