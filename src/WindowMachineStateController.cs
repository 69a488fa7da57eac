/*
 * Drives a window that shows one machine's status, its performance, reliability, durability and
 * degradation bars, and the buttons to sell, store, move, repair, overhaul, improve it or pay its
 * staff. ShowState binds a MachineController through InitFromMachineController and then opens the
 * window. Each frame, Update refreshes the controls through UpdateControls and rebinds when the
 * machine's status changes. The static isActive flag and the cached state fields are shared by all
 * these steps, and CloseWindow clears them so the next ShowState call can bind a different
 * machine.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowMachineStateController : WindowController
{
    /// <summary>
    /// Degradation thresholds used by CalcProgressLvl: values above 50 turn light red, and values
    /// above 80 turn red.
    /// </summary>
    public const float LIGHTRED_COLOR_PROGRESS_VALUE = 50f;

    public const float RED_COLOR_PROGRESS_VALUE = 80f;

    public const string PRESS_TO_CLEAR_TXT = "";

    public const string PERCENT_FORMAT_STR = "0.00";

    /// <summary>
    /// Static, so it is shared by every instance of the window. ShowState refuses to rebind while
    /// it is true, and only CloseWindow clears it.
    /// </summary>
    protected static bool isActive = false;

    public Text windowTitleText;

    public Text typeOfMachineText;

    public Text stateText;

    public Text depricationText;

    public Text salesPriceText;

    public Image iconImage;

    public Button moveMachineButton;

    public Button sellMachineButton;

    public Button toStoreMachineButton;

    public Text performanceText;

    public Text reliabilityText;

    public Text durabilityText;

    public Button overhaulMachineRUBButton;

    public Button buyImprovementRubButton;

    public Button buyImprovementGoldBigButton;

    public Button repairMachineButton;

    public Button recoveryButton;

    public Button fastRepaiMachineButton;

    public Button overhaulMachineButton;

    public Image depricationProgressBackground;

    public Image depricationProgressFull;

    public Image performanceProgressBackground;

    public Image performanceProgressFull;

    public Image reliabilityProgressBackground;

    public Image reliabilityProgressFull;

    public Image durabilityProgressBackground;

    public Image durabilityProgressFull;

    public Button addPerformanceButton;

    public Button addReliabilityButton;

    public Button addDurabilityButton;

    public Outline depricationPercentTextOutline;

    public Outline boxProductPercentTextOutline;

    public Outline boxTrashPercentTextOutline;

    public Sprite progressGreenBackgroundSprite;

    public Sprite progressGreenFullSprite;

    public Sprite progressLightRedBackgroundSprite;

    public Sprite progressLightRedFullSprite;

    public Sprite progressRedBackgroundSprite;

    public Sprite progressRedFullSprite;

    public Color greenColor;

    public Color blueColor;

    public Color lightRedColor;

    public Color redColor;

    public Color greenOutlineColor;

    public Color ligthRedOutlineColor;

    public Color redOutlineColor;

    public Image workerIconImage;

    public Image engineerIconImage;

    public Button paySalaryWorkerButton;

    public Button paySalaryEngineerButton;

    public Sprite spritePaySalaryGoldEnable;

    public Sprite spritePaySalaryGoldDisable;

    public Sprite spritePaySalaryGoldPressed;

    public Sprite spritePaySalaryRubEnable;

    public Sprite spritePaySalaryRubDisable;

    public Sprite spritePaySalaryRubPressed;

    /// <summary>
    /// Holds the machine's last seen actionState. The value -1 is set by ShowState and forces the
    /// first UpdateControls pass to recompute button visibility and the status text colour.
    /// </summary>
    protected int lastMachineState = -1;

    protected ManState workerState = null;

    protected ManState engineerState = null;

    protected MachineController machineController = null;

    protected MachineState machineState = null;

    protected MachineDescription machineDescription = null;

    /// <summary>
    /// UpdateControls does nothing until this is set, so frames that run before any machine is
    /// bound touch no machine state.
    /// </summary>
    protected bool controllerIsInited = false;

    /// <summary>
    /// Starts at -1, so the first UpdateControls writes the price text unless CalcSellPrice returns
    /// exactly -1. After that, the text is rewritten only when the price changes.
    /// </summary>
    protected float machineSalesPrice = -1f;

    protected ProgressLvl depricationProgressLvl = ProgressLvl.None;

    protected ProgressLvl boxProductProgressLvl = ProgressLvl.None;

    protected ProgressLvl boxTrashProgressLvl = ProgressLvl.None;

    protected WindowTileIniterMachineList windowTileIniterMachineList = null;

    /// <summary>
    /// Compared with CurStatus in Update. When the two differ, the whole window is rebound to the
    /// machine.
    /// </summary>
    protected MachineState.Status lastMachineStatus;

    protected UIProgressbarDynamic progressbarDynamicPerformance = null;

    protected UIProgressbarDynamic progressbarDynamicReliability = null;

    protected UIProgressbarDynamicCircleHour progressbarDynamicDurability = null;

    protected UIProgressbarDynamic progressbarDynamicDeprication = null;

    private static WindowMachineStateController instance = null;

    /// <summary>
    /// Each of these lazy properties fetches the bar component once from its background image and
    /// caches it in the matching field. ResetProgressbars reads three of those fields directly, so
    /// it depends on the properties having run before it.
    /// </summary>
    protected UIProgressbarDynamic ProgressbarDynamicPerformance
    {
        get
        {
            if (progressbarDynamicPerformance == null)
            {
                progressbarDynamicPerformance = performanceProgressBackground.GetComponent<UIProgressbarDynamic>();
            }
            return progressbarDynamicPerformance;
        }
    }

    protected UIProgressbarDynamic ProgressbarDynamicReliability
    {
        get
        {
            if (progressbarDynamicReliability == null)
            {
                progressbarDynamicReliability = reliabilityProgressBackground.GetComponent<UIProgressbarDynamic>();
            }
            return progressbarDynamicReliability;
        }
    }

    protected UIProgressbarDynamicCircleHour ProgressbarDynamicDurability
    {
        get
        {
            if (progressbarDynamicDurability == null)
            {
                progressbarDynamicDurability = durabilityProgressBackground.GetComponent<UIProgressbarDynamicCircleHour>();
            }
            return progressbarDynamicDurability;
        }
    }

    protected UIProgressbarDynamic ProgressbarDynamicDeprication
    {
        get
        {
            if (progressbarDynamicDeprication == null)
            {
                progressbarDynamicDeprication = depricationProgressBackground.GetComponent<UIProgressbarDynamic>();
            }
            return progressbarDynamicDeprication;
        }
    }

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also finds inactive objects, so the window is located even
    /// while hidden. The first match is cached in the static field.
    /// </summary>
    public static WindowMachineStateController Instance()
    {
        if (!instance)
        {
            instance = Resources.FindObjectsOfTypeAll<WindowMachineStateController>()[0];
            if (!instance)
            {
                Debug.LogError("MachineStateWindowController не найден");
            }
        }

        return instance;
    }

    /// <summary>
    /// Stops the machine sound and clears the binding. machineController becomes null, which stops
    /// Update from rebinding, and isActive becomes false, which lets the next ShowState proceed.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        SoundManager.Instance().StopMachineWorkSound();

        isActive = false;

        machineController = null;

        windowTileIniterMachineList = null;
    }

    /// <summary>
    /// The durability bar needs the machine state before the base class shows the window. Reset
    /// then restarts all four bars for the newly bound machine.
    /// </summary>
    protected override void ShowWindow(int _activeTabNum = 0)
    {
        ProgressbarDynamicDurability.MachineState = machineState;

        base.ShowWindow(_activeTabNum);

        ResetProgressbars();

        // A working machine plays its work sound with false. A machine whose repair is under way
        // plays with true. Any other status plays nothing.
        if (machineState.CurStatus == MachineState.Status.Work)
        {
            SoundManager.Instance().PlayMachineStateSound(machineDescription.kindOfMachine, false);
        }
        else if (machineState.IsRepaired)
        {
            SoundManager.Instance().PlayMachineStateSound(machineDescription.kindOfMachine, true);
        }

        isActive = true;
    }

    /// <summary>
    /// Caches the machine, its state and its description, then fills the icon and type text. It
    /// also shows the worker and engineer icons and salary buttons only for staff the machine
    /// actually has.
    /// </summary>
    public void InitFromMachineController(MachineController _machineController)
    {
        machineController = _machineController;

        machineState   = _machineController.MachineState;
        machineDescription = machineState.GetMachineDescription();

        // This must be set before UpdateControls below, or that call would skip every refresh.
        controllerIsInited = true;

        iconImage.sprite = Resources.Load<Sprite>(machineDescription.FullIconFileName());

        typeOfMachineText.text = machineDescription.tileTxt;
        
        workerState   = machineState.GetEmplState(ManState.ManType.Worker);
        engineerState = machineState.GetEmplState(ManState.ManType.Engineer);

        workerIconImage.gameObject  .SetActive( workerState   != null);
        paySalaryWorkerButton.gameObject.SetActive( workerState   != null);

        engineerIconImage.gameObject    .SetActive( engineerState != null);
        paySalaryEngineerButton.gameObject  .SetActive( engineerState != null);

        if(workerState != null)
        {
            workerIconImage.sprite = ResourceManager.Instance.GetSprite( workerState.ManDescription.FullIconFileName());
            workerIconImage.SetNativeSize();
            InitPaySalaryButton(workerState.ManDescription, paySalaryWorkerButton);
        }

        if(engineerState != null)
        {
            engineerIconImage.sprite = ResourceManager.Instance.GetSprite( engineerState.ManDescription.FullIconFileName());
            engineerIconImage.SetNativeSize();
            InitPaySalaryButton(engineerState.ManDescription, paySalaryEngineerButton);
        }

        // UpdateControls runs first, and the interactable states set after it take precedence over
        // any it set for the same buttons. Fast repair is allowed only while broken and not fully
        // degraded. Selling is allowed only while not broken.
        UpdateControls();
        UIManager.SetButtonInteractable(toStoreMachineButton, machineController.MachineState.CanBeSold());

        UIManager.SetButtonInteractable(fastRepaiMachineButton, machineState.IsBroken && !machineState.IsFullDegradation);
        
        UIManager.SetButtonInteractable(sellMachineButton, !machineState.IsBroken);
        UIManager.SetButtonInteractable(overhaulMachineRUBButton, !machineState.IsRepaired);
    }

    /// <summary>
    /// Builds the status line for a machine. With _withColor, labels are wrapped by
    /// UIManager.BuildTextColor using the hex colour strings given here, and the timer goes on a
    /// new line or is appended. Without it, the label and timer are joined on one line. Any status
    /// other than the three listed falls to the default branch.
    /// </summary>
    public static string GetMachineStateTxt(MachineState _machineState, bool _withColor = false)
    {
        string _result = string.Empty;
        switch (_machineState.CurStatus)
        {
            case MachineState.Status.Work:
                // If no active order matches the machine's OrderId, the time part stays empty and
                // only the label is shown.
                OrderActiveState activeState = OrderActiveState.Find(_machineState.OrderId);
                var workStr  = string.Empty;
                if (activeState != null)
                {
                    workStr = activeState.TimeLeftStrWithNoDays();
                }

                if (_withColor)
                {
                    _result = UIManager.BuildTextColor(LangManager.Translate("LBLY0582"), "0DEE0DFF", _withColor) + "\n" + workStr;
                }
                else
                {
                    _result = $"{LangManager.Translate("LBLY0582")}: {workStr}";
                }

                break;
            case MachineState.Status.Broke:
                if (_machineState.IsRepaired)
                {
                    // While a repair is in progress, the label is followed by the repair timer.
                    // Otherwise a single broken label is shown.
                    _result = _withColor ? (UIManager.BuildTextColor(LangManager.Translate("LBLY0583"), "FFB42FFF", _withColor) + _machineState.RepairCurrentTimeStr()) : UIManager.BuildTextColor($"{LangManager.Translate("LBLY0584")} {_machineState.RepairCurrentTimeStr()}", "FFB42FFF", _withColor);
                }
                else
                {
                    _result = UIManager.BuildTextColor(LangManager.Translate("LBLY0585"), "FFB42FFF", _withColor);
                }

                break;
            case MachineState.Status.FullDegradation:
                if (_machineState.IsRepaired)
                {
                    _result = _withColor ? (UIManager.BuildTextColor(LangManager.Translate("LBLY0583"), "FF5C5CFF", _withColor) + _machineState.RestoreCurrentTimeStr()) : UIManager.BuildTextColor($"{LangManager.Translate("LBLY0584")} {_machineState.RestoreCurrentTimeStr()}", "FF5C5CFF", _withColor);
                }
                else
                {
                    _result = UIManager.BuildTextColor(LangManager.Translate("LBLY0586"), "FF5C5CFF", _withColor);
                }

                break;
            default:
                // For an idle machine, a worker with unpaid salary (SalaryDebt above zero) selects
                // a different label. No worker, or no debt, gives the normal idle label.
                var worker = _machineState.GetEmplState(ManState.ManType.Worker);
                if (worker != null && worker.SalaryDebt > 0f)
                {
                    _result = LangManager.Translate("LBLY0587");
                }
                else
                {
                    _result = LangManager.Translate("LBLY0588");
                }

                break;
        }

        return _result;
    }

    /// <summary>
    /// Maps the current status to one of the inspector colours. Any status other than work, broken
    /// or full degradation gets blueColor. Color.white is only the initial value.
    /// </summary>
    protected Color GetStateTextColor()
    {
        Color _result = Color.white;
        switch (machineState.CurStatus)
        {
            case MachineState.Status.Work:
                _result = greenColor;
                break;
            case MachineState.Status.Broke:
                _result = lightRedColor;
                break;
            case MachineState.Status.FullDegradation:
                _result = redColor;
                break;
            default:
                _result = blueColor;
                break;
        }

        return _result;
    }

    /// <summary>
    /// The bounds are strict. For example, 50 gives Green, 65 and 80 give LightRed, and 80.5 gives
    /// Red. This method never returns None.
    /// </summary>
    protected ProgressLvl CalcProgressLvl(float _value)
    {
        ProgressLvl _result = ProgressLvl.None;
        if (_value > LIGHTRED_COLOR_PROGRESS_VALUE)
        {
            if (_value > RED_COLOR_PROGRESS_VALUE)
            {
                _result = ProgressLvl.Red;
            }
            else
            {
                _result = ProgressLvl.LightRed;
            }
        }
        else
        {
            _result = ProgressLvl.Green;
        }

        return _result;
    }

    /// <summary>
    /// These three lookups treat None and Green alike and fall back to the green assets or colour.
    /// </summary>
    public Sprite GetProgressBackgroundSpriteByLvl(ProgressLvl _lvl)
    {
        Sprite _result = null;
        switch (_lvl)
        {
            case ProgressLvl.Red:
                _result = progressRedBackgroundSprite;
                break;
            case ProgressLvl.LightRed:
                _result = progressLightRedBackgroundSprite;
                break;
            default:
                _result = progressGreenBackgroundSprite;
                break;
        }

        return _result;
    }

    public Sprite GetProgressFullSpriteByLvl(ProgressLvl _lvl)
    {
        Sprite _result = null;
        switch (_lvl)
        {
            case ProgressLvl.Red:
                _result = progressRedFullSprite;
                break;
            case ProgressLvl.LightRed:
                _result = progressLightRedFullSprite;
                break;
            default:
                _result = progressGreenFullSprite;
                break;
        }

        return _result;
    }

    public Color GetOutLineColorByProgressLvl(ProgressLvl _lvl)
    {
        Color _result = Color.white;
        switch (_lvl)
        {
            case ProgressLvl.Red:
                _result = redOutlineColor;
                break;
            case ProgressLvl.LightRed:
                _result = ligthRedOutlineColor;
                break;
            default:
                _result = greenOutlineColor;
                break;
        }

        return _result;
    }

    /// <summary>
    /// Truncates the value toward zero, so 99.7 gives "99%". Any value of 100 or more returns an
    /// empty string instead of a percentage.
    /// </summary>
    protected string BuildBoxPercentString(float _percentValue)
    {
        string _result = string.Empty;
        if (_percentValue < 100f)
        {
            _result = string.Format("{0}%", Singleton.Int2Str((int)_percentValue));
        }

        return _result;
    }

    /// <summary>
    /// The performance, reliability and durability fields are read directly, not through their
    /// properties. ShowState's order fills them first: UpdateControls in InitFromMachineController
    /// fills performance and reliability, and ShowWindow fills durability.
    /// </summary>
    protected void ResetProgressbars()
    {
        progressbarDynamicPerformance.ResetProgress();
        progressbarDynamicReliability.ResetProgress();
        progressbarDynamicDurability .ResetProgress();
        ProgressbarDynamicDeprication.ResetProgress();
    }

    /// <summary>
    /// Runs every frame from Update and once on each bind. Text and interactable values are
    /// compared first and written only when they differ, to avoid redundant UI writes.
    /// </summary>
    public void UpdateControls()
    {
        if (controllerIsInited)
        {
            string _machineStateTxt = GetMachineStateTxt(machineState);
            if (stateText.text != _machineStateTxt)
            {
                stateText.text = _machineStateTxt;
            }

            ProgressbarDynamicPerformance.FillAmount = machineState.PerformanceLvlPartOfOne();
            ProgressbarDynamicReliability.FillAmount = machineState.ReliabilityLvlPartOfOne();
            ProgressbarDynamicDurability .FillAmount = machineState.DurabilityLvlPartOfOne();

            bool _isActiveButtons = ImprovementButtonsIsActive();
            // Every improvement needs the machine to be not fully degraded and not already at its
            // maximum level. Performance also unlocks when improvements are merely unlocked, while
            // reliability and durability need improvements to be done.
            bool _isActiveImprovementPerformance = _isActiveButtons && !machineState.IsMaxPerformanceLvl() && (Singleton.Instance.gameDataManager.isMachineImprovementUnlocked || Singleton.Instance.gameDataManager.isMachineImprovementDone);
            bool _isActiveImprovementReliability = _isActiveButtons && !machineState.IsMaxReliabilityLvl() && Singleton.Instance.gameDataManager.isMachineImprovementDone;
            bool _isActiveImprovementDurability  = _isActiveButtons && !machineState.IsMaxDurabilityLvl () && Singleton.Instance.gameDataManager.isMachineImprovementDone;

            if (addPerformanceButton.interactable != _isActiveImprovementPerformance)
            {
                UIManager.SetButtonInteractable(addPerformanceButton, _isActiveImprovementPerformance);
            }

            if (addReliabilityButton.interactable != _isActiveImprovementReliability)
            {
                UIManager.SetButtonInteractable(addReliabilityButton, _isActiveImprovementReliability);
            }

            if (addDurabilityButton.interactable != _isActiveImprovementDurability)
            {
                UIManager.SetButtonInteractable(addDurabilityButton, _isActiveImprovementDurability);
            }

            ProgressbarDynamicDeprication.FillAmount = machineState.DegradationPartOfOne();

            // Button visibility and status colour are recomputed only when actionState changes. On
            // a fully degraded machine, this shows the overhaul and recovery buttons and hides
            // sell, store, repair and fast repair.
            if (lastMachineState != machineState.actionState)
            {
                stateText.color = GetStateTextColor();

                sellMachineButton.gameObject      .SetActive(!machineState.IsFullDegradation);
                toStoreMachineButton.gameObject   .SetActive(!machineState.IsBroken && !machineState.IsFullDegradation);

                repairMachineButton.gameObject.SetActive(machineState.IsBroken && !machineState.IsFullDegradation);
                fastRepaiMachineButton.gameObject.SetActive(!machineState.IsFullDegradation);

                overhaulMachineRUBButton.gameObject.SetActive(machineState.IsFullDegradation);
                recoveryButton.gameObject.SetActive(machineState.IsFullDegradation);
                overhaulMachineButton.gameObject.SetActive(machineState.IsFullDegradation);

                UIManager.SetButtonInteractable(fastRepaiMachineButton, machineState.IsBroken && !machineState.IsFullDegradation);

                lastMachineState = machineState.actionState;
            }

            // These checks run every frame while the matching button is visible.
            if (repairMachineButton.gameObject.activeSelf)
            {
                InfoCloudDialog.ShowRepaiMachineButtonInfo();
            }

            if (recoveryButton.gameObject.activeSelf)
            {
                InfoCloudDialog.ShowRecoveryMachineButtonInfo();
            }

            // While broken, repair can be pressed only if no repair is already under way.
            if (machineState.IsBroken)
            {
                UIManager.SetButtonInteractable(repairMachineButton, !machineState.IsRepaired);
            }

            if (machineSalesPrice != machineState.CalcSellPrice())
            {
                machineSalesPrice = machineState.CalcSellPrice();
                salesPriceText.text = Singleton.Float2StrInt(machineSalesPrice) + " " + Singleton.Currency.RUB.ToDescription();
            }

            // A salary button is enabled only while its employee has unpaid salary. The activeSelf
            // check skips staff the machine lacks.
            if (paySalaryWorkerButton.gameObject.activeSelf && workerState != null)
            {
                bool _hasSalaryDebt = workerState.HasSalaryDebt();
                if(paySalaryWorkerButton.interactable != _hasSalaryDebt)
                {
                    UIManager.SetButtonInteractable(paySalaryWorkerButton, _hasSalaryDebt);
                }
            }

            if (paySalaryEngineerButton.gameObject.activeSelf && engineerState != null)
            {
                bool _hasSalaryDebt = engineerState.HasSalaryDebt();
                if(paySalaryEngineerButton.interactable != _hasSalaryDebt)
                {
                    UIManager.SetButtonInteractable(paySalaryEngineerButton, _hasSalaryDebt);
                }
            }
        }
    }
    
    /// <summary>
    /// Button.spriteState is a struct, so it is copied, changed and assigned back. Editing the copy
    /// alone would not reach the button. Currencies other than Gold and RUB leave the button
    /// unchanged.
    /// </summary>
    protected void InitPaySalaryButton(ManDescription _manDescription, Button _button)
    {
        if(_manDescription.salaryCurrency == Singleton.Currency.Gold)
        {
            _button.image.sprite     = spritePaySalaryGoldEnable;

            var _spriteState = _button.spriteState;
            _spriteState.disabledSprite = spritePaySalaryGoldDisable;
            _spriteState.pressedSprite  = spritePaySalaryGoldPressed;
            _button.spriteState      = _spriteState;
        }
        else if(_manDescription.salaryCurrency == Singleton.Currency.RUB)
        {
            _button.image.sprite     = spritePaySalaryRubEnable;

            var _spriteState = _button.spriteState;
            _spriteState.disabledSprite = spritePaySalaryRubDisable;
            _spriteState.pressedSprite  = spritePaySalaryRubPressed;
            _button.spriteState      = _spriteState;
        }
    }

    /// <summary>
    /// Does nothing while the window is already open or when no controller is given. The order
    /// matters: reset lastMachineState, bind, then show. Binding must come before ShowWindow, which
    /// reads machineState.
    /// </summary>
    public void ShowState(MachineController _machineController, WindowTileIniterMachineList _windowTileIniter = null)
    {
        if (isActive)
        {
            return;
        }

        if (!_machineController)
        {
            return;
        }

        lastMachineState = -1;

        windowTileIniterMachineList = _windowTileIniter;

        InitFromMachineController(_machineController);

        ShowWindow(0);

        // The order hint appears only if it has not been shown yet, the player is at level 4 or
        // higher, and the machine has an order.
        if (Singleton.Instance.gameDataManager.machineWindowOrderHintShown == false && Singleton.Instance.gameDataManager.playerState.Lvl >= 4 &&
            _machineController.MachineState.OrderId != string.Empty)
        {
            InfoCloudDialog.ShowMachineWindowOrderHint();
        }
    }

    /// <summary>
    /// The controller is copied first because CloseWindow sets machineController to null before the
    /// move call.
    /// </summary>
    public void MoveMachine()
    {
        MachineController _machineController = machineController;

        try
        {
            // Closes the parent machine list with back2CurrentWorkshop forced to false, then
            // restores the flag. Any exception is only logged, so the move still happens.
            if (windowTileIniterMachineList && windowTileIniterMachineList.ParentWindowController)
            {
                bool _back2CurrentWorkshop = windowTileIniterMachineList.ParentWindowController.back2CurrentWorkshop;
                windowTileIniterMachineList.ParentWindowController.back2CurrentWorkshop = false;
                windowTileIniterMachineList.ParentWindowController.CloseWindow();
                windowTileIniterMachineList.ParentWindowController.back2CurrentWorkshop = _back2CurrentWorkshop;
            }
        }
        catch
        {
            Debug.Log("Ошибка закрытия окна списка станков при перемещении станка MoveMachine");
        }

        CloseWindow();

        Singleton.Instance.machineManager.MoveMachine(_machineController);
    }

    /// <summary>
    /// The translated text gets "{2}" appended, so the arguments fill price {0}, currency {1} and,
    /// if the machine has an order, a warning {2} (empty otherwise). The callback reads
    /// machineController at confirm time and closes the window only after selling, because
    /// CloseWindow nulls the field.
    /// </summary>
    public void SellMachine()
    {
        InfoActionDialogController.Instance().ShowDialog(
            string.Format(LangManager.Translate("LBLY0589") + "{2}", 
                machineController.MachineState.CalcSellPrice(), 
                Singleton.Currency.RUB.ToDescription(),
                machineController.MachineState.HasOrder ? LangManager.Translate("LBLY0590") : string.Empty),
            LangManager.Translate("LBLY0307"),
            LangManager.Translate("LBLY0308"), 
            delegate()
            {
                try
                {
                    if (windowTileIniterMachineList)
                    {
                        Singleton.Instance.uiManager.HideUITileByState(machineController.MachineState, "MACHINE_LIST_TABID");
                    }
                }
                catch
                {
                    Debug.LogError("Ошибка скрытия плитки окна списка станков SellMachine");
                }

                Singleton.Instance.machineManager.SellMachineFromWorkshop(machineController);
                CloseWindow();
            }
        );
    }

    /// <summary>
    /// If storing succeeds, the open list is rebuilt and the window closes. If it fails, a second
    /// dialog offers to close all windows and open the default window with the arguments 2 and 1.
    /// </summary>
    public void ToStoreMachine()
    {
        InfoActionDialogController.Instance().ShowDialog(
            LangManager.Translate("LBLY0591"),
            LangManager.Translate("LBLY0307"),
            LangManager.Translate("LBLY0308"),
            delegate
                {
                    if (Singleton.Instance.machineManager.ToStoreMachine(machineController))
                    {
                        try
                        {
                            if (windowTileIniterMachineList)
                            {
                                windowTileIniterMachineList.Init();
                            }
                        }
                        catch
                        {
                            Debug.LogError("Ошибка обновления плитки окна списка станков ToStoreMachine");
                        }

                        CloseWindow();
                    }
                    else
                    {
                        InfoActionDialogController.Instance().ShowDialog(
                            LangManager.Translate("LBLY0592"),
                            LangManager.Translate("LBLY0452"),
                        string.Empty,
                        delegate
                        {
                            UIManager.CloseAllWindows();
                            Singleton.Instance.uiManager.ShowDefaultWindow(2, 1);
                        });
                    }
                }
        );
    }

    public void RepairMachine()
    {
        machineState.RepairMachine();
    }

    /// <summary>
    /// UpdateControls runs first. The window then rebinds once per status change; that rebind calls
    /// UpdateControls again and resets the salary buttons and other controls to the new status.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        UpdateControls();
        
        if (machineController && lastMachineStatus != machineState.CurStatus)
        {
            InitFromMachineController(machineController);
            lastMachineStatus = machineState.CurStatus;
        }
    }

    /// <summary>
    /// Takes an int so it can be wired to a UI event. The value is cast to BoxType, and the box is
    /// cleared only when BoxIsFull reports it full.
    /// </summary>
    public void ClearMachineBox(int _boxType)
    {
        if (machineController.MachineState.BoxIsFull((MachineController.BoxType) _boxType))
        {
            machineController.ClearBox((MachineController.BoxType) _boxType);
        }
    }

    public void FastRepairMachine()
    {
        PayableServiceItemDescription.FastRepairMachineMEMessage(machineState);
    }

    public void OverhaulMachine()
    {
        PayableServiceItemDescription.OverhaulMachineMEMessage(machineState);
    }

    /// <summary>
    /// Both salary handlers repeat the debt check done for the button, so a click on a stale
    /// enabled button does nothing.
    /// </summary>
    public void OnClickPaySalaryWorker()
    {
        if(workerState != null && workerState.HasSalaryDebt())
        {
            workerState.PaySalary();
        }
    }

    public void OnClickPaySalaryEngineer()
    {
        if(engineerState != null && engineerState.HasSalaryDebt())
        {
            engineerState.PaySalary();
        }
    }

    public void AddPerformanceOnClick()
    {
        MainEngineerMessageWindowController.Instance.ShowMachineImprovementMessage(machineState, MachineImprovementDescription.ImprovementType.Performance);
    }

    public void AddReliabilityOnClick()
    {
        MainEngineerMessageWindowController.Instance.ShowMachineImprovementMessage(machineState, MachineImprovementDescription.ImprovementType.Reliability);
    }

    public void AddDurabilityOnClick()
    {
        MainEngineerMessageWindowController.Instance.ShowMachineImprovementMessage(machineState, MachineImprovementDescription.ImprovementType.Durability);
    }

    /// <summary>
    /// Used as a no-op callback for the detail clouds below.
    /// </summary>
    public void EmptyAction()
    {
    }

    /// <summary>
    /// The four detail handlers differ only in their text keys and the horizontal position of the
    /// cloud.
    /// </summary>
    public void DepricationDetailOnClick()
    {
        InfoCloudDialog.Instance.ShowDialog(LangManager.Translate("LBLY0593"), 
            LangManager.Translate("LBLY0594"), 
            new Vector2(-110f, 300f), 18, EmptyAction, 1f, true, 1f);
    }

    public void PerformanceDetailOnClick()
    {
        InfoCloudDialog.Instance.ShowDialog(LangManager.Translate("LBLY0595"), 
            LangManager.Translate("LBLY0596"),            
            new Vector2(30f, 300f), 18, EmptyAction, 1f, true, 1f);
    }

    public void ReliabilityDetailOnClick()
    {
        InfoCloudDialog.Instance.ShowDialog(LangManager.Translate("LBLY0597"), 
            LangManager.Translate("LBLY0598"),            
            new Vector2(175f, 300f), 18, EmptyAction, 1f, true, 1f);
    }

    public void DurabilityDetailOnClick()
    {
        InfoCloudDialog.Instance.ShowDialog(LangManager.Translate("LBLY0599"), 
            LangManager.Translate("LBLY0600"),            
            new Vector2(320f, 300f), 18, EmptyAction, 1f, true, 1f);
    }

    /// <summary>
    /// Shared gate for all three improvement buttons in UpdateControls.
    /// </summary>
    public bool ImprovementButtonsIsActive()
    {
        return !machineState.IsFullDegradation;
    }

    public void OverhaulMachineRUB()
    {
        PayableServiceItemDescription.OverhaulMachineRUBMEMessage(machineState);
    }

    /// <summary>
    /// With an order ID that matches no active order, nothing is shown. With no order ID, a message
    /// is shown instead.
    /// </summary>
    public void ShowOrderActiveState()
    {
        if (machineState.OrderId != string.Empty)
        {
            OrderActiveState orderActiveState = OrderActiveState.Find(machineState.OrderId);
            if (orderActiveState != null)
            {
                WindowOrdersInfoController.Instance().ShowOrderInfoWindowActive(orderActiveState);
            }
        }
        else
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0601"));
        }
    }

    /// <summary>
    /// Turns the alarm highlight on or off for the performance button and both improvement purchase
    /// buttons together.
    /// </summary>
    public void AlarmImproveButtonEdu(bool _value){
        UIManager.AlarmButton(addPerformanceButton, _value);
        UIManager.AlarmButton(buyImprovementRubButton, _value);
        UIManager.AlarmButton(buyImprovementGoldBigButton, _value);
    }

    /// <summary>
    /// None is the starting value of the three cached level fields. CalcProgressLvl returns only
    /// the other three values.
    /// </summary>
    public enum ProgressLvl
    {
        None,
        Green,
        LightRed,
        Red
    }
}
