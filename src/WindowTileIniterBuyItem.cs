/*
 * Shop tile for buying an item with rubles or gold. Init writes the prices onto three buttons,
 * disabling any whose caption reads "0", and fills in the description and icon. It locks the tile
 * when the item is unavailable and makes it blink during education for two specific target items.
 * It then shows either the RUB and small gold pair or, when the RUB caption is "0", only the big
 * gold button. Start wires all three buttons to itemDescription's shop listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterBuyItem : WindowTileIniter {
    public const float TILE_SIZE_FACTOR = 1.5f;

    public Button buyRUBButton;
    public Button buyGoldButton;
    public Button buyGoldButtonBig;
    public Image lockIcon;
    public Text productDescriptionText;
    public Image productIcon;

    public WindowTileIniterBuyItem() {
    }

    public override void SetTextButton(Button _button, string _txt) {
        base.SetTextButton(_button, _txt);
        UIManager.SetButtonInteractable (_button, !IsLockButtonTxt(_txt));
    }

    public override void Init () {
        base.Init ();

        // Captions must be set before LockTile, which reads them back so that zero-price buttons
        // stay disabled.
        SetTextButton(buyRUBButton, itemDescription.priceRUB.ToString(DEFAULT_PRICE_STR_FORMAT));
        SetTextButton(buyGoldButton, itemDescription.priceGold.ToString(DEFAULT_PRICE_STR_FORMAT));
        SetTextButton(buyGoldButtonBig, Singleton.Float2StrInt(itemDescription.priceGold));

        productDescriptionText.text = itemDescription.TileTxt ();
        SetSpriteImage(productIcon, itemDescription.FullIconFileName(), TILE_SIZE_FACTOR);

        LockTile (!itemDescription.IsAvailable ());

        if (Singleton.Instance.gameDataManager.educationIsActive) {
            if (IsMachine16k20()  && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstMachine)) {
                ColorBlink.Activate4Object(this.gameObject, true, true);
            }

            if (IsStealRoad() && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduBuyMaterial)) {
                ColorBlink.Activate4Object(this.gameObject, true, true);
            }
        }

        // Example: priceRUB 0 formats to "0", which hides the RUB and small gold buttons and shows
        // the big gold one.
        bool _rubButtonIsLoked = IsLockButtonTxt(GetTextButton(buyRUBButton));

        buyRUBButton.gameObject.SetActive(!_rubButtonIsLoked);
        buyGoldButton.gameObject.SetActive(!_rubButtonIsLoked);
        buyGoldButtonBig.gameObject.SetActive(_rubButtonIsLoked);
    }

    public void LockTile(bool _lock) {
        UIManager.SetButtonInteractable (buyRUBButton, !_lock && !IsLockButtonTxt (GetTextButton(buyRUBButton)));
        UIManager.SetButtonInteractable (buyGoldButton, !_lock && !IsLockButtonTxt (GetTextButton(buyGoldButton)));
        UIManager.SetButtonInteractable (buyGoldButtonBig, !_lock && !IsLockButtonTxt (GetTextButton(buyGoldButtonBig)));
        lockIcon.gameObject.SetActive (_lock);
    }

    /// <summary>
    /// Listeners are attached in Start, which Unity runs once per component, so repeated Init calls
    /// do not stack them; itemDescription must be set by then.
    /// </summary>
    protected override void Start () {
        base.Start ();

        itemDescription.AddShopTileButtonListeners(buyRUBButton, this, Singleton.Currency.RUB);
        itemDescription.AddShopTileButtonListeners(buyGoldButton, this, Singleton.Currency.Gold);
        itemDescription.AddShopTileButtonListeners(buyGoldButtonBig, this, Singleton.Currency.Gold);
    }

    public bool IsStealRoad() {
        return (itemDescription != null && itemDescription.ItemId == MaterialDescription.MaterialType.SteelRod.ToString());
    }

    public bool IsMachine16k20() {
        return (itemDescription != null && itemDescription.ItemId == MachineDescription.TypeOfMachine.CT16k20.ToString());
    }
}
