/*
 * Shop tile for hiring an employee. It shows a recruit button priced in the employee's salary
 * currency, a description, an icon and a lock state, and during education it blinks the level-0
 * worker or engineer tile until that hire is made. Init sets the visuals on every call. Start
 * attaches the purchase listeners, through AddShopTileButtonListeners with the salary currency,
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterRecruitMan : WindowTileIniter
{
    public Button recruitButton;  
    public Image lockIcon;
    public Text productDescriptionText;
    public Image productIcon;

    public Sprite recruitButtonOrangeSprite;
    public Sprite recruitButtonOrangeSpritePressed;
    public Sprite recruitButtonOrangeDisabled;

    public Color outLineColorRub;
    public Color outLineColorGold;

    public Outline buttonTextOutline;

    public const string ICON_CURRENCY_RUB = "WindowElements/RUBIcon";
    public const string ICON_CURRENCY_GOLD = "WindowElements/GoldIcon";
    public const float TILE_SIZE_FACTOR = 1.5f;

    public override void Init()
    {
        base.Init();

        ManDescription manDescription = (ManDescription)itemDescription;

        // SpriteState is a struct, so the copy is edited and then written back to the button;
        // without the assignment below the changes would be lost.
        SpriteState spriteState = recruitButton.spriteState;
        // Only gold salaries switch to the orange sprites. Other currencies keep the prefab's
        // sprites.
        if (manDescription.salaryCurrency == Singleton.Currency.Gold) 
        {
            recruitButton.image.sprite = recruitButtonOrangeSprite;
            spriteState.pressedSprite = recruitButtonOrangeSpritePressed;
            spriteState.disabledSprite = recruitButtonOrangeDisabled;
        }
        recruitButton.spriteState = spriteState;

        SetTextButton(recruitButton, Singleton.Float2StrInt(manDescription.PriceValue( manDescription.salaryCurrency )));

        productDescriptionText.text = itemDescription.TileTxt();

        // The outline colour depends on whether priceRUB is positive, not on salaryCurrency.
        buttonTextOutline.effectColor = itemDescription.priceRUB > 0 ? outLineColorRub : outLineColorGold;

        SetSpriteImage(productIcon, itemDescription.FullIconFileName(), TILE_SIZE_FACTOR);

        LockTile(!itemDescription.IsAvailable());

        if (Singleton.Instance.gameDataManager.educationIsActive && NeedAlarm4Edu())
        {
            // A direct cast, so it throws if FindOrCreate returns another target type. Only a null
            // result is guarded.
            PlayersTargetEduState_FirstEmpl eduState = (PlayersTargetEduState_FirstEmpl)PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduFirstEmpl);
            if (eduState != null && eduState.IsActive())
            {
                // A tile blinks only while the education state has not yet recorded a hire of its
                // kind.
                if (IsWorker0())
                {
                    if (!eduState.HasWorker())
                    {
                        ColorBlink.Activate4Object(base.gameObject, true);
                    }
                }
                else
                if (IsEngineer0())
                {
                    if (!eduState.HasEngineer())
                    {
                        ColorBlink.Activate4Object(base.gameObject, true);
                    }
                }
            }
        }
    }

    public void LockTile(bool _lock)
    {
        UIManager.SetButtonInteractable(recruitButton, !_lock);

        lockIcon.gameObject.SetActive(_lock);
    }

    protected override void Start()
    {
        // Listeners are added in Start rather than Init, so calling Init again does not duplicate
        // them.
        base.Start();

        ManDescription manDescription = (ManDescription)itemDescription;

        itemDescription.AddShopTileButtonListeners(recruitButton, this, manDescription.salaryCurrency);
    }

    public bool NeedAlarm4Edu()
    {
        return IsWorker0() || IsEngineer0();
    }

    public bool IsWorker0()
    {
        // Each check compares against the id of the level-0 employee of that type and is false
        // when there is no item.
        return itemDescription != null && itemDescription.ItemId == ManDescription.GetManItemId(ManState.ManType.Worker, 0);
    }

    public bool IsEngineer0()
    {
        return itemDescription != null && itemDescription.ItemId == ManDescription.GetManItemId(ManState.ManType.Engineer, 0);
    }
}
