using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Описывает информацию о типе исследований
public class ResearchDescription : ItemDescription 
{
    // Типы исследований
    public enum ResearchKind
    {
        /// <summary>
        /// Explicit zero pins the first value; the rest follow in declaration order, so reordering
        /// changes any stored or compared integer values.
        /// </summary>
        [EnumDisplayTxt("LBLY0224")]Technological=0,					// Технологическое
        [EnumDisplayTxt("LBLY0225")]EmplsEducation,						// Обучение персонала
        [EnumDisplayTxt("LBLY0226")]Store,								// Склад
        [EnumDisplayTxt("LBLY0227")]Machines,							// Оборудование
        [EnumDisplayTxt("LBLY0228")]Premium,							// Бонусы
    };
    
    // Типы исследований
    public enum ResearchType
    {
        // Общее.
        [EnumDisplayTxt("")]None,										// Для исследований без кода
		
        // Технологичекое
        [EnumDisplayTxt("LBLY0230")]StrongBearings,						// Упроченные подшипники
        [EnumDisplayTxt("LBLY0231")]LightGears,							// Легкие шестерни
        [EnumDisplayTxt("LBLY0232")]TitaniumShaft,						// Титановый вал
        [EnumDisplayTxt("LBLY0233")]HighSpeedEngines,					// Высокооборотистые двигатели
		
        // Обучение персонала
        [EnumDisplayTxt("LBLY0234")]EducationWorker,					// Подготовка рабочих
        [EnumDisplayTxt("LBLY0235")]EducationRepairer,					// Подготовка ремонтников
        [EnumDisplayTxt("LBLY0236")]EducationEngineer,					// Подготовка cпециалистов
        [EnumDisplayTxt("LBLY0237")]EducationMainEngineer,				// Больше мастеров
		
        // Склад
        [EnumDisplayTxt("LBLY0238")]StoreSort,							// Оптимизация хранения сортового проката
        [EnumDisplayTxt("LBLY0239")]StoreSheet,							// Оптимизация хранения листового проката
        [EnumDisplayTxt("LBLY0240")]StorePipe,							// Оптимизация хранения труб
        [EnumDisplayTxt("LBLY0241")]StoreSpecial,							// Оптимизация хранения спецпрофиля
		
		// Оборудование
        [EnumDisplayTxt("LBLY0242")]TurningCNC,							// Токарный станок с ЧПУ
        [EnumDisplayTxt("LBLY0243")]VerticalMachiningCenter,				// Вертикальный обрабатывающий центр
        [EnumDisplayTxt("LBLY0244")]LatheBoringMachiningCenter,			// Токарно-расточный обрабатывающий центр
        [EnumDisplayTxt("LBLY0245")]HorizontalBoringMachine,				// Горизонтально-расточный обрабатывающий центр
		
        // Бонусы
        [EnumDisplayTxt("LBLY0246")]PremiumWorker,						// Ускоренная подготовка рабочего персонала
        [EnumDisplayTxt("LBLY0247")]PremiumRepairer,						// Ускоренная подготовка ремонтников
        [EnumDisplayTxt("LBLY0248")]PremiumEngineer,						// Ускоренная подготовка специалистов
        [EnumDisplayTxt("LBLY0249")]PremiumMainEngineer,					// Больше мастеров
    };

	// Тип исследований
	protected ResearchType type;

	// Тип улучшения
	protected ResearchKind kind;

	// Состояние исследования
	protected ResearchState state;


// Поля для улучшения характеристик

	// Фактор улучшения износа
	public float degradationFactor;

	// Фактор брака
	public float defectFactor;

	// Фактор улучшения склада
	public int storageFactor;

	// Фактор улучшения станков
	public MachineDescription.KindOfMachine machinesLvlFactor;

	// Фактор ускорения производства
	public float productionSpeedFactor;

	// Является ли временным
	public bool isTmp;

	// Исследование, которое необходимо было исследовать перед этим
	public ResearchType preResearchType = ResearchType.None;

	// Скорость исследования улучшения
	public float improvementResearchFactor;

	public const string RESOURCES_PATH_MACHINE_ICONS = "Researches/";

	// Конструктор
    public ResearchDescription(ResearchKind _kind, ResearchType _type, int _time) : base(_type.ToString()) 
	{
        kind = _kind;
		type = _type;
		totalTime = _time;

		tileTxt = type.ToDescription();
		iconFileName = _type.ToString();
    }
    
	// Возвращает тип исследования
	public ResearchType Type
	{
		get
		{
			return type;
		}
	}
    
	// Возвращает вид исследования
	public ResearchKind Kind
	{
		get
		{
			return kind;
		}
	}

    // Возвращает состояние исследования
    public ResearchState State
    {
        get
        {
			// Возвращаем стейт
			return state ?? (state = ResearchManager.FindOrCreateResearchState(this));
        }
    }

	// Возвращает путь к ресурсам
	public override string ResourcesPath()
	{
		return RESOURCES_PATH_MACHINE_ICONS;
	}


    // Собственно покупка
    public override bool BuyMethod(Singleton.Currency _currency)
    {
        return Singleton.Instance.researchManager.BuyResearch(this, _currency);
    }

    // Возвращает цену в указанной валюте
    public override float PriceValue(Singleton.Currency _currency)
    {
        float _ret = 0f;
        // Temporary researches skip the in-progress discount and use the base price for gold as
        // well.
        if(_currency == Singleton.Currency.Gold && !isTmp)
        {
            _ret = PriceGold();
        }
        else
        {
            _ret = base.PriceValue(_currency);
        }
        return _ret;
    }

    // Добавляет обработчик нажатия кнопки магаза
    public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
    {
        _button.onClick.AddListener(() =>
        {
            BuyAction(delegate ()
            {
                // Выполняем покупку
                BuyMethod(_currency);
            }, _currency, _shopTileIniter, isTmp ? LangManager.Translate("LBLY0440") : LangManager.Translate("LBLY0441"), LangManager.Translate("LBLY0442"));
        });
    }
    
	// Возвращает состояние предыдущего исследования
	public ResearchState GetPreResearchState()
	{
		// Returns null when no state with that type is in the list, which IsAvailable then
		// treats as not finished.
		return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == preResearchType);
	}

	// Возвращает состояние исследования
	public ResearchState GetResearchState()
	{
		return ResearchManager.FindOrCreateResearchState(this);
	}
	
	/// <summary>
	/// Доступность исследования
	/// </summary>
	public override bool IsAvailable()
	{
		bool _ret = base.IsAvailable();

		// Short-circuit order matters: the previous research is only looked up when a prerequisite
		// is set.
		_ret = _ret && (preResearchType == ResearchType.None || (GetPreResearchState() != null && GetPreResearchState().CurrentStatus == ResearchState.Status.Finished));

		return _ret;
	}

	/// <summary>
	/// Применяет результат ресерча
	/// </summary>
	public void FinishAction()
	{
		try
		{
		switch (kind) 
		{
			// Технологичекие
			case ResearchKind.Technological:
				// Technological researches replace the global factors rather than adding to them,
				// so the last finished one wins.
				if(degradationFactor != 0)
				{
					Singleton.Instance.gameDataManager.researchDegradationFactor = degradationFactor;
					Singleton.Instance.gameDataManager.improvementResearchFactor = improvementResearchFactor;
				}
				break;

			// Обучение персонала
			case ResearchKind.EmplsEducation:
				if(defectFactor != 0)
				{
					// Repairer training adds to the repair factor and recalculates repair times;
					// other staff researches overwrite the defect factor.
					if(type == ResearchType.EducationRepairer)
					{
						Singleton.Instance.gameDataManager.repairResearchSpreedFactor += defectFactor;
						MachineManager.RecalcRepairedTime();
					}
					else
						Singleton.Instance.gameDataManager.researchDefectFactor = defectFactor;
				}
				break;

			// Склад
			case ResearchKind.Store:
				if(storageFactor != 0)
				{
					// Store bonuses accumulate, so each finished store research raises capacity
					// further.
					Singleton.Instance.gameDataManager.researchStoreFactor += storageFactor;
				}
				break;

			// Станки
			case ResearchKind.Machines:
				if(machinesLvlFactor != MachineDescription.KindOfMachine.None)
				{
					Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(machinesLvlFactor);
					// Unlocking the CNC lathe also unlocks two more machine kinds at once.
					if(machinesLvlFactor == MachineDescription.KindOfMachine.TurningCNC)
					{
						Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.AutomaticLathe);
						Singleton.Instance.gameDataManager.availableKindsOfMachine.Add(MachineDescription.KindOfMachine.PipecuttingMachineCNC);
					}
				}
				break;

			// Бонусы
			case ResearchKind.Premium:
				// Finishing a premium bonus subtracts the same amount StartAction added, undoing
				// the temporary speed-up.
				if(productionSpeedFactor > 0)
				{
					if(type == ResearchType.PremiumRepairer)
					{
						Singleton.Instance.gameDataManager.repairResearchSpreedFactor -= productionSpeedFactor;
						MachineManager.RecalcRepairedTime();
					}
					else
						Singleton.Instance.gameDataManager.productionResearchSpeedFactor -= productionSpeedFactor;
				}
				break;
		}
		} catch(Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	/// <summary>
	/// Запускается ресерч
	/// </summary>
	public void StartAction()
	{
		// The nested if applies only to temporary premium researches; the premium repairer start
		// below runs regardless of isTmp.
		if(isTmp && kind == ResearchKind.Premium)
		if(productionSpeedFactor > 0)
		{
			if(type == ResearchType.PremiumRepairer)
			{
				Singleton.Instance.gameDataManager.repairResearchSpreedFactor += productionSpeedFactor;
				MachineManager.RecalcRepairedTime();
			}
			else
				Singleton.Instance.gameDataManager.productionResearchSpeedFactor += productionSpeedFactor;
		}

		// А может быть премиумный ремонтник?
		if(type == ResearchType.PremiumRepairer)
		{
			OrderActiveState.StartPremiumRepairers();
		}

	}

	// Показать информацию по объекту
	public override void ShowInfo()
	{
		base.ShowInfo();
		// Only the first active info panel is filled; inactive ones are skipped.
		foreach (DefaultInfoPanelController _defaultInfoPanelController in UnityEngine.Object.FindObjectsOfType<DefaultInfoPanelController>())
		{
			if(_defaultInfoPanelController.gameObject.activeSelf)
			{
				_defaultInfoPanelController.InitFromItemDescription(this);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first research whose prerequisite is this one, or null if none.
	/// </summary>
	public ResearchDescription GetNextResearch()
	{
		return Singleton.Instance.researchItemRepository.itemList.
				OfType<ResearchDescription>().ToList().Find(x => x.preResearchType == type);
	}

	// Показать главного инженера
	public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true)
	{
		if(UIManager.IsBigScreen() && _allowBigScreen)
		{
			ShowInfo();
		}
		else
		{
			base.ShowMainEngineerMessage(_visibleBuyButtons);
			MainEngineerMessageWindowController.Instance.ShowMessage(this, GetResearchState(), _visibleBuyButtons);
		}
	}
    
	//Строковое представление объекта для окна Инспектора.
	public override string ExtendedDescription()
	{
		// The third argument has no placeholder in the format string and is never shown.
		return string.Format("{0}\n{1}", description, string.Format("{0} {1}",LangManager.Translate("LBLY0443"), playerLvl), LangManager.Translate("LBLY0444"));
	}

	// Возвращает "важность"
	public override int SortNum()
	{
		// Negative sort value places researches ahead of items with higher numbers.
		return -10;
	}

	// Возвращает цену в голду
	public override int PriceGold()
	{
		int _ret = base.PriceGold();

		// В процессе создания - делаем скидку в 50%
		if(State != null && State.CurrentStatus == ResearchState.Status.Started)
		{
			_ret /= 2;
			_ret -= (int)(_ret * (State.ProcessedTime / State.TotalTime));

			if(_ret <= 0)
				_ret = 1;
		}

		return _ret;
	}

	/// <summary>
	/// Only premium types take their speed factor from remote settings; all other types keep their
	/// own values.
	/// </summary>
	public void InitFactorsFromRemoteSettigs()
	{
		switch (type)
		{
			case ResearchType.PremiumWorker:
				productionSpeedFactor = StockManager.Instance.PremiumWorkerSpeedPercent;
				break;
			case ResearchType.PremiumEngineer:
				productionSpeedFactor = StockManager.Instance.PremiumEngineerSpeedPercent;
				break;
			case ResearchType.PremiumMainEngineer:
				productionSpeedFactor = StockManager.Instance.PremiumMainEngineerSpeedPercent;
				break;
			case ResearchType.PremiumRepairer:
				productionSpeedFactor = StockManager.Instance.PremiumRepairerSpeedPercent;
				break;
		}
	}

	/// <summary>
	/// True for non-premium types; for premium ones it reports whether the stored factor still
	/// matches the remote value.
	/// </summary>
	public bool CompareFactorsFromRemoteSettigs()
	{
		bool _ret = true;
		switch (type)
		{
			case ResearchType.PremiumWorker:
				_ret = productionSpeedFactor == StockManager.Instance.PremiumWorkerSpeedPercent;
				break;
			case ResearchType.PremiumEngineer:
				_ret = productionSpeedFactor == StockManager.Instance.PremiumEngineerSpeedPercent;
				break;
			case ResearchType.PremiumMainEngineer:
				_ret = productionSpeedFactor == StockManager.Instance.PremiumMainEngineerSpeedPercent;
				break;
			case ResearchType.PremiumRepairer:
				_ret = productionSpeedFactor == StockManager.Instance.PremiumRepairerSpeedPercent;
				break;
		}
		return _ret;
	}


	// Возвращает стейт премиум ремонтника
	public static ResearchState PremiumRepairerResearchState
	{
		get
		{
			ResearchState _ret = null;
			if(Singleton.Instance.IsGameDataManagerNotNull())
			{
				_ret = Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchType.PremiumRepairer);
			}
			return _ret;
		}
	}

	// Активен ли премиум ремонтник
	public static bool PremiumRepairerIsActive()
	{
		bool _ret = false;
		ResearchState _prState = PremiumRepairerResearchState;
		if(_prState != null)
		{
			// Only a started state counts as active; finished or missing gives false.
			_ret = _prState.CurrentStatus == ResearchState.Status.Started;
		}
		return _ret;
	}

}
