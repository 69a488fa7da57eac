/*
 * Base controller for a message window's content panel that shows one shop item. It writes prices
 * and purchase listeners into a RUB and a Gold buy button, locks or unlocks them, and loads the
 * item icon through a sprite cache kept on Singleton.Instance. Subclasses override InitView to
 * cast the item description to their own type, then usually call InitBuyButtons, InitItemIcon and
 * LockTile in that order. The order matters because LockTile reads the button texts that
 * InitBuyButtons writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class MEMessageContentController : MonoBehaviour
{

	public Button buyRUBButton;

	public Button buyGoldButton;

	public Image lockIcon;

	public Image itemIcon;

	public WindowController parentWindow;

	/// <summary>
	/// Read by MEMessagePlayersTargetController as a PlayersTargetState.MessageType value that
	/// picks which message to show.
	/// </summary>
	public int messageNum = 0;

	public void SetTextButton (Button _button, string _txt)
	{
		// Writes the text first, then derives interactability from that same text. A text that
		// WindowTileIniter.IsLockButtonTxt treats as a lock text leaves the button disabled.
		WindowTileIniter.SetTextButtonStc (_button, _txt);
		UIManager.SetButtonInteractable (_button, !WindowTileIniter.IsLockButtonTxt (_txt));
	}

	public virtual void LockTile (bool _lock)
	{

		// Locking always disables both buttons. Unlocking re-enables a button only if its current
		// text is not a lock text, so the result depends on the text set earlier by
		// InitBuyButtons.
		UIManager.SetButtonInteractable (buyRUBButton, (!_lock && !WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyRUBButton))));
		UIManager.SetButtonInteractable (buyGoldButton, (!_lock && !WindowTileIniter.IsLockButtonTxt (WindowTileIniter.GetTextButton (buyGoldButton))));
		lockIcon.gameObject.SetActive (_lock);
	}

	public virtual void InitBuyButtons (ItemDescription _itemDescription)
	{
		// The "0" format rounds the price to a whole number, so a price of 12.6 shows as "13".
		SetTextButton (buyRUBButton, _itemDescription.priceRUB.ToString ("0"));
		SetTextButton (buyGoldButton, _itemDescription.priceGold.ToString ("0"));


		// Clearing old listeners first keeps repeated InitView calls from stacking several
		// purchase handlers on the same button.
		buyRUBButton.onClick.RemoveAllListeners ();
		buyGoldButton.onClick.RemoveAllListeners ();

		_itemDescription.AddShopTileButtonListeners (buyRUBButton, null, Singleton.Currency.RUB);
		_itemDescription.AddShopTileButtonListeners (buyGoldButton, null, Singleton.Currency.Gold);
	}


	public void InitItemIcon (ItemDescription _itemDescription, bool _setNativeSize = true)
	{
		SetSpriteImage (itemIcon, _itemDescription.FullIconFileName (), _itemDescription, 1f, _setNativeSize);
	}

	public void SetSpriteImage (Image _image, string _fullIconFileName, ItemDescription _itemDescription, float _sizeFactor = 1f, bool _setNativeSize = true)
	{
		// With _setNativeSize true, any ImageDefaultSize component first saves the current size.
		// The rect is then set to the sprite's pixel size times _sizeFactor, so a 64x32 sprite
		// with factor 1 gives 64x32. With false, the saved size is restored instead.
		Sprite sprite = GetItemIconFromList (_fullIconFileName, _itemDescription);
		_image.sprite = sprite;
		if (_setNativeSize) {
			ImageDefaultSize imgDSize = _image.gameObject.GetComponent<ImageDefaultSize> ();
			if (imgDSize) {
				imgDSize.SaveSize ();
			}
			RectTransform rectTransform = (RectTransform)_image.transform;
			// A null sprite leaves the rect size unchanged.
			if (sprite != null) {
				rectTransform.sizeDelta = new Vector2 (sprite.rect.width * _sizeFactor, sprite.rect.height * _sizeFactor);
			}
		} else {
			ImageDefaultSize imgDSize = _image.gameObject.GetComponent<ImageDefaultSize> ();
			if (imgDSize) {
				imgDSize.RestoreSize ();
			}
		}
	}

	public Sprite GetItemIconFromList (string _spriteFileName, ItemDescription _itemDescription)
	{
		// The cache is created on first use and keyed by file name, so each icon file is loaded
		// once and shared by every tile. A null result from LoadShopIconSprite is cached too, and
		// that file is not loaded again.
		if (Singleton.Instance.itemIconSpriteList == null) {
			Singleton.Instance.itemIconSpriteList = new Dictionary<string, Sprite> ();
		}
		Sprite _sprite;
		if (Singleton.Instance.itemIconSpriteList.ContainsKey (_spriteFileName)) {
			_sprite = Singleton.Instance.itemIconSpriteList [_spriteFileName];
		} else {

			_sprite = _itemDescription.LoadShopIconSprite (_spriteFileName);
			Singleton.Instance.itemIconSpriteList[_spriteFileName] = _sprite;
		}
		return _sprite;
	}

	public virtual void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		// Unity's null check lets subclasses leave these buttons unassigned.
		if (buyGoldButton) {
			buyGoldButton.gameObject.SetActive (_visibleBuyButtons);
		}
		if (buyRUBButton) {
			buyRUBButton.gameObject.SetActive (_visibleBuyButtons);
		}
	}

	/// <summary>
	/// Empty virtual hooks that subclasses may override.
	/// </summary>
	protected virtual void Start ()
	{
		

	}

	public virtual void CloseWindowAction(){

	}

	protected virtual void Update ()
	{

	}
}
