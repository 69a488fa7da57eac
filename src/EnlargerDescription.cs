/*
 * Abstract shop item that adds one empty cell to a store, with subclasses supplying the empty cell
 * state and Enlarge. A shop click goes through BuyAction's checks, then ValidateEnlarge, then the
 * buyAction delegate, and only after that charges the player; BuyMethod itself changes nothing and
 * reports true.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class EnlargerDescription : ItemDescription {
	public EnlargerDescription(float _priceRUB, float _priceGold): base(ENLARGER_ITEM_ID){
		tileTxt = LangManager.Translate("LBLY0398");
		playerLvl = 0;
		priceRUB = _priceRUB;
		priceGold = _priceGold;
	}
	//===============
	
	public const string RESOURCES_PATH_MAN_ICONS = "WindowElements/";
	public const string ENLARGER_ITEM_ID = "EnlargerIcon";
	
	/// <summary>
	/// Set by the caller before the tile is used; ValidateEnlarge refuses the purchase while it is
	/// null.
	/// </summary>
	public UnityEngine.Events.UnityAction buyAction;
	
	public abstract StoreCellState GetEmptyStoreCellState();

	//================
	public abstract void Enlarge();
	
	public virtual GameObject GetPrefab(){
		return Singleton.Instance.uiManager.prefabEnlargerWindowTile;
	}
	
	public override string ResourcesPath () {
		return RESOURCES_PATH_MAN_ICONS;
	}
	
	public override bool BuyMethod (Singleton.Currency _currency){
		return true;
	}
	
	public virtual string BuyRequestMessage(){

		return LangManager.Translate("LBLY0399");
	}
	
	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter,  Singleton.Currency _currency){
		_button.onClick.AddListener(	() => {
			BuyAction(() => 
			{
				if(ValidateEnlarge()){
					buyAction();
					// Charged after buyAction runs, as a negative amount of the chosen currency,
					// with zero experience.
					Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), 0, true);
				}
			}, _currency, _shopTileIniter, LangManager.Translate("LBLY0400"));
		});
	}
	
	protected virtual bool ValidateEnlarge(){
		return buyAction != null;
	}
	
	public override bool ShowInLvlInfoWindow () {
		return false;
	}
}
