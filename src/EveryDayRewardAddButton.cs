/*
 * Drives the look of an advert reward button. InitAddButton sets the button state from a value,
 * where 0 means loading and anything else means ready, and records it in adButtonIsReady. Update
 * polls the advert status about every 0.1 s and fires an animator trigger whenever that status
 * disagrees with the recorded state.
 */
using UnityEngine;
using UnityEngine.UI;

public class EveryDayRewardAddButton : MonoBehaviour
{
    public const string TRIGGER_LOAD = "RunLoadAni";
    public const string TRIGGER_READY = "RunReadyAni";
    public const float BUTTON_STATUS_UPDATE_INTERVAL = 0.1f;
    public Button addButton;
    public GrayscaleImage grayscaleImageButton;
    public GrayscaleImage grayscaleImageCoin;
    public Text rewardText;
    public CircleOutline rewardTextOutline;
    public Color colorTextActive;
    public Color colorOutlineActive;
    public Color colorTextLoad;
    public Color colorOutlineLoad;
    public bool usePreloader = true;
    public Animator animator;
    protected bool isInited;
    /// <summary>
    /// Starts at the interval, so the first Update checks immediately.
    /// </summary>
    protected float buttonStatusUpdateCounter = 0.1f;
    protected bool adButtonIsReady = true;

    public void InitAddButton(int _value)
    {
        if (this.usePreloader)
        {
            if (_value == 0)
            {
                this.addButton.interactable = false;
                this.grayscaleImageButton.SetGrayscale();
                this.grayscaleImageCoin.SetGrayscale();
                this.rewardText.color = this.colorTextLoad;
                this.rewardTextOutline.effectColor = this.colorOutlineLoad;
            }
            else
            {
                this.addButton.interactable = true;
                this.grayscaleImageButton.SetFullColor();
                this.grayscaleImageCoin.SetFullColor();
                this.rewardText.color = this.colorTextActive;
                this.rewardTextOutline.effectColor = this.colorOutlineActive;
            }
        }
        // Recorded even when usePreloader is off, so Update's non-preloader branch can still tell
        // whether the ready state is set.
        this.adButtonIsReady = _value != 0;
    }

    public void Restart()
    {
        this.isInited = false;
    }

    private void Update()
    {
        // The check runs about every BUTTON_STATUS_UPDATE_INTERVAL (0.1 s).
        if (this.buttonStatusUpdateCounter >= BUTTON_STATUS_UPDATE_INTERVAL)
        {
            // With the preloader, the ready trigger fires when an advert is loaded but the button
            // is still loading, and the load trigger fires in the opposite case. Without it, the
            // advert status is ignored and only the ready trigger fires while the button is not
            // ready. Each trigger repeats on every check until InitAddButton changes
            // adButtonIsReady.
            if (this.usePreloader)
            {
                if (AdvertManager.Instance.AdvertIsReady())
                {
                    if (!this.adButtonIsReady)
                        this.animator.SetTrigger(TRIGGER_READY);
                }
                else if (this.adButtonIsReady)
                    this.animator.SetTrigger(TRIGGER_LOAD);
            }
            else if (!this.adButtonIsReady)
                this.animator.SetTrigger(TRIGGER_READY);
            this.buttonStatusUpdateCounter = 0.0f;
        }
        else
            this.buttonStatusUpdateCounter += Time.deltaTime;
    }
}
