/*
 * Employee list tile that shows one worker's icon, level, salary, workshop, age, status and
 * experience, plus level-up, pay-salary and leave buttons. Init casts itemDescription to
 * ManDescription and sceneObjectState to ManState, picks the ruble or gold pay-button sprites,
 * fills the controls and rebinds the button handlers. Update then calls UpdateControls every
 * frame. UpdateControls refreshes the level-dependent fields only when the level changes and the
 * rest on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowTileIniterEmplList : WindowTileIniter {
    public const int TEXT_SIZE_BIG_SCREEN = 16;

    public Image emplIcon;
    public Text lvlText;
    public Text ageText;
    public Text statusText;
    public Text salaryText;
    public Text workshopNumText;
    public Image progressbarImage;
    public Button lvlUpButton;
    public Button paySalaryButton;
    public Button leaveButton;

    public Sprite spritePaySalaryGoldEnable;
    public Sprite spritePaySalaryGoldDisable;
    public Sprite spritePaySalaryGoldPressed;

    public Sprite spritePaySalaryRubEnable;
    public Sprite spritePaySalaryRubDisable;
    public Sprite spritePaySalaryRubPressed;

    protected Singleton.Currency salaryCurrency;

    ManDescription manDescription;
    ManState manState;

    /// <summary>
    /// -1 matches no level, which forces the first UpdateControls to fill the level-dependent
    /// fields; Reset restores it so a reused tile refreshes them as well.
    /// </summary>
    private int curLvl = -1;

    public WindowTileIniterEmplList() {
    }

    public override void Reset () {
        base.Reset ();
        curLvl = -1;
    }

    /// <summary>
    /// Scans workshops in order and returns the id of the first one whose worker list contains this
    /// man. It returns an empty string when none does or when manState is null.
    /// </summary>
    protected string WorkshopNumStr() {
        string workshopStr = string.Empty;
        if (manState != null) {
            foreach (WorkshopState _workshopState in Singleton.Instance.gameDataManager.workshopList) {
                if (_workshopState.workersInsideList.Contains (manState)) {
                    workshopStr = _workshopState.WorkshopId;
                    break;
                }
            }
        }
        return workshopStr;
    }

    public void UpdateControls() {
        if (curLvl != manState.lvl) {
            manDescription = manState.ManDescription;
            SetSpriteImage (emplIcon, manDescription.FullIconFileName (), 0.9f);
            lvlText.text = manDescription.TileTxt ();
            salaryText.text = manDescription.SalaryText ();
            workshopNumText.text = WorkshopNumStr ();

            curLvl = manState.lvl;
        }
        ageText.text = manState.Age.ToString ("0");
        statusText.text = manState.GetWorkState4EmplListWindow ().ToDescription();
        progressbarImage.fillAmount = manState.CalcExpValuePartOfOne ();
        // Level-up needs a level below 2 and a full bar: level 1 with fillAmount exactly 1 enables
        // it, and level 2 never does.
        lvlUpButton.interactable = manState.lvl < 2 && progressbarImage.fillAmount == 1;
        paySalaryButton.interactable = manState.SalaryDebt > 0;
        ManState.WorkState _state = manState.GetWorkState4EmplListWindow ();
        // This reduces to a plain OR: any non-repairer can leave at any time, while a repairer can
        // leave only when idle or owed salary.
        leaveButton.interactable = _state == ManState.WorkState.Idle 
            || (_state == ManState.WorkState.NeedPaySalary 
            || manState.manType != ManState.ManType.Repairer);
    }

    public override void Init () {
        base.Init ();

        manDescription = (ManDescription)itemDescription;
        manState = (ManState)sceneObjectState;

        Sprite currSpritePaySalaryEnable = spritePaySalaryRubEnable;
        Sprite currSpritePaySalaryDisable = spritePaySalaryRubDisable;
        Sprite currSpritePaySalaryPressed = spritePaySalaryRubPressed;
        if (manDescription.salaryCurrency == Singleton.Currency.Gold) {
            currSpritePaySalaryEnable = spritePaySalaryGoldEnable;
            currSpritePaySalaryDisable = spritePaySalaryGoldDisable;
            currSpritePaySalaryPressed = spritePaySalaryGoldPressed;
        }

        if (paySalaryButton.image.sprite != currSpritePaySalaryEnable) {
            paySalaryButton.image.sprite = currSpritePaySalaryEnable;
        }

        // SpriteState is a struct, so the copy is edited and then assigned back; changing only the
        // copy would leave the button as it was.
        SpriteState paySalarySpriteState = paySalaryButton.spriteState;
        if (paySalarySpriteState.disabledSprite != currSpritePaySalaryDisable || paySalarySpriteState.pressedSprite != currSpritePaySalaryPressed) {
            paySalarySpriteState.disabledSprite = currSpritePaySalaryDisable;
            paySalarySpriteState.pressedSprite = currSpritePaySalaryPressed;

            paySalaryButton.spriteState = paySalarySpriteState;
        }

        UpdateControls ();

        // Clearing runtime listeners first keeps repeated Init calls from stacking duplicate
        // handlers.
        lvlUpButton.onClick.RemoveAllListeners ();
        paySalaryButton.onClick.RemoveAllListeners ();
        leaveButton.onClick.RemoveAllListeners ();

        lvlUpButton.onClick.AddListener (manState.LvlUpDialog);
        paySalaryButton.onClick.AddListener(delegate() {
            manState.PaySalary();
        });
        // The dialog text depends on whether the worker has an order, and manState.Leave is passed
        // as the dialog's action.
        leaveButton.onClick.AddListener(delegate() {
            InfoActionDialogController.Instance().ShowDialog(
                manState.HasOrder() ? LangManager.Translate("LBLY0659") : LangManager.Translate("LBLY0660"),
                LangManager.Translate("LBLY0307"),
                LangManager.Translate("LBLY0308"),
                new UnityEngine.Events.UnityAction(manState.Leave));
        });

        PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.EmplListWindowInfo);
    }

    protected override void Update () {
        base.Update ();
        UpdateControls ();
    }
}
