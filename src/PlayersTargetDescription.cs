/*
 * Display-only description of a player target, keyed by any id, with icons under
 * "PlayersTargets/". Tiles get no listeners, BuyMethod reports success without effect, and it is
 * hidden from the level-info window.
 */
using UnityEngine;

public class PlayersTargetDescription : ItemDescription {
	public PlayersTargetDescription(string _id) : base(_id){}
	public const string RESOURCES_PATH_MACHINE_ICONS = "PlayersTargets/";
	
	public override string ResourcesPath() {
		return RESOURCES_PATH_MACHINE_ICONS;
	}
	
	public override bool BuyMethod(Singleton.Currency _currency) {
		return true;
	}
	
	public override void AddShopTileButtonListeners(UnityEngine.UI.Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency) {
	}
	
	public override bool ShowInLvlInfoWindow() {
		return false;
	}
}
