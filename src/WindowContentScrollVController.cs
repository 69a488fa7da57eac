/*
 * Drives a vertical scrolling list window in which tiles stack top to bottom. Each tile is placed
 * at the running total height of the tiles above it, and that total sets the height of the scroll
 * content. The tab content, reached through windowTabContentScrollV, supplies the header titles,
 * the top and bottom buttons, which panels are visible and the help text. InitHeaderTitle applies
 * these once after InitScrollView. Removing a tile subtracts its height, slides the later tiles up
 * and recalculates the content size while keeping the scroll position. The controller also shows a
 * message with an optional preloader, and a bottom rating line for a position outside the listed
 * range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class WindowContentScrollVController : WindowContentScrollController
{
	public Text headerTitleText;
	public Image headerTitlePlace;

	public Button botButton;
	public Text botButtonText;

	public GameObject orderStatusPanel;
	public GameObject salaryInfoPanel;
	public GameObject orderInfoPanel;

	/// <summary>
	/// Running sum of the heights of the placed tiles; its negation is the y position of the next
	/// tile. ResetVarValues clears it and HideUITile reduces it.
	/// </summary>
	protected float scorllPlaceHeight = 0;
	/// <summary>
	/// Guards InitHeaderTitle so that header labels and button listeners are created only once,
	/// even though InitScrollView can run again.
	/// </summary>
	protected bool headerTitleInited = false;

	public GameObject preloaderGO;
	public Text messageText;
	public GameObject ratingBotLine;
	public Text ratingPositionBotLineText;
	public Text ratingNameBotLineText;
	public Text ratingLvlBotLineText;
	public Text ratingValueBotLineText;
	public Text ratingInfoText;
	public Image flagImage;

	public Button helpButton;

	/// <summary>
	/// Plain cast of the base tab content, so it throws InvalidCastException if the content is of
	/// another type.
	/// </summary>
	public WindowTabContentScrollV windowTabContentScrollV
	{
		get
		{
			return (WindowTabContentScrollV)this.windowTabContent;
		}
	}

	/// <summary>
	/// Positions come only from the heights placed so far, not from the prefab or the scale. For
	/// example, with tile heights 100 then 80, the tiles land at y 0 and y -100, and the total
	/// becomes 180.
	/// </summary>
	override protected Vector2 CalcTileOffset (RectTransform _rectTransform, GameObject _uiItemTilePrefab, float _scaleTile = 1.0f)
	{
		Vector2 newTilePosition = Vector2.zero;
		newTilePosition.y = -this.scorllPlaceHeight;

		this.scorllPlaceHeight += _rectTransform.sizeDelta.y;

		return newTilePosition;
	}

	override protected void InitWindowTileIniter (WindowTileIniter _windowTileIniter, IUIWindowTile _uiItemTile)
	{
		base.InitWindowTileIniter (_windowTileIniter, _uiItemTile);
		// The color is chosen by the parity of the list's count at this moment, which gives
		// alternating stripes as tiles are added.
		if (this.uiTileList.Count % 2 == 0)
			_windowTileIniter.SetTileColor (@"FFFFFF00");
		else
			_windowTileIniter.SetTileColor (@"FFFFFF33");
	}

	/// <summary>
	/// Recolors by list position so the stripes alternate again after removals. The counter
	/// advances even for tiles without a WindowTileIniter, so the parity always follows the list
	/// index. Any exception is logged instead of being thrown.
	/// </summary>
	public void ReinitTileColors ()
	{
		try {
			int tileCount = 0;
			foreach (GameObject go in this.uiTileList)
			{
				WindowTileIniter windowTileIniter = go.GetComponent<WindowTileIniter> ();
				if (windowTileIniter) {
					if ((tileCount % 2) == 0)
						windowTileIniter.SetTileColor (@"FFFFFF00");
					else
						windowTileIniter.SetTileColor (@"FFFFFF33");
				}
				tileCount++;
			}
		} catch{
			Debug.LogError ("Ошибка изменения цвета плитки в списке");
		}
	}

	/// <summary>
	/// Uses the first instance FindObjectOfType returns and does nothing when there is none.
	/// </summary>
	public static void ReinitTileColorsAcitve ()
	{
		WindowContentScrollVController WindowContentScrollV = FindObjectOfType<WindowContentScrollVController>();
		if (WindowContentScrollV) {
			WindowContentScrollV.ReinitTileColors();
		}
	}

	/// <summary>
	/// The width stays 0 and only the height is set from scorllPlaceHeight. Resetting localPosition
	/// scrolls the content to the top, and an empty list leaves the height at 0.
	/// </summary>
	public void RecalcContendHeight ()
	{
		RectTransform contentRectTransform = (RectTransform)this.scrollPlace.transform;
		contentRectTransform.sizeDelta = new Vector2 (0.0f, 0.0f);
        contentRectTransform.localPosition = Vector3.zero;
        if (this.uiTileList.Count != 0)
			contentRectTransform.sizeDelta = new Vector2 (contentRectTransform.sizeDelta.x, this.scorllPlaceHeight);
	}

	protected void HideHeaderPanels ()
	{
		this.orderStatusPanel.SetActive (false);
	}

	protected void ShowHeaderPanels ()
	{
		this.HideHeaderPanels ();
		// Hiding first means at most the selected panel ends up visible; any other headerPanel
		// value leaves all panels hidden.
		switch (windowTabContentScrollV.headerPanel)
		{
		case WindowTabContentScrollV.HeaderPanel.OrderStatus:
				this.orderStatusPanel.SetActive (true);
				break;
		}
	}

	protected void InitHeaderTitle ()
	{
		if (!this.headerTitleInited)
		{
			// Each key becomes a label cloned from the headerTitleText template, and its value
			// lays out the label's RectTransform.
			foreach (string titleStr in this.windowTabContentScrollV.titleHeaderSet.Keys)
			{
				GameObject headerTitle = Singleton.Instance.gameManager.InstantiateUIObject (this.headerTitleText.gameObject);
				headerTitle.transform.SetParent (this.headerTitlePlace.gameObject.transform, false);
				Text headerTitleLbl = headerTitle.GetComponent<Text> ();
				headerTitleLbl.text = titleStr;
				this.windowTabContentScrollV.titleHeaderSet [titleStr].InitRectTransform ((RectTransform)headerTitle.transform, false);
			}
			this.headerTitleInited = true;

			// Listeners are added only here, under the once-only guard, so reinitialising the
			// scroll view does not stack duplicate handlers.
			if (windowTabContentScrollV.TopButtonActivated)
			{
				this.windowController.topButton.gameObject.SetActive (true);
				this.windowController.topButton.onClick.AddListener (windowTabContentScrollV.TopButtonAction);
				this.windowController.topButtonText.text = windowTabContentScrollV.TopButtonText;
			}

			if (windowTabContentScrollV.BotButtonActivated)
			{
				this.botButton.gameObject.SetActive (true);
				this.botButton.onClick.AddListener (windowTabContentScrollV.BotButtonAction);
				this.botButtonText.text = windowTabContentScrollV.BotButtonText;
			}

			ShowHeaderPanels ();

			this.salaryInfoPanel.SetActive (this.windowTabContentScrollV.showSalaryInfoPanel);

			// orderInfoPanel is optional. When it exists, the window title is shown only while the
			// orders panel is hidden. An equal activeSelf means the title must flip. Any
			// exception, such as a controller that is not a WindowDefaultController, is swallowed
			// and the title is left as it is.
			if (this.orderInfoPanel) {
				if (this.orderInfoPanel.activeSelf != this.windowTabContentScrollV.showOrdersInfoPanel)
					this.orderInfoPanel.SetActive (this.windowTabContentScrollV.showOrdersInfoPanel);

				if (this.windowController) {
					try {
						WindowDefaultController windowDefaultController = (WindowDefaultController)this.windowController;
						if (windowDefaultController._windowTitleText.gameObject.activeSelf == this.windowTabContentScrollV.showOrdersInfoPanel) {
							windowDefaultController._windowTitleText.gameObject.SetActive (!this.windowTabContentScrollV.showOrdersInfoPanel);
						}
					}catch{
					}
				}
			}

			// The help button is only ever switched on here, when help text exists; it is never
			// hidden by this method.
			if (this.helpButton && !string.IsNullOrEmpty (this.windowTabContentScrollV.helpText))
				this.helpButton.gameObject.SetActive (true);
		}
	}

	override protected void ResetVarValues ()
	{
		base.ResetVarValues ();
		this.scorllPlaceHeight = 0;
	}

	/// <summary>
	/// The normalized position is read before base.RecalcContentSize and RecalcContendHeight,
	/// because RecalcContendHeight resets localPosition to the top. It is restored only when
	/// _savePosition is true and a ScrollRect is found.
	/// </summary>
	override protected void RecalcContentSize (bool _savePosition = false)
	{
		float saveAreaPosition = 0.0f;
		ScrollRect scrollRect = scrollView.GetComponent<ScrollRect> ();
		if (scrollRect)
			saveAreaPosition = scrollRect.verticalNormalizedPosition;

		base.RecalcContentSize (_savePosition);

		RecalcContendHeight ();

		if (_savePosition && scrollRect) {
			scrollRect.verticalNormalizedPosition = saveAreaPosition;
		}
	}

	override protected void InitScrollView (bool _reinit)
	{
		base.InitScrollView (_reinit);
		// Runs after the base setup, and only its first call does anything.
		InitHeaderTitle ();
	}

	public void HideItemTile (ItemDescription _itemDescription)
	{
		// Finds the tile whose WindowTileIniter holds this description, compared with ==.
		int tileIndex = this.uiTileList.FindIndex (x => x.GetComponent<WindowTileIniter> ().itemDescription == _itemDescription);
		GameObject tileGO = this.uiTileList [tileIndex];

		HideUITile (tileGO, tileIndex);
	}

	protected void HideUITile (GameObject _tileGO, int _idx)
	{
		if (!_tileGO) {
			Debug.LogError ("Не найден тайл для скрытия HideUITile");
			return;
		}

		// По высоте поменялось, так сдвигаем
		RectTransform tileRectTransform = (RectTransform)_tileGO.transform;
		// Every later tile moves up by the removed height. For example, removing a 100-high tile
		// at index 1 from tiles at 0, -80 and -180 moves the last tile to -80 and cuts the total
		// from 260 to 160.
		Vector3 vectOffset = new Vector3 (0, tileRectTransform.sizeDelta.y, 0);
		scorllPlaceHeight-= tileRectTransform.sizeDelta.y;

		for (int i = _idx + 1; i < this.uiTileList.Count; i++)
		{
			tileRectTransform = (RectTransform)this.uiTileList [i].transform;
			tileRectTransform.transform.localPosition += vectOffset;
		}

		// Removal comes after the shift loop because _idx refers to positions in the list before
		// removal.
		this.uiTileList.Remove (_tileGO);
		Singleton.Instance.gameManager.DestroyGOUI (_tileGO);

		// true keeps the view where the user was instead of jumping to the top.
		this.RecalcContentSize (true);
	}

	public void HideStateTile (SceneObjectState _sceneObjectState)
	{
		int tileIndex = this.uiTileList.FindIndex (x => x.GetComponent<WindowTileIniter> ().sceneObjectState == _sceneObjectState);
		GameObject tileGO = this.uiTileList [tileIndex];

		HideUITile (tileGO, tileIndex);
	}


	virtual protected void Update ()
	{
		// Polled every frame while the button is active, so it becomes interactable as soon as
		// BotButtonEnable changes.
		if (this.botButton.IsActive ())
			UIManager.SetButtonInteractable (this.botButton, this.windowTabContentScrollV.BotButtonEnable ());
	}

	public override void ShowMessage (string _message, bool _hidePreloader = true)
	{
		this.messageText.text = _message;
		this.messageText.gameObject.SetActive (true);
		// ShowPreloader passes false, so a preloader and its caption can be shown together.
		if (_hidePreloader)
			this.preloaderGO.SetActive (false);
	}

	public override void ShowPreloader (string _message)
	{
		this.preloaderGO.SetActive (true);
		this.ShowMessage (_message, false);
	}

	override public void HidePreloader ()
	{
		this.preloaderGO.SetActive (false);
		this.messageText.gameObject.SetActive (false);
	}

	public void InitRatingBotLine (RatingItemDescription _ratingItemDescription, int _listLen)
	{
		// The line is shown when the position lies beyond the listed rows or is 0. For example,
		// with _listLen 50, position 57 shows it, position 10 hides it, and 0 shows only the info
		// text.
		this.ratingBotLine.SetActive ((_ratingItemDescription.position > (_listLen - 1)) || _ratingItemDescription.position == 0);
		if (this.ratingBotLine.activeSelf) {
			this.ratingPositionBotLineText.gameObject.SetActive (_ratingItemDescription.position != 0);
			this.flagImage.gameObject.SetActive (_ratingItemDescription.position != 0);
			this.ratingNameBotLineText.gameObject.SetActive (_ratingItemDescription.position != 0);
			this.ratingLvlBotLineText.gameObject.SetActive (_ratingItemDescription.position != 0);
			this.ratingValueBotLineText.gameObject.SetActive (_ratingItemDescription.position != 0);
			this.ratingInfoText.gameObject.SetActive (_ratingItemDescription.position == 0);

			if (_ratingItemDescription.position == 0)
				this.ratingInfoText.text = _ratingItemDescription.infoStr;
			else {
				this.ratingPositionBotLineText.text = Singleton.Int2Str (_ratingItemDescription.position);
				this.flagImage.sprite = RatingManager.Instance.GetFlagSprite (_ratingItemDescription.country);
				this.ratingNameBotLineText.text = _ratingItemDescription.ratingName;
				// A level of 0 or below leaves the level label empty.
				this.ratingLvlBotLineText.text = _ratingItemDescription.ratingPlayerLvl > 0 ? Singleton.Int2Str (_ratingItemDescription.ratingPlayerLvl) : string.Empty;
				this.ratingValueBotLineText.text = _ratingItemDescription.RatingValueStr ();
			}
		}
	}

	override public void HideRatingBotLine ()
	{
		this.ratingBotLine.SetActive (false);
	}

	public void HelpButtonOnClick ()
	{
		MainEngineerMessageWindowController.Instance.ShowOnlyTextMessage (this.windowTabContentScrollV.helpText, LangManager.Translate ("LBLY0362"));
	}

}
