/*
 * Shows a payable service offer. InitView casts to PayableServiceItemDescription and uses its own
 * InitBuyButtons overload, which passes the scene object state and parent window to the listeners.
 * It also shows the icon without resizing and fills the type, cost, experience and description
 * texts. Update then polls BuyButtonIsEnabled every frame and switches all three buy buttons
 * together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MEMessagePayableServiceController : MEMessageContentController
{

	public Text serviceTypeText;

	public Text costText;

	public Text expUpText;

	public Text descriptionText;

	protected PayableServiceItemDescription serviceDescription;

	public Button buyGoldButtonBig;

	protected Vector2 expUpTextPosDefault = Vector2.zero;
	/// <summary>
	/// Last value read from BuyButtonIsEnabled in Update.
	/// </summary>
	protected bool buyButtonIsEnabled = true;


	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		serviceDescription = (PayableServiceItemDescription)_itemDescription;

		// This overload is used because it takes the scene state; the inherited single-argument
		// InitBuyButtons is not called.
		InitBuyButtons (serviceDescription, _sceneObjectState);

		// Passing false restores the size saved by any ImageDefaultSize component instead of using
		// native size.
		InitItemIcon (serviceDescription, false);

		serviceTypeText.text = serviceDescription.tileTxt;

		// A RUB price above zero shows both prices as "RUB / Gold"; otherwise only the Gold price
		// is shown.
		if(serviceDescription.priceRUB > 0){
			costText.text = String.Format("{0} / {1}", serviceDescription.PriceRubStr(), serviceDescription.PriceGoldStr());
		}else
		{
			costText.text =  serviceDescription.PriceGoldStr();
		}
		expUpText.text = serviceDescription.ExpUpStr ();

		descriptionText.text = serviceDescription.description;
	}

	public void InitBuyButtons (PayableServiceItemDescription _serviceDescription, SceneObjectState _sceneObjectState )
	{
		SetTextButton (buyRUBButton, Singleton.Float2StrInt(_serviceDescription.priceRUB));
		SetTextButton (buyGoldButton, Singleton.Float2StrInt(_serviceDescription.priceGold));
		SetTextButton (buyGoldButtonBig, Singleton.Float2StrInt(_serviceDescription.priceGold));

		buyRUBButton.onClick.RemoveAllListeners ();
		buyGoldButton.onClick.RemoveAllListeners ();
		buyGoldButtonBig.onClick.RemoveAllListeners ();

		_serviceDescription.AddListenerBuyButton (buyRUBButton, _sceneObjectState, Singleton.Currency.RUB, parentWindow);
		_serviceDescription.AddListenerBuyButton (buyGoldButton, _sceneObjectState, Singleton.Currency.Gold, parentWindow);
		_serviceDescription.AddListenerBuyButton (buyGoldButtonBig, _sceneObjectState, Singleton.Currency.Gold, parentWindow);

		// The same layout rule as for machines: a lock text on RUB shows only the big Gold button.
		bool _lock = WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyRUBButton));
		buyRUBButton.gameObject.SetActive(!_lock);
		buyGoldButton.gameObject.SetActive(!_lock);

		buyGoldButtonBig.gameObject.SetActive(_lock);
	}

	public override void LockTile (bool _lock)
	{
		base.LockTile(_lock);

		UIManager.SetButtonInteractable (buyGoldButtonBig, (!_lock && !WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyGoldButtonBig))));
	}

	protected override void Update ()
	{
		base.Update ();
		buyButtonIsEnabled = serviceDescription.BuyButtonIsEnabled();
		// Only buyGoldButton's current state is compared. When it differs, all three buttons are
		// set to the polled value, replacing what SetTextButton and LockTile set.
		if(buyGoldButton.interactable != buyButtonIsEnabled){
			UIManager.SetButtonInteractable (buyGoldButton, buyButtonIsEnabled);
			UIManager.SetButtonInteractable (buyGoldButtonBig, buyButtonIsEnabled);
			UIManager.SetButtonInteractable (buyRUBButton, buyButtonIsEnabled);
		}
	}

}
