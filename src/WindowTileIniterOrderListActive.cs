/*
 * Shows a taken order in the active-orders list with its description, a progress bar, the time
 * left, and info and cancel buttons. Init casts the base state and description fields, grows the
 * tile to fit the text and rewires the buttons. While the tile is on screen, Update then refreshes
 * the progress and time each frame and swaps between green and red bar sprites whenever the
 * order's status changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterOrderListActive : WindowTileIniter
{
    public const int TEXT_SIZE_BIG_SCREEN = 16;

    public Text orderDescriptionText;
    public Text leftTimeText;

    public Button infoOrderButton;
    public Button cancelOrderButton;

    public Image progressbarImageFull;
    public Image progressbarImageBlank;
    public Sprite progressFullGreenSprite;
    public Sprite progressFullRedSprite;
    public Sprite progressBlankGreenSprite;
    public Sprite progressBlankRedSprite;

    protected OrderActiveState orderActiveState;
    protected OrderDescription orderDescription;

    /// <summary>
    /// Starts at the enum's default value, so on the first Update the sprites stay as set in the
    /// prefab if the status equals that default.
    /// </summary>
    protected OrderActiveState.Status lastStatus;

    public override void Init()
    {
        base.Init();

        orderActiveState = (OrderActiveState)sceneObjectState;
        orderDescription = (OrderDescription)itemDescription;

        orderDescriptionText.text = orderDescription.description;
        progressbarImageFull.fillAmount = orderActiveState.ProgressPartOfOne();

        // The tile only grows, never shrinks. Tile and text rect get the same height, with a 0.1
        // margin above the text's preferred height.
        RectTransform rt = (RectTransform)base.gameObject.transform;
        if (rt.sizeDelta.y < orderDescriptionText.preferredHeight)
        {
            Vector2 sizeDelta = rt.sizeDelta;
            sizeDelta.y = orderDescriptionText.preferredHeight + 0.1f;
            rt.sizeDelta = sizeDelta;

            rt = (RectTransform)orderDescriptionText.gameObject.transform;
            sizeDelta = rt.sizeDelta;
            sizeDelta.y = orderDescriptionText.preferredHeight + 0.1f;
            rt.sizeDelta = sizeDelta;
        }

        // The smaller font size is applied only when IsBigScreen returns false.
        if (!UIManager.IsBigScreen())
        {
            orderDescriptionText.fontSize = TEXT_SIZE_BIG_SCREEN;
        }

        // Clearing first keeps a re-run of Init on a reused tile from stacking handlers, which
        // would open the window or dialog once per stacked handler.
        infoOrderButton.onClick.RemoveAllListeners();
        cancelOrderButton.onClick.RemoveAllListeners();

        infoOrderButton.onClick.AddListener(() =>
        {
            WindowOrdersInfoController.Instance().ShowOrderInfoWindowActive(
                   orderActiveState
                );
        });

        cancelOrderButton.onClick.AddListener(() =>
        {
            Singleton.Instance.orderManager.CancelOrderDialog(orderActiveState);
        });
    }

    protected override void Update()
    {
        // orderActiveState is null until Init runs, so Update does nothing before then.
        if (InScreenV() && orderActiveState != null)
        {
            progressbarImageFull.fillAmount = orderActiveState.ProgressPartOfOne();

            if (lastStatus != orderActiveState.CurStatus)
            {
                // Green sprites are used only for the Process status; every other status gets red.
                progressbarImageFull.sprite = orderActiveState.CurStatus == OrderActiveState.Status.Process ? progressFullGreenSprite : progressFullRedSprite;
                progressbarImageBlank.sprite = orderActiveState.CurStatus == OrderActiveState.Status.Process ? progressBlankGreenSprite : progressBlankRedSprite;
                lastStatus = orderActiveState.CurStatus;
            }

            string leftTime = orderActiveState.TimeLeftStrWithNoDays();
            // The text is assigned only when the formatted time actually changes.
            if (leftTimeText.text != leftTime)
            {
                leftTimeText.text = leftTime;
            }
        }
    }
}
