/*
 * Scroll window listing factory improvement services for one direction. Show records the
 * direction, then ShowWindow sets the tile offset, builds or reuses the list and opens the window,
 * logging any exception.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class ImproveFactoryServicesWindow : WindowController {
	public float tileOffsetY;

	public WindowContentScrollVLowController scrollVlow;

	protected bool scrollListIsInited;
	protected ScrollRect scrollRect;
	protected bool scrollIsInited;

	protected ImproveFactoryServiceDescription.FactoryDirection direction;
	protected WindowTileListScrollImproveFactory scrollList;

	private static ImproveFactoryServicesWindow instance;

	public ImproveFactoryServicesWindow () {
	}

	private WindowTabContentScrollV windowTabContentScrollV = new WindowTabContentScrollV();

	public static ImproveFactoryServicesWindow Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<ImproveFactoryServicesWindow>() [0];
			}
			return instance;
		}
	}

	public void Show(ImproveFactoryServiceDescription.FactoryDirection _direction) {
		direction = _direction;
		ShowWindow();
	}

	protected void ActivateTab() {
		InitScrollList();
	}

	/// <summary>
	/// An exception before the base call leaves the window closed, with only a log line.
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
			Debug.LogError("ImproveFactoryServicesWindow.ShowWindow() error");
		}
	}

	public void InitScrollList() {
		try {
			// The items are filled from StateList(direction) only on the first call; later calls
			// only update the direction stored on the existing list, without refilling its items.
			if (!scrollListIsInited) {
				scrollList = new WindowTileListScrollImproveFactory();
				scrollList.direction = direction;
				windowTabContentScrollV.scrollItemList = scrollList;
				windowTabContentScrollV.scrollItemList.InitFromList<ImproveFactoryServiceDescription>(WindowTileListScrollImproveFactory.StateList(direction));
				windowTabContentScrollV.needReinit = true;
				scrollListIsInited = true;
			}
			else {
				scrollList.direction = direction;
			}
			scrollVlow.Init(this, windowTabContentScrollV);
		}
		catch {
			Debug.LogError("ImproveFactoryServicesWindow.InitScrollList() error");
		}
	}

	public void OnScrollingStatusScroll() {

	}
}
