/*
 * Drives one shared message window for item info, order-done and player-target notices, factory
 * alarms and plain text. Each public entry picks a content panel and calls a ShowMessage overload;
 * shorter overloads supply defaults and end in the nine-argument version, which opens the window.
 * Order-done and player-target messages that arrive while it is open are queued in
 * gameDataManager. ShowMessageFromQueue and ProcessQueue later show pending items once it is
 * closed. CloseWindow hides the current panel, lets its controller react and clears the
 * order/material context.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class MainEngineerMessageWindowController : WindowController 
{
	public GameObject machineInfoPanel;
	public GameObject materialInfoPanel;
	public GameObject researchInfoPanel;
	public GameObject emplInfoPanel;
	public GameObject workshopInfoPanel;
	public GameObject payableServiceInfoPanel;
	public GameObject orderDoneInfoPanel;
	public GameObject playersTargetInfoPanel;
	public GameObject onlyTxtContentPanel;
	public GameObject machineImprovementPanel;
	public Text onlyTxtContentText;
	public GameObject backgroundImage;
	public GameObject closeButton;
	public GameObject closeBottomButton;
	public GameObject factoryPanelButton;
	public Text windowHeaderText;
	public Text closeBottomButtonText;
	/// <summary>
	/// The panel being shown: ShowWindow activates it and CloseWindow deactivates it, so it must be
	/// assigned before ShowWindow runs.
	/// </summary>
	protected GameObject currentContentPanel;
	/// <summary>
	/// Order and material context set by PostShowInitMaterialFromOrder; ResetWindow clears both on
	/// every show and every close.
	/// </summary>
	protected OrderDescription currentOrderDescription;
	protected MaterialDescription currentMaterialDescription;
	/// <summary>
	/// ProcessQueue shows the workshop price text once while this is true, then clears it.
	/// </summary>
	public bool showWorkshopPriceInfo;
	public Vector2 closeButtonDefaultPos;
	public Vector2 closeButtonFactoryPanelPos;
	/// <summary>
	/// Alarm flags are consumed by ProcessQueue at most one per call, checked in the order fame,
	/// technology, employees, and only while WindowCounter is zero or less.
	/// </summary>
	protected bool showFameAlarm;
	protected bool showTechnologyAlarm;
	protected bool showEmplsAlarm;

	public const float CLOSE_BUTTON_SCALE = 0.75f;
	public const float CLOSE_BUTTON_BOTTOM_SCALE = 0.8f;
	public const float SMALL_SCREEN_SCALE = 1.3f;
	public const int CANVAS_SORTING = 9;
	public const int CANVAS_SORTING_OVER_ALL = 11;

	public enum WindowButonType			//Тип кнопок Закрыть и Закрыть+???
	{
		Default,
		FactoryPane
	}

	#region NEW Factory Panel
	public bool ShowFameAlarm
	{
		get { return showFameAlarm; }
		set { showFameAlarm = value; }
	}
	public bool ShowTechnologyAlarm
	{
		get { return showTechnologyAlarm; }
		set { showTechnologyAlarm = value; }
	}

	public bool ShowEmplsAlarm
	{
		get { return showEmplsAlarm; }
		set { showEmplsAlarm = value; }
	}
	#endregion

	private static MainEngineerMessageWindowController instance;

	/// <summary>
	/// Found lazily with Resources.FindObjectsOfTypeAll, which also returns inactive objects, so
	/// the search works while the window is closed. If none exists, an error is logged and null is
	/// returned, and the search is retried on the next access.
	/// </summary>
	public static MainEngineerMessageWindowController Instance
	{
		get
		{
			if(!instance)
			{
				MainEngineerMessageWindowController[] controllers = Resources.FindObjectsOfTypeAll<MainEngineerMessageWindowController>();
				if(controllers.Length > 0)
				{
					instance = controllers[0];
				}else
				{
					Debug.LogError("MainEngineerMessageWindowController не найден");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Only small screens are rescaled; on a big screen the scales from the scene stay as they are,
	/// and nothing here sets them back.
	/// </summary>
	protected void SetScale()
	{
		if(!UIManager.IsBigScreen())
		{
			Vector3 bgScale = new Vector3(SMALL_SCREEN_SCALE, SMALL_SCREEN_SCALE, SMALL_SCREEN_SCALE);
			Vector3 closeScale = new Vector3(CLOSE_BUTTON_SCALE, CLOSE_BUTTON_SCALE, CLOSE_BUTTON_SCALE);
			Vector3 closeBottomScale = new Vector3(CLOSE_BUTTON_BOTTOM_SCALE, CLOSE_BUTTON_BOTTOM_SCALE, CLOSE_BUTTON_BOTTOM_SCALE);
			backgroundImage.transform.localScale = bgScale;
			closeButton.transform.localScale = closeScale;
			closeBottomButton.transform.localScale = closeBottomScale;
			factoryPanelButton.transform.localScale = closeBottomScale;
        }
	}

	public override void CloseWindow ()
	{
		base.CloseWindow ();
		// The controller gets CloseWindowAction only after its panel is deactivated; a panel
		// without MEMessageContentController is just hidden.
		if(currentContentPanel)
		{
			currentContentPanel.SetActive(false);
			MEMessageContentController cc = currentContentPanel.GetComponent<MEMessageContentController>();
			if(cc)
			{
				cc.CloseWindowAction(); 
			}
		}
		ResetWindow();
		// The first close ever sets a saved flag and sends one analytics event. Any exception
		// there is logged, so the close itself still completes.
		try
		{
			if(!SettingManager.Instance.FirstWindowIsClosed)
			{
				SettingManager.Instance.FirstWindowIsClosed = true;
				AnalyticsController.Instance.FirstWindowIsClosedEvent();
			}
		}catch(Exception _e)
		{
			Debug.LogError(string.Format(_e.Message));
		}
	}

	protected override void ShowWindow (int _activeTabNum = 0)
	{
		SetScale ();
		currentContentPanel.SetActive (true);
		base.ShowWindow (_activeTabNum);
	}

	/// <summary>
	/// This and the following shorter overloads forward to the nine-argument version. Missing
	/// arguments become the translated default header and bottom text, CANVAS_SORTING, message
	/// number 0 and the Default button layout.
	/// </summary>
	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState,
		string _headerText,
		int _canvasSortingOrder,
		string _bottomButtonText,
		int _messageNum)
	{
		ShowMessage(_itemDescription, 
			_contentPanel, 
			_visibleBuyButtons, 
			_sceneObjectState,
			_headerText,
			_canvasSortingOrder,
			_bottomButtonText,
			_messageNum,
			WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState,
		string _headerText,
		int _canvasSortingOrder,
		string _bottomButtonText)
	{
		ShowMessage(_itemDescription, _contentPanel, _visibleBuyButtons, _sceneObjectState,
			_headerText, _canvasSortingOrder, _bottomButtonText, 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState,
		string _headerText,
		int _canvasSortingOrder)
	{
		ShowMessage(_itemDescription, _contentPanel, _visibleBuyButtons, _sceneObjectState,
			_headerText, _canvasSortingOrder, LangManager.Translate("LBLY0642"), 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState,
		string _headerText)
	{
		ShowMessage(_itemDescription, _contentPanel, _visibleBuyButtons, _sceneObjectState, _headerText, 
			CANVAS_SORTING, LangManager.Translate("LBLY0642"), 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState)
	{
		ShowMessage(_itemDescription, _contentPanel, _visibleBuyButtons, 
			_sceneObjectState, LangManager.Translate("LBLY0347"), CANVAS_SORTING, LangManager.Translate("LBLY0642"), 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons)
	{
		ShowMessage(_itemDescription, _contentPanel, _visibleBuyButtons, null, LangManager.Translate("LBLY0347"), 
			CANVAS_SORTING, LangManager.Translate("LBLY0642"), 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, GameObject _contentPanel)
	{
		ShowMessage(_itemDescription, _contentPanel, true, null, LangManager.Translate("LBLY0347"), 
			CANVAS_SORTING, LangManager.Translate("LBLY0642"), 0, WindowButonType.Default);
	}

	protected void ShowMessage(ItemDescription _itemDescription, 
		GameObject _contentPanel, 
		bool _visibleBuyButtons, 
		SceneObjectState _sceneObjectState,
		string _headerText,
		int _canvasSortingOrder,
		string _bottomButtonText,
		int _messageNum,
		WindowButonType _buttonType)
	{
		// A null panel makes the call do nothing: the window does not open and the earlier context
		// is kept.
		if(_contentPanel)
		{
			// Context is cleared before the panel initializes, so a material panel opened on its
			// own does not reuse an older order.
			ResetWindow();
			InitButtonsByType(_buttonType);
			MEMessageContentController cc = _contentPanel.GetComponent<MEMessageContentController>();
			if(cc)
			{
				// parentWindow and messageNum are assigned before InitView, so they are already in
				// place while the panel initializes.
				cc.parentWindow = this;
				cc.messageNum = _messageNum;
				cc.InitView(_itemDescription, _visibleBuyButtons, _sceneObjectState);
			}
			windowHeaderText.text = _headerText;
			closeBottomButtonText.text = _bottomButtonText;
			// Order-done and player-target messages pass CANVAS_SORTING_OVER_ALL (11) to draw
			// above the usual sorting order of 9.
			gameObject.GetComponent<Canvas>().sortingOrder = _canvasSortingOrder;
			currentContentPanel = _contentPanel;
			ShowWindow(0);
		}
	}

	/// <summary>
	/// Returns false when the window is closed. When it is open, this is true if the current panel
	/// has MEMessageMaterialController, and also true if no panel has been set yet.
	/// </summary>
	public bool MaterialPanelIsActive()
	{
		bool isActive = gameObject.activeSelf;
		if(isActive && currentContentPanel)
		{
			MEMessageMaterialController mmc = currentContentPanel.GetComponent<MEMessageMaterialController>();
			isActive = (mmc != null);
		}
		return isActive;
	}

	public bool MaterialPanelFromOrderInfoIsActive()
	{
		bool _b = (MaterialPanelIsActive() && currentOrderDescription != null && currentMaterialDescription != null);
		return _b;
	}

	/// <summary>
	/// Returns how many more units of the material the order still needs, never below 1. For
	/// example, need 5 and have 2 gives 3, while need 2 and have 4 is clamped to 1. Without order
	/// context the result is 1.
	/// </summary>
	public int GetMaterialNeed4Order()
	{
		int _qty = 1;
		if(currentMaterialDescription != null && currentOrderDescription != null)
		{
			int _needQty = currentOrderDescription.GetNeededQtyItem(currentMaterialDescription);
			int _haveQty = currentOrderDescription.CountItemAvailable(currentMaterialDescription);
			_qty = _needQty - _haveQty;
			if(_qty < 1)
			{
				_qty = 1;
			}
		}

		return _qty;
	}

	/// <summary>
	/// Must be called after the material message is shown, because showing runs ResetWindow and
	/// would clear context that was set earlier.
	/// </summary>
	public void PostShowInitMaterialFromOrder(OrderDescription _orderDescription, MaterialDescription _materialDescription)
	{
		currentOrderDescription = _orderDescription;
		currentMaterialDescription = _materialDescription;
	}

	protected void ResetWindow()
	{
		currentMaterialDescription = null;
		currentOrderDescription = null;
    }

	//PUBLIC
	public void ShowMessage(MachineDescription _machineDescription, bool _visibleBuyButtons = true)
	{
		ShowMessage(_machineDescription, machineInfoPanel, _visibleBuyButtons);
	}

	public void ShowMessage(MaterialDescription _materialDescription, bool _visibleBuyButtons = true)
	{
		ShowMessage(_materialDescription, materialInfoPanel, _visibleBuyButtons);
	}

	public void ShowMessage(ResearchDescription _researchDescription, 
		ResearchState _researchState, 
		bool _visibleBuyButtons = true)
	{
		ShowMessage(_researchDescription, researchInfoPanel, _visibleBuyButtons, _researchState);
	}

	public void ShowMessage(ManDescription _manDescription, bool _visibleBuyButtons = true)
	{
		ShowMessage(_manDescription, emplInfoPanel, _visibleBuyButtons);
	}

	public void ShowMessage(WorkshopDescription _workshopDescription, bool _visibleBuyButtons = true)
	{
		ShowMessage(_workshopDescription, workshopInfoPanel, _visibleBuyButtons);
	}

	public void ShowMessage(PayableServiceItemDescription _payableServiceItemDescription, 
		SceneObjectState _sceneObjectState = null, 
		bool _visibleBuyButtons = true)
	{
		ShowMessage(_payableServiceItemDescription, payableServiceInfoPanel, _visibleBuyButtons, _sceneObjectState);
	}

	public void ShowMessage(OrderDoneState _orderDoneState)
	{
		// While the window is open, the state is appended to the queue rather than replacing the
		// message on screen.
		if(gameObject.activeSelf)
		{
			Singleton.Instance.gameDataManager.orderDoneMessageQueue.Add(_orderDoneState);
		}else
		{
			ShowMessage(null, orderDoneInfoPanel, true, _orderDoneState, LangManager.Translate("LBLY0643"), CANVAS_SORTING_OVER_ALL);
		}
	}

	public void ShowMachineImprovementMessage(MachineState _machineState, 
		MachineImprovementDescription.ImprovementType _type)
	{
		// Improvement messages are dropped, not queued, when the window is already open.
		if(!gameObject.activeSelf)
		{
			ShowMessage(MachineImprovementDescription.Construct(_machineState, _type, false), 
				machineImprovementPanel, true, null, LangManager.Translate("LBLY0644"));
		}
	}

	public void CloseIfActive()
	{
		if(gameObject.activeSelf)
		{
			CloseWindow();
		}
	}

	public void ShowMessage(PlayersTargetState _playersTargetState, PlayersTargetState.MessageType _messageType)
	{
		if(gameObject.activeSelf)
		{
			// The queue is keyed by state, so a repeat for a state that is already queued is
			// ignored and the first message type is kept.
			if(!Singleton.Instance.gameDataManager.playersTargetMessageQueue.ContainsKey(_playersTargetState))
			{
				Singleton.Instance.gameDataManager.playersTargetMessageQueue.Add(_playersTargetState, _messageType);
			}
		}else
		{
			// The message type travels as messageNum, so the player-target panel receives it
			// through its controller.
			ShowMessage(null, playersTargetInfoPanel, false, _playersTargetState, _playersTargetState.TitleTxt(), 
				CANVAS_SORTING_OVER_ALL, _playersTargetState.OkButtonText(), (int)_messageType);
		}
	}

	/// <summary>
	/// Shows at most one queued message per call, and only while the window is closed. Order-done
	/// messages come first, oldest first, taken from index 0; player-target messages follow only
	/// when none was shown.
	/// </summary>
	public void ShowMessageFromQueue()
	{
		bool isShow = false;
		if(!gameObject.activeSelf && 
			Singleton.Instance.gameDataManager != null &&
			Singleton.Instance.gameDataManager.orderDoneMessageQueue != null && 
			Singleton.Instance.gameDataManager.orderDoneMessageQueue.Count > 0)
		{
			OrderDoneState state = Singleton.Instance.gameDataManager.orderDoneMessageQueue.First();
			// The entry is removed before ShowMessage, since that call runs with the window closed
			// and opens the message instead of queueing it again.
			Singleton.Instance.gameDataManager.orderDoneMessageQueue.RemoveAt(0);
			ShowMessage(state);
			isShow = true;
		}
		if(!isShow &&
			!gameObject.activeSelf && 
			Singleton.Instance.gameDataManager != null &&
			Singleton.Instance.gameDataManager.playersTargetMessageQueue != null && 
			Singleton.Instance.gameDataManager.playersTargetMessageQueue.Count > 0)
		{
			PlayersTargetState state = Singleton.Instance.gameDataManager.playersTargetMessageQueue.Keys.First();
			PlayersTargetState.MessageType messageType = Singleton.Instance.gameDataManager.playersTargetMessageQueue[state];
			Singleton.Instance.gameDataManager.playersTargetMessageQueue.Remove(state);
			ShowMessage(state, messageType);
			isShow = true;
		}
	}

	/// <summary>
	/// On each call, this may first show the one-time workshop price text, then at most one factory
	/// alarm if WindowCounter is zero or less.
	/// </summary>
	public void ProcessQueue()
	{
		if(!gameObject.activeSelf && Singleton.Instance.IsGameDataManagerNotNull())
		{
			if(showWorkshopPriceInfo)  //Только один раз, при первом запуске игры
			{
				// The middle part is added only when wsCounterMessage is above 3; at 3 or below an
				// empty string takes its place.
				onlyTxtContentText.text = 
					LangManager.Translate("LBLY0645") + " " +
					((Singleton.Instance.gameDataManager.wsCounterMessage <= 3)?string.Empty:LangManager.Translate("LBLY0646")) +
					LangManager.Translate("LBLY0647");
				ShowMessage(null, onlyTxtContentPanel, false);
				showWorkshopPriceInfo = false;
            }
			if(WindowController.WindowCounter <= 0)
			{
				if(showFameAlarm)
				{
					ShowFactoryStateAlarm(FactoryState.GetAlarmMessageByType(ImproveFactoryServiceDescription.FactoryDirection.Fame));
					showFameAlarm = false;
				}else if(showTechnologyAlarm)
				{
					ShowFactoryStateAlarm(FactoryState.GetAlarmMessageByType(ImproveFactoryServiceDescription.FactoryDirection.Technology));
					showTechnologyAlarm = false;
				}else if(showEmplsAlarm)
				{
					ShowFactoryStateAlarm(FactoryState.GetAlarmMessageByType(ImproveFactoryServiceDescription.FactoryDirection.Empls));
					showEmplsAlarm = false;
				}
			}
		}
	}

	public void ShowOnlyTextMessage(string _txt, string _headerStr)
	{
		onlyTxtContentText.text = _txt;
		ShowMessage(null, onlyTxtContentPanel, false, null, _headerStr);
    }

	public void ShowFactoryPanel()
	{
		// The message window is closed before the factory panel opens, so the two are never shown
		// together.
		CloseWindow();
		FactoryPanelWindowController.Instance.Show();
    }

	/// <summary>
	/// Uses the FactoryPane layout, so the factory panel button appears and the close button moves
	/// to its alternate position.
	/// </summary>
	public void ShowFactoryStateAlarm(string _txt)
	{
		onlyTxtContentText.text = _txt;
		ShowMessage(null, onlyTxtContentPanel, false, null, 
			LangManager.Translate("LBLY0648"), CANVAS_SORTING, LangManager.Translate("LBLY0642"), 0, WindowButonType.FactoryPane);
	}

	protected void InitButtonsByType(WindowButonType _buttonType)
	{
		// Every show starts from the same state: factory button hidden and bottom close button
		// shown. The close button is then placed by type, and only FactoryPane shows the factory
		// button again.
		if(factoryPanelButton.activeSelf) 
		{
			factoryPanelButton.SetActive(false);
        }
		if(!closeBottomButton.activeSelf) { closeBottomButton.SetActive(true); }
		RectTransform rt = null;
		switch(_buttonType)
		{
			case WindowButonType.Default:
				rt = (RectTransform)closeBottomButton.transform;
				rt.anchoredPosition = closeButtonDefaultPos;
				break;
			case WindowButonType.FactoryPane:
				rt = (RectTransform)closeBottomButton.transform;
				rt.anchoredPosition = closeButtonFactoryPanelPos;
				factoryPanelButton.SetActive(true);
				break;
		}
    }
}
