/*
 * Fills the message-window panel for a workshop item: InitView casts the description and sets the
 * buy buttons, icon, lock state and texts, appending the building time to the description. The
 * InitBuyButtons override prices and wires the big gold button, then shows either it or the two
 * small buttons. Unlike the research panel, this one uses buyGoldButtonBig without a null check,
 * so it must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class MEMessageWorkshopController : MEMessageContentController
{
	public Text workshopTypeText;
	public Text workshopDescriptionText;
	public Button buyGoldButtonBig;

	public override void InitView(ItemDescription _itemDescription, 
		bool _visibleBuyButtons = true, 
		SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		WorkshopDescription workshopDescription = (WorkshopDescription) _itemDescription;
        
		InitBuyButtons (workshopDescription);
		InitItemIcon (workshopDescription, true); 
        
		LockTile (!workshopDescription.IsAvailable());
        
		workshopTypeText.text = workshopDescription.tileTxt;
		workshopDescriptionText.text = workshopDescription.description + workshopDescription.BuildingTimeStr();
	}

	public override void InitBuyButtons(ItemDescription _itemDescription)
	{
		base.InitBuyButtons (_itemDescription);

		SetTextButton(buyGoldButtonBig, Singleton.Float2StrInt(_itemDescription.priceGold));
		buyGoldButtonBig.onClick.RemoveAllListeners();
		_itemDescription.AddShopTileButtonListeners (buyGoldButtonBig, null, Singleton.Currency.Gold);

		// Lock text on the RUB button selects the big gold button alone; otherwise only the two
		// small buttons show.
		bool isBigButton = WindowTileIniter.IsLockButtonTxt(WindowTileIniter.GetTextButton(buyRUBButton));

		buyRUBButton.gameObject.SetActive(!isBigButton);
		buyGoldButton.gameObject.SetActive(!isBigButton);
		buyGoldButtonBig.gameObject.SetActive(isBigButton);
	}

	public override void LockTile (bool _lock)
	{
		base.LockTile (_lock);
		UIManager.SetButtonInteractable (
			buyGoldButtonBig, 
			(!_lock && !WindowTileIniter.IsLockButtonTxt(WindowTileIniter.GetTextButton(buyGoldButtonBig))));
	}
}
