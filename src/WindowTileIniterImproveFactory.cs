/*
 * Shop tile for a factory improvement service. Init casts itemDescription to
 * ImproveFactoryServiceDescription, writes the three price captions, name, direction, improvement
 * percentage and icon, and chooses between the RUB and small gold pair and the big gold button.
 * While the service's direction is unlocked but its education is not done, only an education-type
 * service stays buyable, and its RUB button blinks. Start attaches the shop listeners.
 */
using UnityEngine.UI;

public class WindowTileIniterImproveFactory : WindowTileIniter {
    public Button buyRUBButton;
    public Button buyGoldButton;
    public Button buyGoldButtonBig;
    public Text serviceNameText;
    public Text directionText;
    public Text improveValueText;
    public Image serviceIcon;

    protected ImproveFactoryServiceDescription improveFactoryServiceDescription;

    protected ColorBlink buttonRubColorBlink;

    public WindowTileIniterImproveFactory() {
    }

    public ColorBlink ButtonRubColorBlink {
        // Adds a ColorBlink to the RUB button on first access and sets it up as an alarm; later
        // accesses reuse the same component.
        get {
            if (!buttonRubColorBlink) {
                buttonRubColorBlink = buyRUBButton.gameObject.AddComponent<ColorBlink>();
                buttonRubColorBlink.InitAsAlarm();
            }
            return this.buttonRubColorBlink;
        }
    }

    public override void SetTextButton(Button _button, string _txt) {
        base.SetTextButton(_button, _txt);
        UIManager.SetButtonInteractable (_button, !IsLockButtonTxt(_txt));
    }

    public override void Init () {
        base.Init();

        improveFactoryServiceDescription = (ImproveFactoryServiceDescription)itemDescription;

        SetTextButton(buyRUBButton, Singleton.Float2StrInt(itemDescription.priceRUB));
        SetTextButton(buyGoldButton, Singleton.Float2StrInt(itemDescription.priceGold));
        SetTextButton(buyGoldButtonBig, Singleton.Float2StrInt(itemDescription.priceGold));

        serviceNameText.text = improveFactoryServiceDescription.Name();
        directionText.text = improveFactoryServiceDescription.GetTileDirectionStr();
        improveValueText.text = improveFactoryServiceDescription.GetImprovePercentStr();
        SetSpriteImage(serviceIcon, improveFactoryServiceDescription.LoadShopIconSprite(string.Empty));

        // Button visibility depends only on the RUB caption.
        bool _rubButtonIsLoked = IsLockButtonTxt(GetTextButton(buyRUBButton));

        buyRUBButton.gameObject.SetActive(!_rubButtonIsLoked);
        buyGoldButton.gameObject.SetActive(!_rubButtonIsLoked);
        buyGoldButtonBig.gameObject.SetActive(_rubButtonIsLoked);

        // All three buttons take _isEdu here. An education service is therefore made interactable
        // even if a zero-price caption disabled one of its buttons above, and every other service
        // in that direction is disabled.
        if (Singleton.Instance.gameDataManager.factoryState.IsDirectionUnlocked(improveFactoryServiceDescription.Direction)
            && !Singleton.Instance.gameDataManager.factoryState.IsDirectionEduDone(improveFactoryServiceDescription.Direction)) {
            bool _isEdu = improveFactoryServiceDescription.IsEduType();
            UIManager.SetButtonInteractable(buyGoldButton, _isEdu);
            UIManager.SetButtonInteractable(buyGoldButtonBig, _isEdu);
            UIManager.SetButtonInteractable(buyRUBButton, _isEdu);
            if (_isEdu) {
                ButtonRubColorBlink.Enable = true;
            }
        }
    }

    /// <summary>
    /// Same rule as the buy-item tile's LockTile, without a lock icon: a button is interactable
    /// only when unlocked and its caption is not "0".
    /// </summary>
    public void LockTile(bool _lock) {
        UIManager.SetButtonInteractable (buyRUBButton, !_lock && !IsLockButtonTxt (GetTextButton(buyRUBButton)));
        UIManager.SetButtonInteractable (buyGoldButton, !_lock && !IsLockButtonTxt (GetTextButton(buyGoldButton)));
        UIManager.SetButtonInteractable (buyGoldButtonBig, !_lock && !IsLockButtonTxt (GetTextButton(buyGoldButtonBig)));
    }

    protected override void Start () {
        base.Start ();

        itemDescription.AddShopTileButtonListeners(buyRUBButton, this, Singleton.Currency.RUB);
        itemDescription.AddShopTileButtonListeners(buyGoldButton, this, Singleton.Currency.Gold);
        itemDescription.AddShopTileButtonListeners(buyGoldButtonBig, this, Singleton.Currency.Gold);
    }
}
