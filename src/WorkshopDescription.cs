/*
 * Describes a buyable workshop type for the shop: its display title, icon folder, purchase flow
 * and the time a new workshop takes to build. A shop tile button runs BuyAction with a callback
 * into BuyMethod, which goes through BuyWorkshop to DoBuy. DoBuy appends a WorkshopState to the
 * game data, charges the player, closes windows and, if the new workshop is already constructed,
 * recalculates workshop prices. BuildingTime depends on how many workshops already exist, and
 * BuildingTimeStr formats that time in hours.
 */
using UnityEngine.UI;
using UnityEngine;

// Описывает тип цеха
public class WorkshopDescription : ItemDescription
{
    // Типы цехов
    public enum Type
    {
        [EnumDisplayTxt("LBLY0250")]    DefaultWorkshop,
        [EnumDisplayTxt("LBLY0251")]    PremiumWorkshop,        // Премиумный
    };

    // Тип цеха
    protected Type typeOfWorkshop;

	public bool isPremium;
	/// <summary>
	/// 60*60*48 is 172800 seconds, the same 48 hours BuildingTime falls back to.
	/// </summary>
	public float constructingTime = 60*60*48;//2 days

    // Конструктор
    public WorkshopDescription(Type _typeOfWorkshop) : base(_typeOfWorkshop.ToString())
    {
        typeOfWorkshop = _typeOfWorkshop;

		tileTxt = typeOfWorkshop.ToDescription();
    }

    // Возвращает тип цеха
    public Type TypeOfWorkshop
    {
        get
        {
            return typeOfWorkshop;
        }
    } 

	public const string RESOURCES_PATH_MACHINE_ICONS = "WorkshopIcons/";

    // Возвращает путь к ресурсам
    public override string ResourcesPath()
    {
        return RESOURCES_PATH_MACHINE_ICONS;
    }

    // Собственно покупка
    public override bool BuyMethod(Singleton.Currency _currency)
    {
        return BuyWorkshop(_currency);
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
                    }, _currency, _shopTileIniter,LangManager.Translate("LBLY0445"));
                });
    }

    // Покупка цеха
    protected void DoBuy(Singleton.Currency _currency)
    {
		// The id is taken from GetNextWorkshopId before the new state is added, so the new entry
		// ends up last in workshopList.
		Singleton.Instance.gameDataManager.workshopList.Add(new WorkshopState( 
															Singleton.Instance.gameDataManager.GetNextWorkshopId(),
															typeOfWorkshop));
		// The price is passed negated, so the transaction deducts it in the chosen currency.
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -PriceValue(_currency), 0, true);

		UIManager.CloseAllWindows();
		Singleton.Instance.uiManager.ShowDefaultWindow(6);
		PlayersTargetState.ProcessAllActive();

		// Цех уже построен - пересчитываем цены
		if(Singleton.Instance.gameDataManager.workshopList[Singleton.Instance.gameDataManager.workshopList.Count - 1].isConstructed)
		{
			// Runs only when the last list entry, the workshop added above, is already marked
			// constructed.
			WorkshopItemRepository.RecalcPrice(true);
		}
    }

	// Возможность покупки
	public bool BuyWorkshop(Singleton.Currency _currency)
	{
		// Always reports success, whatever DoBuy does.
		bool _ret = true;

		DoBuy(_currency);

		return _ret;
	}

    // Показать информацию по объекту
    public override void ShowInfo()
    {
        base.ShowInfo();
        // Only the first active DefaultInfoPanelController found is filled; inactive panels are
        // skipped.
        foreach (DefaultInfoPanelController _defaultInfoPanelController in UnityEngine.Object.FindObjectsOfType<DefaultInfoPanelController>())
        {
            if(_defaultInfoPanelController.gameObject.activeSelf)
            {
                _defaultInfoPanelController.InitFromItemDescription(this);
                break;
            }
        }
    }

    // Показать главного инженера
    public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true)
    {
        // On a big screen the info panel is shown whatever the arguments are; otherwise the base
        // message is shown first and then the engineer window for this description.
        if(UIManager.IsBigScreen())
        {
            ShowInfo();
        }
        else
        {
            base.ShowMainEngineerMessage(_visibleBuyButtons);
            MainEngineerMessageWindowController.Instance.ShowMessage(this, _visibleBuyButtons);
        }
    }

    // Отображать в окне информации об уровне игрока
    public override bool ShowInLvlInfoWindow()
    {
        return false;
    }

    // Тупо время постройки цеха
    public int BuildingTime()
    {
        // По умолчанию 48 часов
        int _ret = 48*3600;

		// Without game data the 48-hour default is kept.
		if(Singleton.Instance.IsGameDataManagerNotNull())
		{
			// Count is the number of workshops already owned: 1 gives 21600 s, 2 gives 43200 s, 3
			// gives 86400 s, and 0 or 4 and more keep 172800 s.
			switch (Singleton.Instance.gameDataManager.workshopList.Count)
			{
				case 1:
					_ret = 6*3600;
					break;
				case 2:
					_ret = 12*3600;
					break;
				case 3:
					_ret = 24*3600;
					break;
			}
		}

        return _ret;
    }

	// Возвращает строку с описанием времени строительства
	public string BuildingTimeStr()
	{
		string _ret = LangManager.Translate("LBLY0446");
		if(isPremium)
		{
			// A premium workshop gets no building time text at all, not even the prefix.
			_ret = string.Empty;
		}
		else
		{
			int _time = BuildingTime();
			// With two workshops this appends 43200/3600 = 12 and the hours label after the
			// translated prefix.
			_ret += string.Format("{0} {1}", Singleton.Int2Str(_time/3600), LangManager.Translate("LBLY0447"));
		}
		return _ret;
	}

}
