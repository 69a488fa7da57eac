/*
 * Holds one line of a rating table (country, name, level, position, value and whether it is the
 * current player) drawn with the rating-line prefab. The empty Add2AllItemRepository override
 * replaces the base registration step, and BuyMethod returns false. RatingValueStr prints the
 * value as an integer, and subclasses override it.
 */
using UnityEngine;

public class RatingItemDescription : ItemDescription {
	public string infoStr = string.Empty;
	public RatingManager.RatingCountry 	country;
	public string 						ratingName;
	public int 							ratingPlayerLvl;
	public int 							position;
	public double						ratingValue;
	public bool 						isCurrentPlayer;
	public int 							counter;

	public RatingItemDescription(string _itemId = "") : base(_itemId) {
	}

	protected override void Add2AllItemRepository() {

	}
	public override void AddShopTileButtonListeners(UnityEngine.UI.Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency) {
	}
	public override bool BuyMethod(Singleton.Currency _currency) {
		return false;
	}
	public override string ResourcesPath() {
		return string.Empty;
	}
	public override GameObject GetTilePrefab(ItemPrefabType _prefabType = ItemPrefabType.Default) {
		return Singleton.Instance.uiManager.prefabWindowTileRatingLine;
	}
	public virtual string RatingValueStr() {
		return Singleton.Double2StrInt(ratingValue);
	}
}
