/*
 * A window listing player statuses in a vertical scroll list, scrolled to the player's current
 * status. ShowPlayerStatusWindow opens it at tab 0. ShowWindow sets the tile offset, builds or
 * reuses the list, stops the status-text alarm animation, caches the ScrollRect and then calls the
 * base window. Errors in these steps are logged, not thrown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Masked.AnimatedCurves;


public class PlayerStatusWindowController : WindowController
{
	public float tileOffsetY;
	public WindowContentScrollVLowController scrollVlow;

	private static PlayerStatusWindowController instance;

	public static new PlayerStatusWindowController Instance
	{
		get
		{
			if (!instance)
			{
				instance = Resources.FindObjectsOfTypeAll<PlayerStatusWindowController>()[0];
			}
			return instance;
		}
	}


    /// <summary>
    /// One scroll-content object is kept for the window's lifetime and reused on every opening.
    /// </summary>
    WindowTabContentScrollV windowTabContentScrollV = new WindowTabContentScrollV();

  	/// <summary>
  	/// Once true, later openings reuse the tile list instead of rebuilding it from
  	/// PlayerStatusManager.
  	/// </summary>
  	protected bool		statusScrollListIsIniter;

    public void ShowPlayerStatusWindow()
    {
        ShowWindow(0);
    }

    protected void ActivateStatusTab()
    {
        InitScrollList();
    }

    protected override void ShowWindow(int _activeTabNum = 0)
    {
        try
        {
            {
                // The offset is set before InitScrollList so scrollVlow.Init lays out tiles with
                // it.
                scrollVlow.tileOffetY = tileOffsetY;
                ActivateStatusTab();

                InfoPanelController.Instance().PlayerStatusTextAnimationEnable(false);

                if (!scrollRectStatus)
                {
                    scrollRectStatus = scrollVlow.scrollView.GetComponent<ScrollRect>();
                }

                // The base window is shown only after the list is ready and scrolled.
                base.ShowWindow(_activeTabNum);
            }
        }
        catch 
		{
			Debug.LogError("PlayerStatusWindowController.ShowWindow() error");
        }
    }
 
  	public void InitScrollList()
	{
		try
		{
			if (!statusScrollListIsIniter)
            {
                windowTabContentScrollV.scrollItemList = new WindowTileListScrollPlayerStatus();
                windowTabContentScrollV.scrollItemList.InitFromList<PlayerStatusDescription>(PlayerStatusManager.Instance.PlayerStatusList);
                windowTabContentScrollV.needReinit = false;
                statusScrollListIsIniter = true;
            }
 
			// Set on every call, including the first, so scrollVlow.Init always gets needReinit
			// true.
			windowTabContentScrollV.needReinit = true;
			scrollVlow.Init(this, windowTabContentScrollV);
			// The current status enum value is used as the tile index to scroll to.
			scrollVlow.SetScrollPosition((int)PlayerStatusManager.Instance.CurrentStatus);
		}
		catch 
		{
			Debug.LogError("PlayerStatusWindowController.InitScrollList() error");
        }
    }

    protected bool  scrollStatusIsInited;
    protected ScrollRect scrollRectStatus;
    public void OnScrollingStatusScroll()
    {
        try
        {
            // Runs once per component lifetime, since the flag is never reset: stops scroll
            // inertia and jumps back to the current status.
            if (!scrollStatusIsInited && scrollRectStatus)
            {
                scrollRectStatus.StopMovement();
                scrollStatusIsInited = true;
                scrollVlow.SetScrollPosition((int)PlayerStatusManager.Instance.CurrentStatus);
            }
        }
        catch
        {
            Debug.LogError("PlayerStatusWindowController.OnScrollingStatusScroll() error");
        }
    }
}
