/*
 * Central UI helper that registers itself into Singleton on Start. It caches one instantiated
 * default-window prefab per window type and reuses it on later ShowDefaultWindow calls;
 * ClearWindowList destroys the cached objects, while ClearCashedWindowList and ClearGOWindowList
 * only drop the references. Static helpers enable or disable every Button and PolygonCollider2D
 * found through Resources, close open WindowController instances, format seconds as time strings,
 * and build rich-text color markup for prices. It also shows a localized buy confirmation dialog
 * and picks a flag sprite for a system language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SeldavexStatic;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Keyed by window type; each value is an instance of prefabDefaultWindow, reused across shows
	/// until one of the clear methods runs.
	/// </summary>
	protected Dictionary<WindowDefaultController.DefaultWindowType, GameObject> defaultWindowDictionary = new Dictionary<WindowDefaultController.DefaultWindowType, GameObject>();

	/// <summary>
	/// Aspect-ratio threshold for IsBigScreen: width divided by height below this counts as a big
	/// screen.
	/// </summary>
	public const float BIG_SCREEN_RATIO = 1.4f;

	public const string RU_CULTURE = "ru-RU";

	public const int DEFAULT_WIDTH = 1136;

	public const int DEFAULT_HEIGHT = 640;

	public ColorBlink colorBlinkEmplInfo;

	public GameObject prefabWindowTileBuyItem;

	public GameObject prefabWindowTileRecruitMan;

	public GameObject prefabWindowContent;

	public GameObject prefabWindowContentScrollH;

	public GameObject prefabWindowContentScrollV;
	
	public GameObject prefabDefaultWindow;

	public GameObject prefabWindowTileStoreMaterial;

	public GameObject prefabWindowTileStoreMachine;

	public GameObject prefabEnlargerWindowTile;
	
	public GameObject prefabWindowTileOrderListAll;
	
	public GameObject prefabWindowTileOrderListActive;
	
	public GameObject prefabWindowTileOrderInfoItem;
	
	public GameObject prefabWindowTileResearchDefault;

	public GameObject prefabWindowTileResearchPremium;

	public GameObject prefabWindowContentScrollHLow;

	public GameObject prefabWindowTileEmplList;

	public GameObject prefabSceneProgressBar;

	public GameObject prefabEmplInfoContentPanel;

	public GameObject prefabEmplInfoWindowTab;

	public GameObject prefabWindowTileWorkdhopGoTo;

	public GameObject prefabArrowRightUI;

	public GameObject prefabArrowLeftUI;

	public GameObject prefabArrowSmallDownUI;

	public GameObject prefabWindowTilePlayersTarget;

	public GameObject prefabMachineReward;

	public GameObject prefabWindowTilePlayerStatus;

	public GameObject prefabWindowTileMachineList;

	public GameObject prefabWindowTileNewLvlInfo;

	public GameObject prefabArrowTopUI;

	public GameObject prefabWindowTileRatingLine;

	public GameObject prefabStatGraphWindowTabPhone;

	public GameObject prefabStatGraphWindowTabPad;

	public GameObject moneyPanelGO;

	public GameObject expInfoPanelGO;

	public Sprite getAllProfitSprite;

	public Sprite getAllOrdersSprite;

	public GameObject prefabWindowTileImproveFactory;

	public Sprite machineWorkDeskLvl_1;

	public Sprite machineWorkDeskLvl_2;

	public Sprite machineWorkDeskLvl_3;

	public Sprite machineWorkDeskLvl_4;

	public Sprite machineWorkDeskLvl_5;

	public Sprite machineWorkDeskLvl_6;

	public Sprite flagRussian;

	public Sprite flagEnglish;

	public Sprite flagGerman;
	
	public Sprite flagFrench;
	
	public Sprite flagItalian;
	
	public Sprite flagSpanish;
	
	public Sprite flagPortuguese;

	public Sprite flagJapanese;

	public Sprite flagKorean;

	public Sprite flagChineseSimplified;

	public Sprite flagChineseTraditional;
	
	public GameObject shopButton;

	public GameObject emplShopButton;

	public GameObject ordersButton;

	public GameObject takeOrderButton;

	public GameObject researchButton;

	public GameObject mainButtonsPanel;
	
	public SpecOfferScreenTileController specOfferScreenTileController;

	public GameObject targetAlarmCircle;

	public Text targetAlarmText;

	public GameObject orderAlarmCircle;

	public Text orderAlarmText;

	/// <summary>
	/// Forgets the cached windows without destroying them, so the next show instantiates new ones.
	/// </summary>
	public void ClearCashedWindowList()
	{
		this.defaultWindowDictionary.Clear();
	}

	/// <summary>
	/// With _validateInternet set and no network reachable, only the connection warning is shown.
	/// Otherwise the donate window opens with no check at all.
	/// </summary>
	public void ShowBuyPlayMoneyWindow(bool _validateInternet = false)
	{
		if (_validateInternet && Application.internetReachability == NetworkReachability.NotReachable)
		{
			DonateWindowController.ShowConnectionWarningMessage();
			return;
		}
		DonateWindowController.Instance.ShowDonateWindow();
	}

	/// <summary>
	/// Type value 6 opens the go-to-workshop window instead of a default window. Every other value
	/// goes through the cached default window on tab 0.
	/// </summary>
	public void ShowDefaultWindow(int _defaultWindowTypeInt)
	{
		if (_defaultWindowTypeInt == 6)
		{
			GoToWorkshopWindowController.Instance.ShowGoToWorkshopWindow();
		}
		else
		{
			this.ShowDefaultWindow(_defaultWindowTypeInt, 0);
		}
	}

	/// <summary>
	/// Casts the int to a window type and instantiates the shared default-window prefab the first
	/// time that type is requested, caching it. The window's controller then shows that type on the
	/// given tab. The cast does not check the range, so an int outside the enum still gets its own
	/// cached window.
	/// </summary>
	public void ShowDefaultWindow(int _defaultWindowTypeInt, int _activeTabNum = 0)
	{
		WindowDefaultController.DefaultWindowType defaultWindowType = (WindowDefaultController.DefaultWindowType)_defaultWindowTypeInt;
		GameObject gameObject;
		if (this.defaultWindowDictionary.ContainsKey(defaultWindowType))
		{
			gameObject = this.defaultWindowDictionary[defaultWindowType];
		}
		else
		{
			gameObject = Singleton.Instance.gameManager.InstantiateUIObject(this.prefabDefaultWindow);
			this.defaultWindowDictionary.Add(defaultWindowType, gameObject);
		}
		WindowDefaultController component = gameObject.GetComponent<WindowDefaultController>();
		component.ShowDefaultWindow(defaultWindowType, _activeTabNum);
	}

	/// <summary>
	/// Destroys every cached window through the game manager before emptying the cache, so the next
	/// ShowDefaultWindow creates fresh instances.
	/// </summary>
	public void ClearWindowList()
	{
		foreach (GameObject current in this.defaultWindowDictionary.Values)
		{
			Singleton.Instance.gameManager.DestroyGOUI(current);
		}
		this.defaultWindowDictionary.Clear();
	}

	/// <summary>
	/// Resources.FindObjectsOfTypeAll also returns inactive canvases, and
	/// GetComponentsInChildren(true) includes inactive buttons, so every button under any canvas is
	/// switched. Buttons carrying an IAPButton are left as they are. The first Outline found under
	/// each button follows its interactable state.
	/// </summary>
	public static void SetActiveAllButtons(bool _active)
	{
		Canvas[] array = Resources.FindObjectsOfTypeAll<Canvas>();
		for (int i = 0; i < array.Length; i++)
		{
			Canvas canvas = array[i];
			Button[] componentsInChildren = canvas.gameObject.GetComponentsInChildren<Button>(true);
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				Button button = componentsInChildren[j];
				if (!button.GetComponent<UnityEngine.Purchasing.IAPButton>())
				{
					button.interactable = _active;
					Outline componentInChildren = button.gameObject.GetComponentInChildren<Outline>();
					if (componentInChildren)
					{
						componentInChildren.enabled = _active;
					}
				}
			}
		}
	}

	/// <summary>
	/// Replaces the cache with a new empty dictionary; like ClearCashedWindowList, it destroys
	/// nothing.
	/// </summary>
	public void ClearGOWindowList()
	{
		this.defaultWindowDictionary = new Dictionary<WindowDefaultController.DefaultWindowType, GameObject>();
	}

	/// <summary>
	/// Resources.FindObjectsOfTypeAll includes colliders on inactive objects, so those are switched
	/// too.
	/// </summary>
	public static void SetActiveAllColliders(bool _active)
	{
		PolygonCollider2D[] array = Resources.FindObjectsOfTypeAll<PolygonCollider2D>();
		for (int i = 0; i < array.Length; i++)
		{
			PolygonCollider2D polygonCollider2D = array[i];
			polygonCollider2D.enabled = _active;
		}
	}

	public void ShowRecruitEmplWindow()
	{
		this.ShowDefaultWindow(1);
	}

	/// <summary>
	/// Code that reads Singleton.Instance.uiManager before this Start runs will not find this
	/// instance.
	/// </summary>
	private void Start()
	{
		Singleton.Instance.uiManager = this;
	}

	/// <summary>
	/// Proportionally narrower screens count as big: 1024x768 gives 1.33 and returns true, while
	/// 1136x640 gives 1.775 and returns false.
	/// </summary>
	public static bool IsBigScreen()
	{
		return (float)Screen.width / (float)Screen.height < BIG_SCREEN_RATIO;
	}

	/// <summary>
	/// The seconds left after removing whole days are split into hours, minutes and seconds for
	/// TimeSpan's hh:mm:ss text. For example, 3661 seconds when under one day gives "01:01:01".
	/// When days are present, they are prefixed as a fixed literal that does not go through
	/// LangManager.
	/// </summary>
	public static string Int2TimeStr(int _intTime)
	{
		string text = string.Empty;
		// _intTime / SecInDay is integer division, so the value is already whole before the float
		// cast, and CeilToInt leaves it unchanged rather than rounding up.
		int days = Mathf.CeilToInt((float)(_intTime / DateTimeUtils.SecInDay));
		if (days > 0)
		{
			_intTime -= DateTimeUtils.SecInDay * days;
		}
		int hours = (int)((float)_intTime / 3600f);
		int minutes = (int)(((float)_intTime - (float)(hours * 3600)) / 60f);
		int seconds = _intTime % 60;
		text = new TimeSpan(hours, minutes, seconds).ToString();
		if (days > 0)
		{
			text = string.Format("{0}д. {1}", days, text);
		}
		return text;
	}

	/// <summary>
	/// Left-pads one-character numbers with a single zero: 5 gives "05" and 12 stays "12". -5 also
	/// stays "-5" because it already has two characters.
	/// </summary>
	public static string TimePartStr(int _part)
	{
		string text = _part.ToString();
		if (text.Length < 2)
		{
			text = "0" + text;
		}
		return text;
	}

	/// <summary>
	/// Days are folded back into hours instead of being printed. With one whole day removed and
	/// 3661 seconds left, hours becomes 1 + 24 = 25 and the result is "25:01:01".
	/// </summary>
	public static string Int2TimeStrWithNoDays(int _intTime)
	{
		string result = string.Empty;
		int days = Mathf.CeilToInt((float)(_intTime / DateTimeUtils.SecInDay));
		if (days > 0)
		{
			_intTime -= DateTimeUtils.SecInDay * days;
		}
		int hours = (int)((float)_intTime / 3600f);
		int minutes = (int)(((float)_intTime - (float)(hours * 3600)) / 60f);
		int seconds = _intTime % 60;
		if (days > 0)
		{
			hours += days * 24;
		}
		result = string.Format("{0}:{1}:{2}", UIManager.TimePartStr(hours), UIManager.TimePartStr(minutes), UIManager.TimePartStr(seconds));
		return result;
	}

	public static void CloseAllWindows()
	{
		// FindObjectsOfType returns only active objects, and the activeSelf check skips any whose
		// own flag is off. Afterwards all buttons and colliders are re-enabled, undoing
		// SetActiveAllButtons(false) and SetActiveAllColliders(false).
		WindowController[] array = UnityEngine.Object.FindObjectsOfType<WindowController>();
		for (int i = 0; i < array.Length; i++)
		{
			WindowController windowController = array[i];
			if (windowController.gameObject.activeSelf)
			{
				windowController.CloseWindow();
			}
		}
		UIManager.SetActiveAllButtons(true);
		UIManager.SetActiveAllColliders(true);
	}

	/// <summary>
	/// Hides the tile only in active scroll lists whose tab name matches, but recolors the tiles of
	/// every list found.
	/// </summary>
	public void HideUITileOrder(ItemDescription _itemDecription, string _tabName)
	{
		WindowContentScrollVController[] array = UnityEngine.Object.FindObjectsOfType<WindowContentScrollVController>();
		for (int i = 0; i < array.Length; i++)
		{
			WindowContentScrollVController windowContentScrollVController = array[i];
			if (windowContentScrollVController.gameObject.activeSelf && windowContentScrollVController.WindowTabContent.tabName == _tabName)
			{
				windowContentScrollVController.HideItemTile(_itemDecription);
			}
			windowContentScrollVController.ReinitTileColors();
		}
	}

	/// <summary>
	/// Matches lists the same way as HideUITileOrder, but hides by scene object state instead of by
	/// item.
	/// </summary>
	public void HideUITileByState(SceneObjectState _sceneObjectState, string _tabName)
	{
		WindowContentScrollVController[] array = UnityEngine.Object.FindObjectsOfType<WindowContentScrollVController>();
		for (int i = 0; i < array.Length; i++)
		{
			WindowContentScrollVController windowContentScrollVController = array[i];
			if (windowContentScrollVController.gameObject.activeSelf && windowContentScrollVController.WindowTabContent.tabName == _tabName)
			{
				windowContentScrollVController.HideStateTile(_sceneObjectState);
			}
			windowContentScrollVController.ReinitTileColors();
		}
	}

	/// <summary>
	/// Instantiates the object through the game manager and hands the parent and offset to its
	/// ChildSceneItem; the prefab is expected to carry that component.
	/// </summary>
	public ChildSceneItem CreateChildSceneItem(GameObject _parent, GameObject _object, Vector2 _posOffset)
	{
		GameObject gameObject = Singleton.Instance.gameManager.InstantiateSceneObject(_object);
		ChildSceneItem component = gameObject.GetComponent<ChildSceneItem>();
		component.Init(_parent, _posOffset);
		return component;
	}

	/// <summary>
	/// Turns the employee-info blink on while any employee has SalaryDebt above zero. Enable is
	/// written only when the value actually changes.
	/// </summary>
	public void UpdateStates()
	{
		bool flag = Singleton.Instance.hrManager.GetEmpsList().Exists((ManState x) => x.SalaryDebt > 0f);
		if (this.colorBlinkEmplInfo.Enable != flag)
		{
			this.colorBlinkEmplInfo.Enable = flag;
		}
	}

	public static void UpdateEmplInfoContentPanelControllers()
	{
		EmplInfoContentPanelController[] array = UnityEngine.Object.FindObjectsOfType<EmplInfoContentPanelController>();
		for (int i = 0; i < array.Length; i++)
		{
			EmplInfoContentPanelController emplInfoContentPanelController = array[i];
			emplInfoContentPanelController.UpdateInfo();
		}
	}

	/// <summary>
	/// Does nothing when the state already matches. Otherwise every Outline under the button that
	/// GetComponentsInChildren returns without includeInactive follows the new state.
	/// </summary>
	public static void SetButtonInteractable(Button _button, bool _value)
	{
		if (_button.interactable != _value)
		{
			_button.interactable = _value;
			Outline[] componentsInChildren = _button.GetComponentsInChildren<Outline>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				Outline outline = componentsInChildren[i];
				outline.enabled = _button.interactable;
			}
		}
	}

	/// <summary>
	/// The RUB profit is always included. The gold part, with its own color tag, is appended after
	/// _delimiter only when it is positive. For example, a profit of 500 RUB with 0 gold yields a
	/// single colored number and no delimiter.
	/// </summary>
	public static string BuildProfitOrderTextMultiColor(OrderDescription _orderDescription, string _delimiter = "\n", bool _withCurrencySymbols = false)
	{
		string text = string.Format("<color=#98E261FF>{0}{1}</color>", Singleton.Int2Str(_orderDescription.Profit(Singleton.Currency.RUB)), (!_withCurrencySymbols) ? string.Empty : (" " + Singleton.Currency.RUB.ToDescription()));
		int num = _orderDescription.Profit(Singleton.Currency.Gold);
		if (num > 0)
		{
			text += string.Format("{0}<color=#FFBA13FF>{1}{2}</color>", _delimiter, Singleton.Int2Str(num), (!_withCurrencySymbols) ? string.Empty : (" " + Singleton.Currency.Gold.ToDescription()));
		}
		return text;
	}

	/// <summary>
	/// _color is inserted right after '#', so it is passed as hex digits without the hash, e.g.
	/// "FF0000FF".
	/// </summary>
	public static string BuildTextColor(string _text, string _color, bool _applyColor = true)
	{
		string text = _text;
		if (_applyColor)
		{
			text = string.Format("<color=#{0}>{1}</color>", _color, _text);
		}
		return text;
	}

	/// <summary>
	/// For example, value 100 with _withPlus gives "+", then Int2Str(100), a space and the
	/// currency's description.
	/// </summary>
	public static string BuildCurrencyStr(Singleton.Currency _currency, int _value, bool _withPlus = false)
	{
		return ((!_withPlus) ? string.Empty : "+") + string.Format("{0} {1}", Singleton.Int2Str(_value), _currency.ToDescription());
	}

	/// <summary>
	/// Starts the blink on the first TabButtonIniter whose id is the stop-list tab and stops
	/// searching there.
	/// </summary>
	public static void RunBlinkWindowTabOrderStopList()
	{
		TabButtonIniter[] array = UnityEngine.Object.FindObjectsOfType<TabButtonIniter>();
		for (int i = 0; i < array.Length; i++)
		{
			TabButtonIniter tabButtonIniter = array[i];
			if (tabButtonIniter.tabId == "TAB_NAME_ORDER_STOPLIST")
			{
				tabButtonIniter.RunBlinkAnimation();
				break;
			}
		}
	}

	public static void DoBuyRequest(UnityEngine.Events.UnityAction _action, ItemDescription _itemDescription, Singleton.Currency _currency)
	{
		UIManager.DoBuyRequest(_action, _itemDescription, _currency, LangManager.Translate("LBLY0577"));
	}

	/// <summary>
	/// Fills the translated template with the action name, item name, price in the given currency
	/// and the currency description. _action reaches the game only as the dialog's callback, so
	/// nothing runs until the dialog invokes it.
	/// </summary>
	public static void DoBuyRequest(UnityEngine.Events.UnityAction _action, ItemDescription _itemDescription, Singleton.Currency _currency, string _actionNameStr)
	{
		InfoActionDialogController.Instance().ShowDialog(string.Format(LangManager.Translate("LBLY0578"), new object[]
		{
			_actionNameStr,
			_itemDescription.Name(),
			_itemDescription.PriceValue(_currency),
			_currency.ToDescription()
		}), LangManager.Translate("LBLY0307"), LangManager.Translate("LBLY0308"), _action, null, false, "#FFFFFFFF", "#FFFFFFFF", LangManager.Translate("LBLY0580"));
	}

	/// <summary>
	/// Adds a ColorBlink when the button has none, then switches it to alarm mode before turning it
	/// on or off.
	/// </summary>
	public static void AlarmButton(Button _button, bool _value)
	{
		ColorBlink colorBlink = _button.gameObject.GetComponent<ColorBlink>();
		if (!colorBlink)
		{
			colorBlink = _button.gameObject.AddComponent<ColorBlink>();
		}
		if (colorBlink)
		{
			colorBlink.InitAsAlarm();
			colorBlink.Enable = _value;
		}
	}

	/// <summary>
	/// Languages without a case fall back to the English flag.
	/// </summary>
	public Sprite GetFlagSpriteByCurrentLanguage(SystemLanguage _sysLang)
	{
		Sprite result = this.flagEnglish;
		switch (_sysLang)
		{
			case SystemLanguage.English:
				result = this.flagEnglish;
				break;
			case SystemLanguage.French:
				result = this.flagFrench;
				break;
			case SystemLanguage.German:
				result = this.flagGerman;
				break;
			case SystemLanguage.Italian:
				result = this.flagItalian;
				break;
			case SystemLanguage.Japanese:
				result = this.flagJapanese;
				break;
			case SystemLanguage.Korean:
				result = this.flagKorean;
				break;
			case SystemLanguage.ChineseSimplified:
				result = this.flagChineseSimplified;
				break;
			case SystemLanguage.ChineseTraditional:
				result = this.flagChineseTraditional;
				break;
			case SystemLanguage.Portuguese:
				result = this.flagPortuguese;
				break;
			case SystemLanguage.Russian:
				result = this.flagRussian;
				break;
			case SystemLanguage.Spanish:
				result = this.flagSpanish;
				break;
		}
		return result;
	}
}
