/*
 * Describes a player status for display: its id and tile text come from StatusType, its icons load
 * from "PlayerStatus/" and its tiles use the player-status prefab. It cannot be bought or clicked:
 * BuyMethod reports success without effect, no listeners are added, icons are not scaled, and it
 * is kept out of the level-info window.
 */
using UnityEngine;
using TMTAssets.EasyMobileMinimap;


public class PlayerStatusDescription : ItemDescription {
	public const string RESOURCES_PATH_MAN_ICONS = "PlayerStatus/";
	protected PlayerStatusManager.StatusType statusType; 

	public PlayerStatusDescription(PlayerStatusManager.StatusType _statusType) : base(_statusType.ToString()){
		statusType = _statusType;
		tileTxt = _statusType.ToDescription();
	}

	public PlayerStatusManager.StatusType StatusType {
		get {return statusType;}
	}
	public override void AddShopTileButtonListeners(UnityEngine.UI.Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency) {
	}
	
	public override bool BuyMethod(Singleton.Currency _currency) {
		return true;
	}
	public override string ResourcesPath() {
		return RESOURCES_PATH_MAN_ICONS;
	}

	public override GameObject GetTilePrefab(ItemPrefabType _prefabType = ItemPrefabType.Default) {
		return Singleton.Instance.uiManager.prefabWindowTilePlayerStatus;
	}

	public override bool ScaleIcon() {
		return false;
	}
	public override bool ShowInLvlInfoWindow() {
		return false;
	}
}
