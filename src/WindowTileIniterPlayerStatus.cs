/*
 * Renders one step of the player-status ladder by comparing its StatusType with
 * PlayerStatusManager's current status, using enum order. Earlier statuses look enabled without a
 * progress bar. The current one is enabled and shows the star and the progress toward the next
 * status. Later ones are grayscaled with the disabled text colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterPlayerStatus : WindowTileIniter
{
    public Image iconImage;
    public Text statusNameText;
    public Image progressBackgroundImage;
    public Image progressFullImage;
    public Color enabledTextColor;
    public Color disabledTextColor;
    public Image starImage;
    public UIProgressbarDynamic uiProgressDynamic;

    public PlayerStatusDescription playerStatusDescription
    {
        get { return (PlayerStatusDescription)itemDescription; }
    }

    public override void Init()
    {
        base.Init();

        SetSpriteImage(iconImage, itemDescription.FullIconFileName());
        statusNameText.text = playerStatusDescription.StatusType.ToDescription();

        // The star is hidden first and only InitAsCurrent shows it again, so a reused tile does
        // not keep a stale star.
        starImage.gameObject.SetActive(false);
        if (playerStatusDescription.StatusType < PlayerStatusManager.Instance.CurrentStatus)
        {
            InitAsEnabled(false);
        }
        else if (playerStatusDescription.StatusType == PlayerStatusManager.Instance.CurrentStatus)
        {
            InitAsCurrent();
        }
        else
        {
            InitAsDisabled();
        }
    }

    protected void InitAsEnabled(bool _isCurrent)
    {
        SetGrayscale(false);
        if (!_isCurrent)
        {
            // Passed statuses hide the progress bar. The current status leaves it for
            // InitAsCurrent to show.
            progressBackgroundImage.gameObject.SetActive(false);
        }
        statusNameText.color = enabledTextColor;
    }

    protected void InitAsCurrent()
    {
        InitAsEnabled(true);
        progressBackgroundImage.gameObject.SetActive(true);
        starImage.gameObject.SetActive(true);

        // Unity's bool conversion is false for a missing or destroyed component, and then the
        // plain progressFullImage is filled instead. The progress is reset before the new fill
        // amount is set.
        if (uiProgressDynamic)
        {
            uiProgressDynamic.ResetProgress();
            uiProgressDynamic.FillAmount = PlayerStatusManager.Instance.GetProgressFillAmount();
        }
        else
        {
            progressFullImage.fillAmount = PlayerStatusManager.Instance.GetProgressFillAmount();
        }
    }

    protected void InitAsDisabled()
    {
        SetGrayscale(true);
        progressBackgroundImage.gameObject.SetActive(false);
        statusNameText.color = disabledTextColor;
    }

    protected void SetGrayscale(bool _value)
    {
        GrayscaleImage grayscaleImageBack = base.gameObject.GetComponent<GrayscaleImage>();
        if (grayscaleImageBack)
        {
            grayscaleImageBack.SetGrayscale(_value);
        }

        // Unity's GetComponentsInChildren also returns components on the object itself, so a root
        // GrayscaleImage gets the same value a second time.
        GrayscaleImage[] grayscaleImageChilds = base.gameObject.GetComponentsInChildren<GrayscaleImage>();
        foreach (var loc in grayscaleImageChilds)
        {
            loc.SetGrayscale(_value);
        }
    }
}
