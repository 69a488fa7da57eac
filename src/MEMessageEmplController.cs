/*
 * Shows an employee offer with a single recruit button in place of the base RUB and Gold pair.
 * InitView casts the item to ManDescription and fits the button's sprites, outline colour and
 * price to the salary currency. It then loads the icon, locks the tile when the employee is
 * unavailable, and fills the stat texts. Both InitBuyButtons and LockTile are overridden so they
 * touch only the recruit button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MEMessageEmplController : MEMessageContentController
{

	public Text emplTypeText;

	public Text emplKindText;

	public Text saleryText;

	public Text needPlayerLvlText;

	public Text defectFactorText;

	public Text efficiencyText;

	public Text expUpText;

	public Button recruitButton;

	public Sprite recruitButtonOrangeSprite;
	public Sprite recruitButtonGreenSprite;

	public Sprite recruitButtonOrangeSpritePressed;
	public Sprite recruitButtonGreenSpritePressed;

	public Sprite recruitButtonGreenDisabled;
	public Sprite recruitButtonOrangeDisabled;

	public Color outLineColorRub;
	public Color outLineColorGold;

	public Outline buttonTextOutline;

	public override void InitBuyButtons (ItemDescription _itemDescription)
	{
		recruitButton.onClick.RemoveAllListeners ();
		ManDescription _manDescription = (ManDescription)_itemDescription;
		SpriteState _spriteState = recruitButton.spriteState;
		// A Gold salary picks the orange sprite set, and any other currency picks the green set.
		// SpriteState is a struct, so the copy is edited and then assigned back to the button for
		// the change to take effect.
		if(_manDescription.salaryCurrency == Singleton.Currency.Gold){
			recruitButton.image.sprite = recruitButtonOrangeSprite;
			_spriteState.pressedSprite = recruitButtonOrangeSpritePressed;
			_spriteState.disabledSprite = recruitButtonOrangeDisabled;
		}else{
			recruitButton.image.sprite = recruitButtonGreenSprite;
			_spriteState.pressedSprite = recruitButtonGreenSpritePressed;
			_spriteState.disabledSprite = recruitButtonGreenDisabled;
			
		}
		recruitButton.spriteState = _spriteState;
		
		// The price shown is in the salary currency. SetTextButton also disables the button when
		// this text is a lock text.
		SetTextButton (recruitButton, Singleton.Float2StrInt(_manDescription.PriceValue(_manDescription.salaryCurrency)));

		// Clicks are bound to a purchase in the salary currency.
		_itemDescription.AddShopTileButtonListeners (recruitButton, null, _manDescription.salaryCurrency);
	}

	public override void LockTile (bool _lock)
	{
		// Interactability follows _lock alone here; unlike the base, the button text is not
		// checked.
		UIManager.SetButtonInteractable (recruitButton, !_lock);
		lockIcon.gameObject.SetActive (_lock);
	}

	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);
		ManDescription _manDescription = (ManDescription)_itemDescription;

		if (recruitButton) {
			recruitButton.gameObject.SetActive (_visibleBuyButtons);
		}
		// Buttons are initialised before LockTile runs, so the lock decision is applied last.
		InitBuyButtons (_manDescription);
		InitItemIcon (_manDescription);		
		LockTile (!_manDescription.IsAvailable ());

		// The outline colour matches the sprite choice: the Gold colour for Gold salaries, the RUB
		// colour otherwise.
		buttonTextOutline.effectColor =(_manDescription.salaryCurrency == Singleton.Currency.Gold)?outLineColorGold:outLineColorRub;

		emplTypeText.text = _manDescription.tileTxt;
		emplKindText.text =_manDescription.ManType.ToDescription ();
		saleryText.text = _manDescription.SalaryText();
		needPlayerLvlText.text = _manDescription.PlayerLvlStrNotZero ();
		defectFactorText.text = _manDescription.DefectsPrcentText ();
		efficiencyText.text = _manDescription.EfficiencyPercentStr ();
		expUpText.text = _manDescription.ExpUpStr ();
	}
}
