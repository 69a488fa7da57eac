/*
 * Shows an offered order with customer, description, profit text, three availability icons, a take
 * button and stop-list or white-list buttons. Init reads the OrderDescription from itemDescription
 * and fills everything. UpdateStateAvailable, and the static UpdateStateAvailableAllActive for
 * every loaded tile, refresh only the three icons. AlarmTakeButton drives the blinking of the take
 * button for the first order during education.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterOrderListAll : WindowTileIniter
{
    public const int TEXT_SIZE_BIG_SCREEN = 16;

    public Text custNameText;
    public Text orderDescriptionText;
    public Text profitText;

    public Button getOrderButton;
    public Button orderToStopListButton;
    public Button orderToWhiteListButton;

    public Image validMachineIcon;
    public Image validEmplIcon;
    public Image validMaterialIcon;
    public Sprite validIcon;
    public Sprite invalidIcon;

    protected OrderDescription orderDescription;

    public Sprite GetValidIcon(bool _value)
    {
        Sprite sprite = null;
        if (_value)
        {
            sprite = validIcon;
        }
        else
        {
            sprite = invalidIcon;
        }

        return sprite;
    }

    /// <summary>
    /// Each icon shows validIcon when its availability check returns true and invalidIcon
    /// otherwise.
    /// </summary>
    protected void UpdateValidIcons(OrderDescription _orderDescription)
    {
        validMachineIcon.sprite = GetValidIcon(_orderDescription.MachinesIsAivailable());
        validEmplIcon.sprite = GetValidIcon(_orderDescription.EmplsIsAivailable());
        validMaterialIcon.sprite = GetValidIcon(_orderDescription.MaterialsIsAivailable());
    }

    public override void Init()
    {
        base.Init();

        orderDescription = (OrderDescription)itemDescription;

        custNameText.text = orderDescription.custName;
        orderDescriptionText.text = orderDescription.description;
        profitText.text = UIManager.BuildProfitOrderTextMultiColor(orderDescription);

        UpdateValidIcons(orderDescription);

        if (! UIManager.IsBigScreen())
        {
            custNameText.fontSize = TEXT_SIZE_BIG_SCREEN;
            orderDescriptionText.fontSize = TEXT_SIZE_BIG_SCREEN;
        }

        // Clearing before adding stops a re-run of Init from registering the handler twice.
        getOrderButton.onClick.RemoveAllListeners();
        getOrderButton.onClick.AddListener(() =>
        {
            WindowOrdersInfoController.Instance().ShowOrderInfoWindowAll(orderDescription);
        });

        AlarmTakeButton(true);

        // For ordinary orders exactly one list button shows: stop-list when the order is not in
        // the stop list, white-list when it is. Neither button shows for the first order.
        bool needWhiteSet = orderDescription.IsInStopList();
        orderToStopListButton.gameObject.SetActive(!needWhiteSet && !orderDescription.IsFirstOrder());
        orderToWhiteListButton.gameObject.SetActive(needWhiteSet && !orderDescription.IsFirstOrder());
    }

    public void UpdateStateAvailable()
    {
        // Casts itemDescription again rather than reading the field cached by Init.
        OrderDescription localOrderDescription = (OrderDescription)itemDescription;
        UpdateValidIcons(localOrderDescription);
    }

    public void AlarmTakeButton(bool _value)
    {
        if (orderDescription != null && orderDescription.IsFirstOrder())
        {
            // Since && binds tighter than ||, passing false always turns blinking off for the
            // first order. Passing true turns it on only while education is active and the
            // EduTakeOrder target is active.
            if (!_value
             || Singleton.Instance.gameDataManager.educationIsActive && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduTakeOrder))
            {
                ColorBlink.Activate4Object(getOrderButton.gameObject, _value);
            }
        }
    }

    public static void UpdateStateAvailableAllActive()
    {
        // Only tiles that Unity's FindObjectsOfType returns, meaning active loaded ones, are
        // refreshed.
        WindowTileIniterOrderListAll[] arr = FindObjectsOfType<WindowTileIniterOrderListAll>();

        foreach (var loc in arr)
        {
            loc.UpdateStateAvailable();
        }
    }

    public void OrderToStopListOnClick()
    {
        // Clicks made before Init has set orderDescription are ignored.
        if (orderDescription != null)
        {
            orderDescription.AddToStopList();
        }
    }

    public void OrderToWhiteListOnClick()
    {
        if (orderDescription != null)
        {
            orderDescription.RemoveFromStopList();
        }
    }
}
