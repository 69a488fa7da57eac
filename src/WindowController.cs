/*
 * Base for windows shown on their own canvas, with optional tab buttons, a top button and
 * background fitting for long screens. ShowWindow builds the tabs once through StartBase,
 * activates the requested tab, shows the canvas and fits the background. It also sets camera
 * movement, disables the main panel buttons and records the current workshop. CloseWindow reverses
 * this: it recomputes camera movement and re-enables buttons unless a window or dialog is still
 * up. It also returns to the recorded workshop when back2CurrentWorkshop is set. A static counter
 * goes up in ShowWindow and down in CloseWindow.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class WindowController : MonoBehaviour
{
	/// <summary>
	/// Horizontal inset of the background when the height-to-width factor exceeds
	/// LONG_SCREEN_2_1_FACTOR; the 2_1_FACTOR constant is used otherwise.
	/// </summary>
	public const float LONG_SCREEN_BG_FIT_LEFT_RIGHT = 150f;
	public const float LONG_SCREEN_BG_FIT_LEFT_RIGHT_2_1_FACTOR = 120f;
	public const float LONG_SCREEN_2_1_FACTOR = 2.1f;

	public GameObject	windowCanvas;
	public Image 		contentPlace;

	public GameObject	tabButtonPrefab;
	public Button		topButton;
	public Text			topButtonText;

	public bool			camIsMoveble;
	public bool			back2CurrentWorkshop;

	public Canvas			windowCanvasComponent;
	public ArrayList		tabList;
	public WindowTab		activeTab;

	public bool 			needFitWindow;
	public RectTransform	backgroundRectTransform;

	protected Dictionary<int, bool>	buttonStates = new Dictionary<int, bool>();
	protected string 				currentWorkshopId = string.Empty;

	protected bool 					isFited = false;
	protected bool 					isInited = false;

	/// <summary>
	/// Shared across all windows: raised in ShowWindow, lowered in CloseWindow and read through
	/// WindowCounter.
	/// </summary>
	protected static int windowCounter = 0;

	protected void AddListenerTabButton (Button _button, int _tabNum)
	{
		// The lambda captures the parameter, so each button keeps its own tab index.
		_button.GetComponent<Button>().onClick.AddListener (() => {
			ActiveTab (_tabNum);
		});
	}

	public virtual void InitTabs ()
	{
		int tabCounter = 0;

		// With one tab or none, no tab buttons are made.
		if (this.tabList.Count > 1) {
			foreach (WindowTab windowTab in this.tabList) {
				GameObject tabButton = Singleton.Instance.gameManager.InstantiateUIObject (this.tabButtonPrefab);
				windowTab.tabButton = tabButton;

				tabButton.transform.SetParent (this.contentPlace.transform, false);
				Vector3 localPosition = tabButton.transform.localPosition;
				localPosition += windowTab.windowTabContent.TabButtonOffset ();

				RectTransform rectTransform = (RectTransform)tabButton.transform;
				// The prefab's own world x acts as the spacing between buttons. For example, a
				// width of 100 and a prefab x of 10 put the third button (counter 2) 220 to the
				// right of its base position.
				localPosition.x += tabCounter * rectTransform.rect.width + tabCounter * this.tabButtonPrefab.transform.position.x;

				tabButton.transform.localPosition = localPosition;

				AddListenerTabButton (tabButton.GetComponent<Button> (), tabCounter);

				tabCounter++;

				TabButtonIniter tabButtonIniter = tabButton.GetComponent<TabButtonIniter> ();
				tabButtonIniter.Init (windowTab.iconResourcePath, windowTab.tabId);
			}
		}
	}

	public static int WindowCounter
	{
		get
		{
			return WindowController.windowCounter;
		}
	}

	public bool CamIsMoveble ()
	{
		bool result = true;
		// While order select mode runs, the camera may always move. Otherwise any active canvas
		// other than the main-buttons canvas or one tagged IgnoreCamCanvas blocks it.
		if (!OrderSelectMode.Instance.IsRunned) {
			foreach (Canvas canvas in FindObjectsOfType<Canvas>()) {
				if (canvas.gameObject.activeSelf && canvas.name != "CanvasMainButtons" && canvas.gameObject.tag != "IgnoreCamCanvas") {
					result = false;
					break;
				}
			}
		}
		return result;
	}

	protected void EnableOtherButtonCanvas (bool _enable)
	{
		if (_enable) {
			// When enabling, the method leaves the buttons disabled if the global dialog is active
			// or FindObjectOfType still finds a WindowController.
			if (OkCancelGlobalDialogController.Instance().gameObject.activeSelf || (bool)FindObjectOfType<WindowController>()) {
				return;
			}
		}
		if (Singleton.Instance.uiManager) {
			foreach (Button button in Singleton.Instance.uiManager.mainButtonsPanel.GetComponentsInChildren<Button>()) {
				Selectable selectable = button;
				selectable.interactable = _enable;
			}
		}
	}

	public virtual void CloseWindow ()
	{
		// The canvas is hidden first so that CamIsMoveble does not count this window's own canvas.
		this.windowCanvas.SetActive (false);
		Singleton.Instance.camIsMoveble = this.CamIsMoveble ();
		this.EnableOtherButtonCanvas (true);
		if (this.back2CurrentWorkshop && (this.currentWorkshopId != string.Empty) && (this.currentWorkshopId != Singleton.Instance.workshopState.WorkshopId)) {
			Singleton.Instance.gameManager.GoToWorkshop (this.currentWorkshopId, false);
		}
		windowCounter--;
	}

	protected virtual void ShowWindow (int _activeTabNum = 0)
	{
		// StartBase must run before ActiveTab, since it creates tabList.
		this.StartBase ();
		this.ActiveTab (_activeTabNum);

		this.windowCanvas.SetActive (true);

		this.FitWindow ();

		Singleton.Instance.camIsMoveble = this.camIsMoveble;
		this.EnableOtherButtonCanvas (false);
		// No workshop is loaded yet while the save loads (a dialog shown then): nothing to return to.
		this.currentWorkshopId = Singleton.Instance.workshopState != null ? Singleton.Instance.workshopState.WorkshopId : string.Empty;
		windowCounter++;
	}

	public bool HasTab (int _tabNum)
	{
		// True only for an index within 0 to Count − 1.
		return ((this.tabList.Count > 0) && (this.tabList.Count > _tabNum) && (_tabNum >= 0));
	}

	public void ActiveTab (int _tabNum)
	{
		if (!this.HasTab (_tabNum))
			return;
		
		WindowTab windowTab = (WindowTab)this.tabList [_tabNum];
		// The previous tab is deactivated before the new one activates; an invalid index changes
		// nothing.
		if (this.activeTab != null)
			this.activeTab.Deactivate ();
		
		windowTab.Activate ();
		this.activeTab = windowTab;
	}

	public virtual void StartBase ()
	{
		// Runs once, from Start or ShowWindow, whichever comes first.
		if (!this.isInited) {
			this.tabList = new ArrayList ();
			this.InitTabs ();
			this.isInited = true;
		}
	}

	virtual protected void Start ()
	{
		this.StartBase ();
	}

	virtual protected void Update ()
	{
	}

	public virtual bool IsFitWindow ()
	{
		return false;
	}

	public float GetFitWindowOffset ()
	{
		// 120 by default, or 150 when the screen's factor is above 2.1.
		float fitWindowOffset = LONG_SCREEN_BG_FIT_LEFT_RIGHT_2_1_FACTOR;
		if (CamController.CalcHeightWidthFactor () > LONG_SCREEN_2_1_FACTOR)
			fitWindowOffset = LONG_SCREEN_BG_FIT_LEFT_RIGHT;
		return fitWindowOffset;
	}

	public void FitWindow ()
	{
		// Applied only once, only with a background assigned and only on long screens. Either the
		// needFitWindow flag or an IsFitWindow override turns it on.
		if (!this.isFited && this.backgroundRectTransform && CamController.IsLongScreen) {
			if (this.needFitWindow || this.IsFitWindow ()) {
				
				float fitWindowOffset = GetFitWindowOffset ();
				// Left edge moves in by the offset and the right edge by the same amount; for
				// example, 150 gives offsetMin.x 150 and offsetMax.x −150.
				this.backgroundRectTransform.offsetMin = new Vector2 (fitWindowOffset, this.backgroundRectTransform.offsetMin.y);
				this.backgroundRectTransform.offsetMax = new Vector2 (-fitWindowOffset, this.backgroundRectTransform.offsetMax.y);

				this.isFited = true;
			}
		}
	}

	public virtual void SetHeaderText (string _headerStr)
	{
	}

}
