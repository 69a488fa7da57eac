/*
 * Shows one factory direction as a tile and keeps it in step with factoryState: InitView runs at
 * Start and then every updateDelay seconds from Update. Each pass sets the header once, updates
 * the description text, the progress and the manage button's interactability from the direction's
 * state, and switches an alarm blink on the manage button on or off. The help button opens an
 * engineer message with the direction's help text, and the manage button opens the
 * improve-services window for that direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryDirectionTileController : MonoBehaviour
{
    public Text headerTileText;
    public Text descriptionText;
    public UIProgressbarDynamic progressbar;
    public Button manageButton;
    public ImproveFactoryServiceDescription.FactoryDirection direction;
    public float updateDelay = 1f;
    protected float updateDelayCounter;
    protected bool isHeaderInited;
    protected ColorBlink manageButtonColorBlink;
    protected bool managerButtonColorBlinkActivated;

    /// <summary>
    /// Adds and configures the blink component on the manage button the first time it is needed,
    /// then reuses it.
    /// </summary>
    public ColorBlink ManageButtonColorBlink
    {
        get
        {
            if (!(bool)manageButtonColorBlink)
            {
                manageButtonColorBlink = manageButton.gameObject.AddComponent<ColorBlink>();
                manageButtonColorBlink.InitAsAlarm();
            }
            return manageButtonColorBlink;
        }
    }

    public void InitView()
    {
        if (!isHeaderInited)
        {
            headerTileText.text = direction.ToDescription();
            isHeaderInited = true;
        }
        string factoryDescriptionStr = Singleton.Instance.gameDataManager.factoryState.GetDescriptionStr(direction);
        // The text is assigned only when it changes, since this runs about once a second.
        if (descriptionText.text != factoryDescriptionStr)
            descriptionText.text = factoryDescriptionStr;
        progressbar.FillAmount = Singleton.Instance.gameDataManager.factoryState.GetPercentValue(direction, true);
        // Interactability mirrors whether the direction is unlocked. It is set before the blink
        // check, which reads the updated value.
        if (manageButton.interactable != Singleton.Instance.gameDataManager.factoryState.IsDirectionUnlocked(direction))
            UIManager.SetButtonInteractable(manageButton, Singleton.Instance.gameDataManager.factoryState.IsDirectionUnlocked(direction));
        // The blink starts for an unlocked direction whose education is not done.
        // managerButtonColorBlinkActivated keeps it from being re-enabled on every pass.
        if (!managerButtonColorBlinkActivated && !Singleton.Instance.gameDataManager.factoryState.IsDirectionEduDone(direction) && manageButton.interactable)
        {
            ManageButtonColorBlink.Enable = true;
            managerButtonColorBlinkActivated = true;
        }
        if (!managerButtonColorBlinkActivated)
            return;
        // The blink stops when the education is done or the direction is locked again, and it can
        // start again if the conditions return.
        if (Singleton.Instance.gameDataManager.factoryState.IsDirectionEduDone(direction) || !Singleton.Instance.gameDataManager.factoryState.IsDirectionUnlocked(direction))
        {
            ManageButtonColorBlink.Enable = false;
            managerButtonColorBlinkActivated = false;
        }
    }

    public void HelpButtonOnClick()
    {
        MainEngineerMessageWindowController.Instance.ShowOnlyTextMessage(Singleton.Instance.gameDataManager.factoryState.GetHelpStr(direction), direction.ToDescription());
    }

    public void ManageButtonOnClick()
    {
        ImproveFactoryServicesWindow.Instance.Show(direction);
    }

    public void ResetProgress()
    {
        progressbar.ResetProgress();
    }

    protected void Start()
    {
        InitView();
    }

    protected void Update()
    {
        if (updateDelayCounter >= updateDelay)
        {
            InitView();
            updateDelayCounter = 0.0f;
        }
        else
            updateDelayCounter += Time.deltaTime;
    }
}
