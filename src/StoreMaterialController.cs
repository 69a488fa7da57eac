/*
 * Store cell for a material type. The type's name becomes the base item id, and a None type marks
 * the cell as blank. For a blank cell, GetItemDescription builds a placeholder description instead
 * of reading the inherited one.
 */
using UnityEngine;
using UnityEngine.UI;
using LM = LangManager;

[System.Serializable]
public class MaterialStoreCellState : StoreCellState {
	public const string SCENEOBJECTID_PREFIX = "MaterialStoreCell_";
	/// <summary>
	/// The enum name is used as the item id, so a None cell gets the id "None".
	/// </summary>
	public MaterialStoreCellState(MaterialDescription.MaterialType _materialType) : base(_materialType.ToString())
	{
		materialType = _materialType;
	}

	public MaterialDescription MaterialDescription { get { return (MaterialDescription)ItemDescription; } }
	public override string SceneObjectIdPrefix() {return SCENEOBJECTID_PREFIX;}
	public MaterialDescription.MaterialType materialType;

	public override ItemDescription GetItemDescription()
	{
		// пустую ячейку не грузим в хранилище
		ItemDescription result;
		if (materialType == MaterialDescription.MaterialType.None) {
			result = new MaterialDescription(MaterialDescription.MaterialType.None);
		}
		else {
			result = this.ItemDescription;
		}
		// Only the non-blank branch can yield null, and it is logged rather than thrown.
		if(result == null)
			Debug.LogError(string.Format("В хранилище materialItemRepository не найден материал {0}", materialType));
		return result;
	}

	public override GameObject GetTilePrefab(ItemDescription.ItemPrefabType _prefabType = ItemDescription.ItemPrefabType.Default)
	{
		return Singleton.Instance.uiManager.prefabWindowTileStoreMaterial;
	}

	public bool IsBlank() {return materialType == MaterialDescription.MaterialType.None;}

	/// <summary>
	/// Only the type and qty carry over; everything else comes from the constructor.
	/// </summary>
	public MaterialStoreCellState Copy() {
		return new MaterialStoreCellState(materialType) {qty = qty};
	}
}
