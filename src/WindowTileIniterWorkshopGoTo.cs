/*
 * Shows one workshop in a list: its name, markers for the current and premium workshop, and either
 * a finished panel with worker, engineer, machine and order counts or a construction panel with
 * progress and an accelerate button. Init casts the tile state and builds the panels. Update runs
 * every frame after that: it rebuilds the panels when the constructed flag flips, advances the
 * progress bar while building, and refreshes the status icon. GoToWorkshop and
 * AccelerateConstructing are the tile's button actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterWorkshopGoTo : WindowTileIniter 
{
	public Image doneWorkshopPanel;
	public Image constructingWorkshopPanel;

	public Image workshopIcon;

	public Text workshopName;

	public Text workersText;
	public Text engineersText;
	public Text machinesText;
	public Text ordersText;

	public Text progressText;
	public Image progressbarFull;

	public Button accelerateButton;

	public Sprite constructingWorkshopIcon;
	public Sprite constructedWorkshopIcon;
	
	public Sprite wsIsOkSprite;
	public Sprite wsAlarmSprite;
	public Sprite wsWarningSprite;

	public Image currentMark;
	public Image premiumMark;

	public Image statusImage;

	/// <summary>
	/// Holds the isConstructed value that was last drawn, so Update rebuilds the panels only once,
	/// when construction finishes.
	/// </summary>
	protected bool curValueIsConstructed;

	protected WorkshopState workshopState;

	public WindowTileIniterWorkshopGoTo()
	{
	}

	/// <summary>
	/// The size factor is ignored and the sprite is assigned as given.
	/// </summary>
	public override void SetSpriteImage(Image _image, Sprite _sprite, float _sizeFactor = 1f)
	{
		_image.sprite = _sprite;
	}

	protected void InitConstructedWorkshop()
	{
		SetSpriteImage( workshopIcon, constructedWorkshopIcon, 1);		
						
		workersText.text = workshopState.CountWorkersInsideStr( ManState.ManType.Worker );

		engineersText.text = workshopState.CountWorkersInsideStr( ManState.ManType.Engineer );

		machinesText.text = workshopState.CountMachinesInsideStr();

		ordersText.text = workshopState.CountOrdersInsideStr();
	}

	protected void InitConstructingWorkshop()
	{
		SetSpriteImage( workshopIcon, constructingWorkshopIcon, 1);
	}

	protected void UpdateConstructingProgress()
	{
		// Unity clamps fillAmount to the 0 to 1 range.
		progressbarFull.fillAmount = workshopState.ConstructingProgressPercent( true ); 

		progressText.text = workshopState.ConstructingProgressText();
	}

	protected void InitStatusSprite()
	{
		Sprite curSprite = GetSpriteByStatus();

		// This runs every frame from Update, so the sprite is assigned only when the status
		// actually changed.
		if( statusImage.sprite != curSprite )
		{
			statusImage.sprite = curSprite;
		}
	}

	protected void InitWorkshopInfo()
	{
		// The three toggles keep the finished and construction panels mutually exclusive, and the
		// accelerate button shows only while the workshop is being built.
		doneWorkshopPanel.gameObject.SetActive( workshopState.isConstructed );

		constructingWorkshopPanel.gameObject.SetActive( !workshopState.isConstructed );

		accelerateButton.gameObject.SetActive( !workshopState.isConstructed );

		if( workshopState.isConstructed )
		{
			InitConstructedWorkshop();
		}
		else
		{
			InitConstructingWorkshop();
		}

		curValueIsConstructed = workshopState.isConstructed;

		InitStatusSprite();
	}

	public override void Init()
	{
		base.Init();

		workshopState = ( WorkshopState ) sceneObjectState;

		workshopName.text = String.Format("{0} {1}", LangManager.Translate("LBLY0311"), workshopState.WorkshopId);

		// Both markers are only switched on here; nothing in this class switches them off.
		if( workshopState.WorkshopId == Singleton.Instance.workshopState.WorkshopId )
		{
			currentMark.gameObject.SetActive( true );
		}

		if( workshopState.WorkshopDescription.isPremium )
		{
			premiumMark.gameObject.SetActive( true );
		}

		InitWorkshopInfo();
	}
	
	public void GoToWorkshop()
	{
		Singleton.Instance.gameManager.GoToWorkshop( workshopState.WorkshopId, true );
	}

	public void AccelerateConstructing()
	{
		MainEngineerMessageWindowController.Instance.ShowMessage( 
			PayableServiceItemDescription.AccelerateConstructingWorkshopService(),
			workshopState, true
		);
	}
	
	public Sprite GetSpriteByStatus()
	{
		Sprite resultImage = wsIsOkSprite;
		
		// Alarm and Warning pick their own sprites, and every other status keeps the OK sprite.
		switch ( workshopState.GetCurrentStatus() )
		{		
			case WorkshopState.WSStatus.Alarm:	resultImage = wsAlarmSprite;	break;
			case WorkshopState.WSStatus.Warning:resultImage = wsWarningSprite; 	break;
		}
		
		return resultImage;
	}

	protected override void Update()
	{
		base.Update();

		// Rebuilding first means a workshop that has just finished shows its finished panel in the
		// same frame.
		if( curValueIsConstructed != workshopState.isConstructed )
		{
			InitWorkshopInfo();
		}

		if( !workshopState.isConstructed )
		{
			UpdateConstructingProgress();
		}

		InitStatusSprite();
	}
}
