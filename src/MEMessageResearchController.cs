/*
 * Fills a message-window panel for a research item. InitView casts the generic description and
 * scene state to research types, then sets the icon, texts, buy buttons and lock state.
 * InitViewByState then chooses which buttons, done label and progress bar are visible for the
 * research status. Update redraws the progress bar each frame while it is active, so progress
 * appears only in the Started state. The optional big gold button is kept in step with the base
 * buttons by the InitBuyButtons, SetActiveButtons and LockTile overrides.
 */
using UnityEngine;
using UnityEngine.UI;

public class MEMessageResearchController : MEMessageContentController
{
	public Text researchTypeText;
	public Text researchDescriptionText;
	public Text doneTxt;
	public Image progressBackGround;
	public Image progressFull;
	public Text progressText;
	public Text needPlayerLvlText;
	public Text expUpText;
	public Button buyGoldButtonBig;

	/// <summary>
	/// Null when the window was opened without a scene state; InitViewByState then returns early
	/// and leaves the buttons as the base class set them.
	/// </summary>
	protected ResearchState researchState;
	protected ResearchDescription researchDescription;

	public ResearchState ResearchState
	{
		get { return researchState; }
	}

	public override void InitView(ItemDescription _itemDescription, 
		bool _visibleBuyButtons = true, 
		SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		// These casts throw InvalidCastException if a different description or state type is
		// passed; a null state passes the cast as null.
		researchDescription = (ResearchDescription) _itemDescription;
		researchState = (ResearchState) _sceneObjectState;
        
		InitBuyButtons (researchDescription);
		InitItemIcon (researchDescription, _itemDescription.ScaleIcon()); 
        
		LockTile (!researchDescription.IsAvailable());
        
		researchTypeText.text = researchDescription.tileTxt;
		researchDescriptionText.text = researchDescription.description;
		needPlayerLvlText.text = researchDescription.PlayerLvlStrNotZero();
		expUpText.text = researchDescription.ExpUpStr();

		InitViewByState ();
	}

	public void InitViewByState()
	{
		if(researchState == null)
		{
			return;
		}

		// Started hides all three buy buttons at once and shows the progress bar for Update to
		// fill. None and Finished go through SetActiveButtons, which picks between the small and
		// big buttons.
		switch(researchState.CurrentStatus)
		{
			case ResearchState.Status.None:
				SetActiveButtons(true);
				doneTxt.gameObject.SetActive(false);
				progressBackGround.gameObject.SetActive(false);
				break;

			case ResearchState.Status.Started:
				buyRUBButton.gameObject.SetActive(false);
				buyGoldButton.gameObject.SetActive(false);
				if(buyGoldButtonBig)
				{
					buyGoldButtonBig.gameObject.SetActive(false);
				}
				doneTxt.gameObject.SetActive(false);
				progressBackGround.gameObject.SetActive(true);
				break;

			case ResearchState.Status.Finished:
				SetActiveButtons(false);
				doneTxt.gameObject.SetActive(true);
				progressBackGround.gameObject.SetActive(false);
				break;
		}
		// Runs after the status switch, so prices, listeners and interactable state are refreshed
		// on every status change, not only in InitView.
		InitBuyButtons (researchDescription);
		LockTile (!researchDescription.IsAvailable());
	}

	protected override void Update()
	{
		base.Update ();
		if(progressBackGround.gameObject.activeSelf)
		{
			// The fill is the ratio of processed time to total time; the text shows the processed
			// time as a clock string without days.
			progressFull.fillAmount = this.ResearchState.ProcessedTime / this.ResearchState.TotalTime;
			progressText.text = UIManager.Int2TimeStrWithNoDays(this.ResearchState.GetProcessedTime4WindowTile());
        }
	}

	public override void InitBuyButtons (ItemDescription _itemDescription)
	{
		base.InitBuyButtons (_itemDescription);
		if(buyGoldButtonBig)
		{
			SetTextButton(buyGoldButtonBig, Singleton.Float2StrInt(_itemDescription.priceGold));
			// Clearing first keeps repeated calls (InitView, then each InitViewByState) from
			// stacking extra purchase handlers on the same button.
			buyGoldButtonBig.onClick.RemoveAllListeners();
			_itemDescription.AddShopTileButtonListeners (buyGoldButtonBig, null, Singleton.Currency.Gold);

		}
	}

	protected void SetActiveButtons(bool _value)
	{
		// When the RUB button shows the lock text, the big gold button replaces the two small
		// ones; passing false hides all of them either way.
		bool isBigButton = WindowTileIniter.IsLockButtonTxt(WindowTileIniter.GetTextButton(buyRUBButton));

		buyRUBButton.gameObject.SetActive(!isBigButton && _value);
		buyGoldButton.gameObject.SetActive(!isBigButton && _value);
		if(buyGoldButtonBig)
		{
			buyGoldButtonBig.gameObject.SetActive(isBigButton && _value);
		}
	}

	public override void LockTile (bool _lock)
	{
		base.LockTile (_lock);
		if(buyGoldButtonBig)
		{
			// The big button is clickable only when the tile is unlocked and its own label is not
			// the lock text.
			UIManager.SetButtonInteractable (
				buyGoldButtonBig, 
				(!_lock && !WindowTileIniter.IsLockButtonTxt(WindowTileIniter.GetTextButton(buyGoldButtonBig))));
		}
	}
}
