/*
 * Catalogue of twelve factory services, four for each of the fame, technology and employee
 * directions, each raising its direction by a fixed percent when bought. The static list is built
 * lazily on first access and re-priced on every later access, so prices follow the player's
 * current level and the stock price factors. A purchase goes from the shop button through
 * BuyAction's checks into BuyMethod, which closes the services window, applies the percent to the
 * factory state, charges the player and completes a matching education target.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ImproveFactoryServiceDescription : ItemDescription {
	/// <summary>
	/// Percent tiers handed out by LoadList, one per service within each direction from cheapest to
	/// dearest; PERCENT_LVL_3 also sets the rounding step of RUB prices.
	/// </summary>
	public const float PERCENT_LVL_1 = 2f;
	public const float PERCENT_LVL_2 = 5f;
	public const float PERCENT_LVL_3 = 10f;
	public const float PERCENT_LVL_4 = 20f;
	/// <summary>
	/// Floors for computed prices and the lowest level RecalcPrice prices at; PRICE_BASE is the RUB
	/// price per percent point before factors.
	/// </summary>
	public const int MIN_PRICE_RUB = 100;
	public const int MIN_PRICE_GOLD = 1;
	public const int MIN_LVL_PRICE = 3;
	public const float PRICE_BASE = 1000f;
	public enum FactoryDirection {[EnumDisplayTxt("LBLY0121")]Fame, [EnumDisplayTxt("LBLY0122")]Technology, [EnumDisplayTxt("LBLY0123")]Empls};
	public enum ImproveFactoryServiceType {
		[EnumDisplayTxt("LBLY0124")]InternetAdvert,
		[EnumDisplayTxt("LBLY0125")]OutsideAdvert,
		[EnumDisplayTxt("LBLY0126")]TVAdvert,
		[EnumDisplayTxt("LBLY0127")]ExhibitionAdvert,
		
		[EnumDisplayTxt("LBLY0128")]MechanickTechnology,
		[EnumDisplayTxt("LBLY0129")]ElectronicTechnology,
		[EnumDisplayTxt("LBLY0130")]SoftwareTechnology,
		[EnumDisplayTxt("LBLY0131")]NanoTechnology,
		
		[EnumDisplayTxt("LBLY0132")]MedicalPolicy,
		[EnumDisplayTxt("LBLY0133")]SportEvent,
		[EnumDisplayTxt("LBLY0134")]CreativeEvent,
		[EnumDisplayTxt("LBLY0135")]CorporateEvent
	};
	
	protected ImproveFactoryServiceType type;
	protected FactoryDirection factoryDirection;
	protected float percent;

	//===========================
	public ImproveFactoryServiceDescription(FactoryDirection _factoryDirection, ImproveFactoryServiceType _type): base(_type.ToString()){
		type = _type;
		factoryDirection = _factoryDirection;
		description = _type.ToDescription();
	}

	public ImproveFactoryServiceType Type{
		get{ return type;}
	}
	
	public FactoryDirection Direction{
		get{ return factoryDirection;}
	}
	
	public float Percent{
		get{ return percent;}
	}
	
	/// <summary>
	/// Shared static catalogue; RecalcPrices iterates it directly, so it must already have been
	/// built by LoadList or through List.
	/// </summary>
	static protected List<ImproveFactoryServiceDescription> list;

	public static List<ImproveFactoryServiceDescription> List {	get{
		if(list == null){
			LoadList();
		}else{
			RecalcPrices();
		}
		return list;
	}}
	
	public static void LoadList(){
		// Replaces any existing list, so earlier instances drop out of List but stay registered
		// with AllItemsRepository.
		list = new List<ImproveFactoryServiceDescription>();


		//fame	

		AddItem2List(FactoryDirection.Fame, ImproveFactoryServiceType.InternetAdvert, PERCENT_LVL_1);
			
		AddItem2List(FactoryDirection.Fame, ImproveFactoryServiceType.OutsideAdvert, PERCENT_LVL_2);
		
		AddItem2List(FactoryDirection.Fame, ImproveFactoryServiceType.TVAdvert, PERCENT_LVL_3);
		
		AddItem2List(FactoryDirection.Fame, ImproveFactoryServiceType.ExhibitionAdvert, PERCENT_LVL_4);

		//Technology	
		
		AddItem2List(FactoryDirection.Technology, ImproveFactoryServiceType.MechanickTechnology, PERCENT_LVL_1);
			
		AddItem2List(FactoryDirection.Technology, ImproveFactoryServiceType.ElectronicTechnology, PERCENT_LVL_2);
		
		AddItem2List(FactoryDirection.Technology, ImproveFactoryServiceType.SoftwareTechnology, PERCENT_LVL_3);
		
		AddItem2List(FactoryDirection.Technology, ImproveFactoryServiceType.NanoTechnology, PERCENT_LVL_4);

		//Empls

		
		AddItem2List(FactoryDirection.Empls, ImproveFactoryServiceType.MedicalPolicy, PERCENT_LVL_1);
			
		AddItem2List(FactoryDirection.Empls, ImproveFactoryServiceType.SportEvent, PERCENT_LVL_2);
		
		AddItem2List(FactoryDirection.Empls, ImproveFactoryServiceType.CreativeEvent, PERCENT_LVL_3);
		
		AddItem2List(FactoryDirection.Empls, ImproveFactoryServiceType.CorporateEvent, PERCENT_LVL_4);
	}
	
	public static void RecalcPrices(){
		foreach(ImproveFactoryServiceDescription _serv in list){
			_serv.RecalcPrice();
		}
	}
	
	public void RecalcPrice(){

		int _playerLvl = Singleton.Instance.gameDataManager.playerState.Lvl;
		if(_playerLvl < MIN_LVL_PRICE)	_playerLvl = MIN_LVL_PRICE;
		// The level division is done in float because GetPriceFactorByLvl returns float, and that
		// factor uses the unclamped level. Example: percent 5, direction and level factors 1,
		// level 2 clamped to 3 gives 5*1000*1*3 = 15000.
		priceRUB = (int) (percent * PRICE_BASE * GetPriceFactorByDirection(factoryDirection) * (_playerLvl / GetPriceFactorByLvl()));
		
		// Rounds down to a multiple of PERCENT_LVL_3, which is 10: 12345 becomes 12340.
		priceRUB = priceRUB - (priceRUB % PERCENT_LVL_3);
		
		if(priceRUB < MIN_PRICE_RUB)	priceRUB = MIN_PRICE_RUB;
		
		// The gold price is the RUB price over the currency rate, rounded up, so 15000 at rate 100
		// gives 150 and 15001 gives 151.
		priceGold = Mathf.Ceil(priceRUB / Singleton.Instance.currencyRate);
		
		if(priceGold < MIN_PRICE_GOLD)	priceGold = MIN_PRICE_GOLD;
		
		// Every service grants one experience point, passed to CommitBuyTrans in BuyMethod.
		expUp = 1;
		
	}
	
	protected static void AddItem2List(FactoryDirection _direction, ImproveFactoryServiceType _type, float _percent){		
		ImproveFactoryServiceDescription _imprFactoryServ = new ImproveFactoryServiceDescription(_direction, _type);
		// Percent is set before RecalcPrice because the price is proportional to it.
		_imprFactoryServ.percent = _percent;
		_imprFactoryServ.RecalcPrice();
		list.Add(_imprFactoryServ);
	}
	
	protected static float GetPriceFactorByDirection(FactoryDirection _direction){
		// Stays 1 only for a direction outside the three cases.
		float _result = 1f;
		switch(_direction){
		case FactoryDirection.Fame :
			_result = StockManager.Instance.FactoryFamePriceFactor;
			break;
		case FactoryDirection.Technology :
			_result = StockManager.Instance.FactoryTechnologyPriceFactor;
			break;
		case FactoryDirection.Empls :
			_result = StockManager.Instance.FactoryEmplsPriceFactor;
			break;
		}
		return _result;
	}
	
	protected static float GetPriceFactorByLvl(){
		int _playerLvl = Singleton.Instance.gameDataManager.playerState.Lvl;
		// Level brackets map to stock factors; a level below 1 keeps 1, and a factor of zero or
		// less is replaced by 1 so RecalcPrice never divides by it.
		float _result = 1f;
		if(_playerLvl >= 41){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_41_99;
		}else if(_playerLvl >= 36 && _playerLvl <= 40){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_36_40;
		}else if(_playerLvl >= 31 && _playerLvl <= 35){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_31_35;
		}else if(_playerLvl >= 26 && _playerLvl <= 30){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_26_30;
		}else if(_playerLvl >= 21 && _playerLvl <= 25){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_21_25;
		}else if(_playerLvl >= 16 && _playerLvl <= 20){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_16_20;
		}else if(_playerLvl >= 11 && _playerLvl <= 15){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_11_15;
		}else if(_playerLvl >= 6 && _playerLvl <= 10){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_6_10;
		}else if(_playerLvl >= 1 && _playerLvl <= 5){
			_result = StockManager.Instance.ImproveFactoryPriceFactorLvl_1_5;
		}
		if(_result <= 0)	_result = 1;
		return _result;
	}
	
	public static List<ImproveFactoryServiceDescription> GetServicesByDirection(FactoryDirection _direction){
		// Goes through List, so the catalogue is loaded or re-priced before filtering.
		return List.FindAll(x => x.Direction == _direction);
	}

	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency){
		_button.onClick.AddListener(	() => {
			// BuyAction runs validation and any confirmation before BuyMethod; BuyMethod's result
			// is not used here.
			BuyAction(() => 
			{
				BuyMethod(_currency);
			}, _currency, _shopTileIniter);
		});
	}
			
	public override bool BuyMethod (Singleton.Currency _currency){
		// Closes the services window before the factory state changes, then charges the price with
		// expUp as experience.
		ImproveFactoryServicesWindow.Instance.CloseWindow();
		Singleton.Instance.gameDataManager.factoryState.AddDirectionValue(percent, factoryDirection);		
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), expUp, true);
		// Each direction completes its own education target, only while that target is active; at
		// most one branch matches since a service has one direction.
		if(this.Direction == ImproveFactoryServiceDescription.FactoryDirection.Empls 
			&& PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFactoryEmpls)){
			PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.EduFactoryEmpls);
		}
		if(this.Direction == ImproveFactoryServiceDescription.FactoryDirection.Fame 
			&& PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFactoryFame)){
			PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.EduFactoryFame);
		}
		if(this.Direction == ImproveFactoryServiceDescription.FactoryDirection.Technology 
			&& PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFactoryTechnology)){
			PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.EduFactoryTechnology);
		}
		return true;
	}
	
	public override string ResourcesPath () {
		// No resource folder, since LoadShopIconSprite takes its sprites from
		// FactoryPanelWindowController instead.
		return string.Empty;
	}
		
	public override GameObject GetTilePrefab (ItemPrefabType _prefabType = ItemPrefabType.Default){
		return Singleton.Instance.uiManager.prefabWindowTileImproveFactory;
	}
	
	public override Sprite LoadShopIconSprite(string _spriteFileName){
		// The file name argument is ignored; the sprite is picked by service type from
		// FactoryPanelWindowController.
		Sprite _sprite = null;
		switch(type){
		case ImproveFactoryServiceType.InternetAdvert:				
			_sprite = FactoryPanelWindowController.Instance.InternetAdvertSprite;
			break;
		case ImproveFactoryServiceType.OutsideAdvert:				
			_sprite = FactoryPanelWindowController.Instance.OutsideAdvertSprite;
			break;
		case ImproveFactoryServiceType.TVAdvert:				
			_sprite = FactoryPanelWindowController.Instance.TVAdvertSprite;
			break;
		case ImproveFactoryServiceType.ExhibitionAdvert:				
			_sprite = FactoryPanelWindowController.Instance.ExhibitionAdvertSprite;
			break;
		case ImproveFactoryServiceType.MedicalPolicy:				
			_sprite = FactoryPanelWindowController.Instance.MedicalPolicySprite;
			break;
		case ImproveFactoryServiceType.SportEvent:				
			_sprite = FactoryPanelWindowController.Instance.SportEventSprite;
			break;
		case ImproveFactoryServiceType.CreativeEvent:				
			_sprite = FactoryPanelWindowController.Instance.CreativeEventSprite;
			break;
		case ImproveFactoryServiceType.CorporateEvent:				
			_sprite = FactoryPanelWindowController.Instance.CorporateEventSprite;
			break;
			
		case ImproveFactoryServiceType.MechanickTechnology:				
			_sprite = FactoryPanelWindowController.Instance.MechanickTechnologySprite;
			break;
		case ImproveFactoryServiceType.ElectronicTechnology:				
			_sprite = FactoryPanelWindowController.Instance.ElectronicTechnologySprite;
			break;
		case ImproveFactoryServiceType.SoftwareTechnology:				
			_sprite = FactoryPanelWindowController.Instance.SoftwareTechnologySprite;
			break;
		case ImproveFactoryServiceType.NanoTechnology:				
			_sprite = FactoryPanelWindowController.Instance.NanoTechnologySprite;
			break;
		}
		return _sprite;
	}
	
	public string GetTileDirectionStr(){
		return string.Format("{0}: ", factoryDirection.ToDescription());
	}
	
	public override string Name(){
		return type.ToDescription();
	}
	
	public string GetImprovePercentStr(){
		return string.Format("+{0}%", Singleton.Float2StrInt(percent));
	}
	
	public override bool ScaleIcon(){
		return false;
	}

	public bool IsEduType(){
		// True when this service's type is the one FactoryState.GetEduType gives for its
		// direction.
		return FactoryState.GetEduType(this.Direction) == this.Type;
	}
}
