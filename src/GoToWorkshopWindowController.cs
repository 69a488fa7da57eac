/*
 * Lists the player's workshops in a vertical scroll window and scrolls to the current one.
 * ShowWindow passes the tile offset to the scroll controller, builds the list and caches the
 * ScrollRect before the base call opens the window. The first scroll event afterwards stops any
 * inertia and snaps back to the current workshop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using System;

public class GoToWorkshopWindowController : WindowController {
	public float tileOffsetY;

	public WindowContentScrollVLowController scrollVlow;

	protected bool scrollListIsIniter;
	protected ScrollRect scrollRect;
	protected bool scrollIsInited;

	private static GoToWorkshopWindowController instance;

	public GoToWorkshopWindowController() {
	}

	private WindowTabContentScrollV windowTabContentScrollV = new WindowTabContentScrollV();

	public static GoToWorkshopWindowController Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<GoToWorkshopWindowController>() [0];
			}
			return instance;
		}
	}

	public void ShowGoToWorkshopWindow() {
		ShowWindow();
	}
	
	protected void ActivateTab() {
		InitScrollList();
	}
	
	/// <summary>
	/// Any exception is logged and swallowed; if it occurs before the base call, the window stays
	/// closed.
	/// </summary>
	protected override void ShowWindow(int _activeTabNum = 0) {
		try {
			scrollVlow.tileOffetY = tileOffsetY;

			ActivateTab();
			if (!scrollRect) {
				scrollRect = scrollVlow.scrollView.GetComponent<ScrollRect>();
			}
			base.ShowWindow(_activeTabNum);
		}
		catch {
			Debug.LogError("GoToWorkshopWindowController.ShowWindow() error");
		}
	}

	public void InitScrollList() {
		try {
			// The item list is built from workshopList only on the first call; later calls
			// reinitialise the scroll view with that same list.
			if (!scrollListIsIniter) {
				windowTabContentScrollV.scrollItemList = new WindowTileListScrollWorkshopList();
				windowTabContentScrollV.scrollItemList.InitFromList<WorkshopState>(Singleton.Instance.gameDataManager.workshopList);
				windowTabContentScrollV.needReinit = true;
				scrollListIsIniter = true;
			}
			scrollVlow.Init(this, windowTabContentScrollV);
			scrollVlow.SetScrollPosition(GetCurrentScrollPosition());
		}
		catch {
			Debug.LogError("GoToWorkshopWindowController.InitScrollList() error");
		}
	}
	
	/// <summary>
	/// Index of the current workshop within workshopList, used as the scroll target.
	/// </summary>
	public int GetCurrentScrollPosition() {
		return Singleton.Instance.gameDataManager.workshopList.IndexOf(Singleton.Instance.workshopState);
	}
	
	public void OnScrollingStatusScroll() {
		// The body runs only once per object, since nothing here resets scrollIsInited.
		if (!scrollIsInited && scrollRect) {
			try {
				scrollRect.StopMovement();
				scrollIsInited = true;
				scrollVlow.SetScrollPosition(GetCurrentScrollPosition());
			} catch {
				Debug.LogError("GoToWorkshopWindowController.OnScrollingStatusScroll() error");
			}
		}
	}
}
