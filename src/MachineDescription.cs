/*
 * Describes one purchasable machine model for the shop. It holds the model's kind and type, its
 * tile footprint, the spots around it for staff and output boxes, and its wear, breakdown and
 * repair settings. Both constructors use the type enum's name as the item id and its localized
 * description as the tile text. A shop click either calls DoBuy directly or wraps it in BuyAction.
 * DoBuy validates the purchase, closes the open windows and then hands the machine to the machine
 * manager through BuyMethod. InitMaxRepair only has an effect once playerLvl holds the level the
 * machine unlocks at.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SeldavexStatic;

using MyScrollViewLib2;

public class MachineDescription : ItemDescription {
	/// <summary>
	/// Each member's EnumDisplayTxt key gives its display text. IsAvailable matches kindOfMachine
	/// against the game data's list of available kinds.
	/// </summary>
	public enum KindOfMachine
	{
		[EnumDisplayTxt("LBLY0136")]
		None,
		[EnumDisplayTxt("LBLY0137")]
		Turning,    // токарный
		[EnumDisplayTxt("LBLY0138")] // фрезерный
	    Milling,
		[EnumDisplayTxt("LBLY0139")]
		TurningCNC,    // токарный с ЧПУ
		[EnumDisplayTxt("LBLY0140")]
			FlatGrinding,    // плоско-шлифовальный
		[EnumDisplayTxt("LBLY0141")]
		 	Drilling,    // сверлильный
		[EnumDisplayTxt("LBLY0142")]
		 	RoundGrinding,    // круглошлифовальный
		[EnumDisplayTxt("LBLY0143")]
		 	VerticalMachiningCenter,    // вертикальный обрабатывающий центр
		[EnumDisplayTxt("LBLY0144")]
		 	LatheBoringMachiningCenter,    // токарно-расточный
		[EnumDisplayTxt("LBLY0145")]
		 	HorizontalBoringMachine,    // горизонтально-расточный
		[EnumDisplayTxt("LBLY0146")]
		 	SheetPress,    // листоштамповочный пресс
		[EnumDisplayTxt("LBLY0147")]
		 	FiveAxialMachiningCenter,    // 5-тикоординатный обрабатывающий центр
		[EnumDisplayTxt("LBLY0148")]
		 	LaserCuttingMachine,    // лазерно-резательный
		[EnumDisplayTxt("LBLY0149")]
		 	CrankPress,    // кривошипный пресс
		[EnumDisplayTxt("LBLY0150")]
		 	BandSawMachine,    // ленточнопильный
		[EnumDisplayTxt("LBLY0151")]
		 	AutomaticLathe,    // токарный-автомат
		[EnumDisplayTxt("LBLY0152")]
		 	GuillotineShears,    // гильотинные ножницы
		[EnumDisplayTxt("LBLY0153")]
		 	PipecuttingMachineCNC,    // трубоотрезной станок с ЧПУ

		[EnumDisplayTxt("LBLX0190")]
			RoboticProductionLine,
	}

	/// <summary>
	/// The member name becomes the item id through ToString in both constructors, so renaming a
	/// member changes the id this description is registered under.
	/// </summary>
	public enum TypeOfMachine
    {
		[EnumDisplayTxt("LBLY0154")]
		None,
		[EnumDisplayTxt("LBLY0155")]
			m16k20,
		[EnumDisplayTxt("LBLY0156")]
			CT16k20,
		[EnumDisplayTxt("LBLY0157")]
			STM_V,	// Токарный обрабатывающий центр с верхней револьверной головкой
		[EnumDisplayTxt("LBLY0158")]
			CT16k25,
		[EnumDisplayTxt("LBLY0159")]
			STM_H,	// Токарный обрабатывающий центр с осевым расположением торцевого инструмента
		[EnumDisplayTxt("LBLY0160")]
			SMECPL1600,
		[EnumDisplayTxt("LBLY0161")]
			CT6180,
		[EnumDisplayTxt("LBLY0162")]
			PSH7140,
		[EnumDisplayTxt("LBLY0163")]
			STD30,
		[EnumDisplayTxt("LBLY0164")]
			KSH1432,
		[EnumDisplayTxt("LBLY0165")]
			STD40,
		[EnumDisplayTxt("LBLY0166")]
			SMECPL25,
		[EnumDisplayTxt("LBLY0167")]
			STM_T,	// Токарный обрабатывающий центр с тыльной револьверной головкой
		[EnumDisplayTxt("LBLY0168")]
			VTM3L,
		[EnumDisplayTxt("LBLY0169")]
			CT61100,
		[EnumDisplayTxt("LBLY0170")]
			SMECPL45,
		[EnumDisplayTxt("LBLY0171")]
			VTM9L,
		[EnumDisplayTxt("LBLY0172")]
			STD50,
		[EnumDisplayTxt("LBLY0173")]
			CT61160,
		[EnumDisplayTxt("LBLY0174")]
			KTM25,
		[EnumDisplayTxt("LBLY0175")]
			VTM15L,
		[EnumDisplayTxt("LBLY0176")]
			SMECPL80,
		[EnumDisplayTxt("LBLY0177")]
			TK611C,
		[EnumDisplayTxt("LBLY0178")]
			LG67,
		[EnumDisplayTxt("LBLY0179")]
			LCV500,
		[EnumDisplayTxt("LBLY0180")]
			V300,
		[EnumDisplayTxt("LBLY0181")]
			V700,
		[EnumDisplayTxt("LBLY0182")]
			LM50,
		[EnumDisplayTxt("LBLY0183")]
			KP30,
		[EnumDisplayTxt("LBLY0184")]
			LP350,
		[EnumDisplayTxt("LBLY0185")]
			TA200,
		[EnumDisplayTxt("LBLY0186")]
			GN10,
		[EnumDisplayTxt("LBLY0187")]
			LCV380,
		[EnumDisplayTxt("LBLY0188")]
			TN600,

		[EnumDisplayTxt("LBLY0671")]
			V4000,

		// ROBOTS
		[EnumDisplayTxt("LBLX0191")]
			RB400,
	}
	
	/// <summary>
	/// Folder returned by ResourcesPath, so every machine icon is looked up under this one prefix.
	/// </summary>
	public const string RESOURCES_PATH_MACHINE_ICONS = "MachineIcons/"; 

    public KindOfMachine kindOfMachine;
	public TypeOfMachine typeOfMachine;
	public int workersLvl;
	public GameObject gameObject;
	public int tileWidth;
	public int tileHeight;
	
	public Vector2 zeroTilePos = Vector2.zero; // точка начала, лево/верх
	public Vector2 repairerPos = Vector2.zero; // положение ремонтника
	public Vector2 boxProductPos = new Vector2(-1f, 0f); // положение коробки готового  продукта
    public Vector2 boxWastePos = new Vector2(-1f, 1f); // положение коробки обрезков
	
	public Vector2 offsetWorkerPos = Vector2.zero; // положение рабочего относительно 0.0

	public Vector2 offsetEngineerPos = new Vector2(-1f, -1f); // положение инжера относительно 0.0

    public float boxSizeProduct = 2000;
    public float boxSizeTrash = 1800;

	public float degradationSpeed = 4f;
	public float breackChance = 1f;
	/// <summary>
	/// Measured in seconds: 3600 * 40 = 144000, which LifeTimeHourInt turns back into 40.
	/// </summary>
	public int lifeTime = 3600 * 40; // 40 часов

	public float maxRepair = 200; //  максимум ремонта, введен для оптимизации мест(цена), где у станка 200 здоровья, 
								//чтобы отображать количество ресурса, необходимого для ремонта и увеличения уровня
	
	public const float MAX_REPAIR_DEFAULT = 200f;	//0-5LVL
	/// <summary>
	/// Tiers chosen by InitMaxRepair from playerLvl; MAX_REPAIR_DEFAULT itself is not assigned
	/// there, the field initializer's 200 covers levels below 5.
	/// </summary>
	public const float MAX_REPAIR_5_15 = 2700f;		//5-15
	public const float MAX_REPAIR_15_25 = 10800f;	//15-25
	public const float MAX_REPAIR_OVER_25 = 21600f;	//>25

	public float maxRestore = 200;

	public bool isRobot;

	//===================================
	public MachineDescription(KindOfMachine _kindOfMachine, TypeOfMachine _typeOfMachine, GameObject _gameObjectPrefab) : 
		base(_typeOfMachine.ToString())
	{
		typeOfMachine = _typeOfMachine;
		kindOfMachine = _kindOfMachine;
		// Tile text comes from the model's display key, not the kind's.
		tileTxt = _typeOfMachine.ToDescription();
		gameObject = _gameObjectPrefab;
	}

	//===========================
	public MachineDescription(KindOfMachine _kindOfMachine, TypeOfMachine _typeOfMachine) :
		base(_typeOfMachine.ToString())
	{
		typeOfMachine = _typeOfMachine;
		kindOfMachine = _kindOfMachine;
		tileTxt = _typeOfMachine.ToDescription();
	}

	/// <summary>
	/// Raises maxRepair by the tier of playerLvl: 12 gives 2700, 20 gives 10800, 30 gives 21600.
	/// Below 5 no branch runs and the current value stays, 200 unless changed elsewhere.
	/// </summary>
	public void InitMaxRepair()
	{
		if ((playerLvl >= 5) && (playerLvl < 15))
		{
			maxRepair = MAX_REPAIR_5_15;
		}
		else if ((playerLvl >= 15) && (playerLvl < 25))
		{
			maxRepair = MAX_REPAIR_15_25;
		}
		else if ((playerLvl >= 25))
		{
			maxRepair = MAX_REPAIR_OVER_25;
		}
	}

	// Путь к папке с иконками
	public override string ResourcesPath()
	{
		return RESOURCES_PATH_MACHINE_ICONS;
	}

	public override bool BuyMethod(Singleton.Currency _currency)
	{
		return Singleton.Instance.machineManager.BuyMachine(this, _currency);
	}

	/// <summary>
	/// Checks price and currency first and does nothing if validation fails. Windows are closed
	/// before BuyMethod runs: the tile's parent window if a tile initer is given, otherwise all
	/// windows, after saving the order-info open state.
	/// </summary>
	public void DoBuy(WindowTileIniter _shopTileIniter,  Singleton.Currency _currency)
	{
		if (Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0409")))
		{
			if ((bool)_shopTileIniter)
			{
				_shopTileIniter.CloseParentWindow();
			}
			else
			{
				OrderManager.OrderInfoOpendStateSave();
				UIManager.CloseAllWindows();
			}
			this.BuyMethod(_currency);
		}
	}
	
	// Добавляет нажатие на ячейку в Магазине
	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
	{
		// The lambda captures the tile initer and currency. RUB purchases go straight to DoBuy;
		// any other currency goes through BuyAction with DoBuy as the action to run.
		_button.onClick.AddListener(() => 
		{
			if (_currency == Singleton.Currency.RUB)
			{
                DoBuy(_shopTileIniter, _currency);
			}
			else
			{
				BuyAction(
					() => 
					{
                        DoBuy(_shopTileIniter, _currency);
					}, 
					_currency, _shopTileIniter, LangManager.Translate("LBLY0409")
				);
			}
		});
	}

	// Возвращает позицию положения рабочего у станка
	public Vector2 OffsetManPos(ManState.ManType _manType) 
	{
		Vector2 ret = Vector2.zero;
		
		switch (_manType)
		{
			case ManState.ManType.Worker:
				ret = offsetWorkerPos;
				break;
			case ManState.ManType.Engineer:
				ret = offsetEngineerPos;
				break;
			case ManState.ManType.Repairer:
				ret = offsetWorkerPos + new Vector2(-1, 0);
				break;
            default:
                {
                    Debug.LogError(string.Format("OffsetManPos Неизвестный тип рабочего {0}", _manType));
                    break;
                }
		};
		
        return ret;
	}

	public override bool IsAvailable()
	{
		bool ret = base.IsAvailable();
			
		// && binds tighter than ||, so a special offer is always available, and any other machine
		// needs both the base check and its kind in the available-kinds list.
		ret = isSpecOffer || ret && Singleton.Instance.gameDataManager.availableKindsOfMachine.Exists((KindOfMachine x) => x == this.kindOfMachine);
			
		return ret;
	}

	#region // Main Engineer message window
	public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true)
	{
		// The base is always called with true for the big-screen flag, whatever the caller passed.
		base.ShowMainEngineerMessage(_visibleBuyButtons, true);					
									
		MainEngineerMessageWindowController.Instance.ShowMessage(this, _visibleBuyButtons);
	}

	#endregion Main Engineer message window
		
	public override bool ScaleIcon() { return false; }

	/// <summary>
	/// Special offers are never shown as regular tiles even though IsAvailable accepts them.
	/// </summary>
	public override bool Visible() { return !isSpecOffer; }
	
	public override int  CountItemAivailable()
    {
        // Counts owned machines of this exact model, not of its kind.
        return MachineManager.CountMachines(typeOfMachine);
    }

    /// <summary>
    /// Fixed sort key shared by every machine; ManDescription uses -20.
    /// </summary>
    public override int SortNum()
    {
        // Фейк цена, порядок новых станков
		return -30;
	}

	/// <summary>
	/// Integer division truncates partial hours, e.g. 5400 seconds gives 1.
	/// </summary>
	public int LifeTimeHourInt { get { return lifeTime / 3600; } }
}
