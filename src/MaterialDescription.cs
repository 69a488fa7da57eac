/*
 * Describes one purchasable raw material, identified by its MaterialType. The constructor sets the
 * item id from the enum name, an experience reward from the enum's position and the tile text, and
 * fixes playerLvl at 2. Both the shop click and BuyMethod open the material manager's purchase
 * dialog. BuyMethod therefore reports success before anything is bought.
 */
using UnityEngine;
using UnityEngine.UI;
using SeldavexStatic;

public class MaterialDescription : ItemDescription
{
	/// <summary>
	/// Member order matters: the constructor derives expUp from each member's numeric value.
	/// </summary>
	public enum MaterialType
	{
		[EnumDisplayTxt("LBLY0192")]
		None,
		[EnumDisplayTxt("LBLY0193")]
		SteelRod,	// Сталь круг
		[EnumDisplayTxt("LBLY0194")]
        AluminumRod, // Алюминий круг
		[EnumDisplayTxt("LBLY0195")]
        BrassRod, // Латунь круг
		[EnumDisplayTxt("LBLY0196")]
        CopperRod, // Медь круг
		[EnumDisplayTxt("LBLY0197")]
		SteelHexahedron,	// Сталь шестигранник
		[EnumDisplayTxt("LBLY0198")]
        AluminumHexahedron,	// Алюминий шестигранник
		[EnumDisplayTxt("LBLY0199")]
        BrassHexahedron,	// Латунь шестигранник
		[EnumDisplayTxt("LBLY0200")]
        CopperHexahedron,	// Медь шестигранник
		[EnumDisplayTxt("LBLY0201")]
        SteelSquare, // Сталь квадрат
		[EnumDisplayTxt("LBLY0202")]
        AluminumSquare, // Алюминий квадрат
		[EnumDisplayTxt("LBLY0203")]
        BrassSquare, // Латунь квадрат
		[EnumDisplayTxt("LBLY0204")]
        CopperSquare, // Медь квадрат
		[EnumDisplayTxt("LBLY0205")]
        SteelSheet, // Сталь лист
		[EnumDisplayTxt("LBLY0206")]
        AluminumSheet, // Алюминий лист
		[EnumDisplayTxt("LBLY0207")]
        BrassSheet, // Латунь лист
		[EnumDisplayTxt("LBLY0208")]
        CopperSheet, // Медь лист
		[EnumDisplayTxt("LBLY0209")]
        SteelPipe, //  Сталь труба
		[EnumDisplayTxt("LBLY0210")]
        AluminumPipe,// Алюминий труба
		[EnumDisplayTxt("LBLY0211")]
        BrassPipe, // Латунь труба
		[EnumDisplayTxt("LBLY0212")]
        CopperPipe, // Медь труба
	};
	
	public MaterialType materialType;
	public const string RESOURCES_PATH_MATERIAL_ICONS = "MaterialIcons/"; 

	//===================================
	public MaterialDescription(MaterialType _materialType) : base(_materialType.ToString())
	{
		materialType = _materialType;
		// Experience grows with enum position: SteelRod (1) gives 2, CopperPipe (20) gives 21.
		expUp = (int)_materialType + 1;
		tileTxt = _materialType.ToDescription();
		// Every material gets the same playerLvl of 2, whatever its type.
		playerLvl = 2;
	}
	
	// Путь к папке с иконками
	public override string ResourcesPath()
	{
		return RESOURCES_PATH_MATERIAL_ICONS;
	}
	
	//==========================
	public override bool BuyMethod(Singleton.Currency _currency)
	{
		Singleton.Instance.materialManager.BuyMaterialDialog(this, _currency);

		return true;
	}
	
	// Добавляет нажатие на ячейку в Магазине
	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
	{
		// No price check here; the purchase dialog opened by BuyMethod handles the actual buying.
		_button.onClick.AddListener(() => 
		{
			BuyMethod(_currency);
		});
	}
	
	#region // Main Engineer message window
	public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true)
	{
		base.ShowMainEngineerMessage(_visibleBuyButtons, true);
		
		MainEngineerMessageWindowController.Instance.ShowMessage(this, _visibleBuyButtons);
	}
	
	// Показ сообщения о покупке при проведении/запуске заказа
	public override void ShowMainEngineerMessageFromOrderInfo(OrderDescription _orderDescription, bool _visibleBuyButtons = true)
	{
		// Used when the material is needed for an order; the window is then set up with that order
		// as well.
		base.ShowMainEngineerMessageFromOrderInfo(_orderDescription, _visibleBuyButtons);
		
		MainEngineerMessageWindowController.Instance.PostShowInitMaterialFromOrder(_orderDescription, this);
	}
	#endregion Main Engineer message window
	
	/// <summary>
	/// Materials never appear in the level info window.
	/// </summary>
	public override bool ShowInLvlInfoWindow() { return false; }
}
