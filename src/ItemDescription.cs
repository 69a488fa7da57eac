/*
 * Base for purchasable items shown as window tiles: it holds the RUB and gold prices, required
 * level, experience reward and display texts, and each instance registers itself with
 * AllItemsRepository when constructed. Subclasses supply ResourcesPath, BuyMethod and the shop
 * button wiring. The BuyAction overloads fill in default error and action texts and end in one
 * method that asks gameManager to validate the purchase, then either routes it through a
 * confirmation request or runs the action at once, depending on a setting.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public abstract class ItemDescription : IUIWindowTile {
	public const int MAX_SPECOFFER_COUNT_DEFAULT = 2;
	
	public enum ItemPrefabType {Default, OrderInfoItem, PremiumResearch, NewLvlInfo}
	
	public string tileTxt;
	public float priceRUB;
	public float priceGold;
	protected string itemId;
	public int playerLvl;
	public int expUp;
	public string iconFileName;
	public string description;
	public float totalTime;

	public bool isSpecOffer;
	public int specOfferMaxCount = MAX_SPECOFFER_COUNT_DEFAULT;
	public string offerWindowTypeName = string.Empty;
	public float profitGoldPerDay;
	public bool scaleIcon = true;

	public int listSortNum;//0 default
	
	
	//===============
	public ItemDescription(string _itemId){
		itemId = _itemId;
		
		// Called from the base constructor, so an override runs before the subclass constructor
		// body has set its own fields.
		Add2AllItemRepository();
	}
	
	public string ItemId {
		get {
			return itemId;
		}
	}
	
	protected virtual void Add2AllItemRepository(){
		AllItemsRepository.Instance.itemList.Add(this);
	}
	
	public abstract string ResourcesPath();
	
	public virtual string FullIconFileName(){
		// The icon path is the resource folder followed by the item id, e.g.
		// "WindowElements/EnlargerIcon" for enlargers.
		return ResourcesPath() + itemId;
	}
	
	public virtual Sprite LoadShopIconSprite(string _spriteFileName){
		return Resources.Load(_spriteFileName, typeof(Sprite)) as Sprite;
	}
	public string TileTxt(){
		return tileTxt;
	}
	
	public virtual float PriceValue(Singleton.Currency _currency){
		float _result = 0;
		switch(_currency){
		case Singleton.Currency.RUB: _result = priceRUB; break;
		case Singleton.Currency.Gold: _result = priceGold; break;
		// An unknown currency is logged and priced at 0.
		default: Debug.LogError(string.Format("Неизвестная валюта {0}", _currency));break;
		}		
		return _result;
	}
	
	public ItemDescription GetItemDescription(){
		return this;
	}
	
	public virtual GameObject GetTilePrefab(ItemPrefabType _prefabType = ItemPrefabType.Default){
		// PremiumResearch and Default both get the buy-item prefab.
		GameObject _result = Singleton.Instance.uiManager.prefabWindowTileBuyItem;
		switch(_prefabType){
		case ItemPrefabType.OrderInfoItem:
			_result = Singleton.Instance.uiManager.prefabWindowTileOrderInfoItem;
			break;
		case ItemPrefabType.NewLvlInfo:
			_result = Singleton.Instance.uiManager.prefabWindowTileNewLvlInfo;
			break;
		}
		return _result;
	}
	
	public SceneObjectState GetSceneObjectState(){		
		return null;
	}
		
	public virtual bool Visible(){

		return true;
	}
	
	public virtual bool IsAvailable(){
		// With playerLvl 0 the item is available at every level of 0 or above.
		return playerLvl <= Singleton.Instance.gameDataManager.playerState.Lvl;
	}
	
	public virtual void ShowInfo(){}
	
	public virtual void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true){}
	public virtual void ShowMainEngineerMessageFromOrderInfo(OrderDescription _orderDescription, bool _visibleBuyButtons=true){
		ShowMainEngineerMessage(_visibleBuyButtons);
	}
	
	public string ExpUpStr(){
		return string.Format("+{0}", expUp);
	}
	
	public string PlayerLvlStrNotZero(){
		int _playerLvl = playerLvl;
		// A required level of 0 is displayed as 1.
		if(_playerLvl == 0)	_playerLvl = 1;
		return Singleton.Int2Str(_playerLvl);
	}
	
	public virtual string ExtendedDescription(){
		return description;
	}
		
	public virtual bool ScaleIcon(){
		
		return scaleIcon;
	}
	
	public virtual bool NeedLoadResource(){
		return true;
	}
	
	public virtual float ProfitGoldPerDay(){
		float _result = profitGoldPerDay;
		return _result;
	}
	
	public virtual int CountItemAivailable(){
		return 0;
	}
	
	
	
	public string PriceGoldStr(){
		return string.Format("{0} {1}", priceGold, Singleton.Currency.Gold.ToDescription());
	}
	
	public string PriceRubStr(){
		return string.Format("{0} {1}", priceRUB, Singleton.Currency.RUB.ToDescription());
	}

	public string ProfitGoldStr(){
		return string.Format("{0} {1} {2}", ProfitGoldPerDay(), Singleton.Currency.Gold.ToDescription(), LangManager.Translate("LBLY0408"));
	}
		
	public string OfferWindowName(){
		return string.Format("{0} {1}", offerWindowTypeName, this.tileTxt);
	}
	
	public virtual bool ShowInLvlInfoWindow(){
		return true;
	}
		
	public virtual int SortNum(){
		return 0;
	}
	
	public virtual int PriceGold(){		
		// Truncates toward zero, so 2.9 gold reads as 2.
		return (int)priceGold;
	}

	public virtual string Name(){
		return this.tileTxt;
	}

	public abstract bool BuyMethod(Singleton.Currency _currency);
	
	public abstract void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency);

	public virtual void BuyAction(UnityEngine.Events.UnityAction _action, Singleton.Currency _currency, WindowTileIniter _shopTileIniter, string _errorMessage){
		BuyAction(_action, _currency, _shopTileIniter, _errorMessage, LangManager.Translate("LBLY0577"));
	}
	
	public virtual void BuyAction(UnityEngine.Events.UnityAction _action, Singleton.Currency _currency, WindowTileIniter _shopTileIniter){
		BuyAction(_action, _currency, _shopTileIniter, LangManager.Translate("LBLY0407"), LangManager.Translate("LBLY0577"));
	}
	
	public virtual void BuyAction(UnityEngine.Events.UnityAction _action, Singleton.Currency _currency){
		BuyAction(_action, _currency, null, LangManager.Translate("LBLY0407"), LangManager.Translate("LBLY0577"));
	}
	
	public virtual void BuyAction(UnityEngine.Events.UnityAction _action, Singleton.Currency _currency, WindowTileIniter _shopTileIniter, string _errorMessage, string _actionNameStr){

		// Nothing happens when validation fails; ValidateBuy is passed the error message.
		if(Singleton.Instance.gameManager.ValidateBuy(this, _currency, _errorMessage)){
			// With buy requests enabled, the action runs only through UIManager.DoBuyRequest,
			// which also gets the action name text.
			if(SettingManager.Instance.DoBuyRequest){
				UIManager.DoBuyRequest(_action, this, _currency, _actionNameStr);
			}else{
				_action();
			}
		}
	}

	public int ExpValue(){
		int _exp = expUp;
		
		try{
			// The premium bonus applies only when game data and StockManager exist, the main
			// engineer premium is active and the bonus factor is positive.
			if(Singleton.Instance.IsGameDataManagerNotNull() &&
   				StockManager.Instance!=null &&
				BotButtonsController.MainEngineerPremiumIsActive() &&
				StockManager.Instance.AddExpPremiumManiEngineer > 0){
				// Adds the truncated bonus: expUp 10 with factor 0.5 gives 15, and with factor
				// 0.25 gives 12.
				_exp += (int)(_exp * StockManager.Instance.AddExpPremiumManiEngineer);
			}
		}catch(System.Exception ex){
			// Any exception leaves the plain expUp value to be returned.
			Debug.LogError("ItemDescription.ExpValue() | " + ex.Message);
		}
		
		return _exp; 
	}

}
