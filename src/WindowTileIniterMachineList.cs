/*
 * List tile for one machine. Init casts sceneObjectState to MachineState and itemDescription to
 * MachineDescription, sets the icon and type text, records which workshop holds the machine, and
 * then draws the dynamic parts. Update redraws the performance, reliability, durability and
 * degradation bars and the status each frame, but only while the tile overlaps the screen
 * vertically. The recorded workshop id decides whether the machine counts as in storage, which
 * changes the status text, the manage caption and what the manage button does.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterMachineList : WindowTileIniter {
    /// <summary>
    /// Degradation at or above this share of one switches the bar to the alarm sprites: 0.9 shows
    /// alarm and 0.89 shows low.
    /// </summary>
    public const float DEGRADATION_ALARM_VALUE = 0.9f;

    public Image machineIcon;
    public Text typeOfMachineText;
    public Text workshopNumText;
    public Text statusText;
    public Image degradationProgressBackgroundImage;
    public Image degradationProgressFullImage;
    public Text degradationText;
    public Button manageButton;
    public Text manageButtonText;
    public Image performanceProgressFullImage;
    public Image reliabilityProgressFullImage;
    public Image durabilityProgressFullImage;

    public Color redColor;
    public Color orangeColor;
    public Color yellowColor;
    public Color blueColor;
    public Color greenColor;

    public Sprite degradationProgressLowBackgroundSprite;
    public Sprite degradationProgressLowFullSprite;
    public Sprite degradationProgressAlarmBackgroundSprite;
    public Sprite degradationProgressAlarmFullSprite;

    protected MachineState machineState;
    protected MachineDescription machineDescription;

    /// <summary>
    /// Ascending colour thresholds for CalcProgressColor; they are editable in the inspector, and
    /// the nested tests assume they stay in order.
    /// </summary>
    public float secondLimitValue = 0.2f;
    public float thirdLimitValue = 0.4f;
    public float fourthLimitValue = 0.6f;
    public float fifthLimitValue = 0.8f;

    /// <summary>
    /// Empty means no workshop contains the machine. Only WorkshopNumStr sets it, so it reflects
    /// the state at the last Init.
    /// </summary>
    protected string workshopId = string.Empty;

    public WindowTileIniterMachineList() {
    }

    public override void Init () {
        base.Init ();

        machineState = (MachineState)sceneObjectState;
        machineDescription = (MachineDescription)itemDescription;

        SetSpriteImage(machineIcon, machineDescription.FullIconFileName());
        typeOfMachineText.text = machineDescription.TileTxt();
        workshopNumText.text = WorkshopNumStr();

        UpdateDynamicDataView();
    }

    public string GetStatusText() {
        string _txt = string.Empty;
        // Storage status replaces the machine's own state text.
        if (MachineInStore()) {
            _txt = LangManager.Translate("LBLY0661");
        } else {
            _txt = WindowMachineStateController.GetMachineStateTxt(machineState, true);
        }
        return _txt;
    }

    public string GetManageButtonText() {
        string _txt = LangManager.Translate("LBLY0610");
        if (MachineInStore()) {
            _txt = LangManager.Translate("LBLY0630");
        }
        return _txt;
    }

    /// <summary>
    /// Reads workshopId, so the result is only meaningful after Init.
    /// </summary>
    public bool MachineInStore() {
        return (workshopId == string.Empty);
    }

    public void InitBoxIconView() {
    }

    public void InitDegradationInfoView() {
        degradationProgressFullImage.fillAmount = machineState.DegradationPartOfOne();
        // Text and sprites are assigned only when they differ, so per-frame redraws leave
        // unchanged elements alone.
        string _txt = Singleton.Int2PercentStr((int)machineState.DegradationPercent());
        if (degradationText.text != _txt) {
            degradationText.text = _txt;
        }

        if (machineState.DegradationPartOfOne() >= DEGRADATION_ALARM_VALUE) {
            if (degradationProgressBackgroundImage.sprite != degradationProgressAlarmBackgroundSprite) {
                degradationProgressBackgroundImage.sprite = degradationProgressAlarmBackgroundSprite;
            }

            if (degradationProgressFullImage.sprite != degradationProgressAlarmFullSprite) {
                degradationProgressFullImage.sprite = degradationProgressAlarmFullSprite;
            }
        } else {
            if (degradationProgressBackgroundImage.sprite != degradationProgressLowBackgroundSprite) {
                degradationProgressBackgroundImage.sprite = degradationProgressLowBackgroundSprite;
            }

            if (degradationProgressFullImage.sprite != degradationProgressLowFullSprite) {
                degradationProgressFullImage.sprite = degradationProgressLowFullSprite;
            }
        }
    }

    /// <summary>
    /// The bands are: up to 0.2 blue, above 0.2 to 0.4 green, above 0.4 to 0.6 yellow, above 0.6 to
    /// 0.8 orange, and above 0.8 red. For example, 0.5 gives yellow and exactly 0.4 gives green.
    /// Every branch assigns a colour, so white is never returned.
    /// </summary>
    public Color CalcProgressColor(float _value) {
        Color _color = Color.white;
        if (_value > secondLimitValue) {
            if (_value > thirdLimitValue) {
                if (_value > fourthLimitValue) {
                    if (_value > fifthLimitValue) {
                        _color = redColor;
                    } else {
                        _color = orangeColor;
                    }
                } else {
                    _color = yellowColor;
                }
            } else {
                _color = greenColor;
            }
        } else {
            _color = blueColor;
        }

        return _color;
    }

    public void InitImproveView() {
        performanceProgressFullImage.fillAmount = machineState.PerformanceLvlPartOfOne();
        // The colour is computed from the fill just set, so bar length and colour match.
        Color _newColor = CalcProgressColor(performanceProgressFullImage.fillAmount);
        if (performanceProgressFullImage.color != _newColor) {
            performanceProgressFullImage.color = _newColor;
        }

        reliabilityProgressFullImage.fillAmount = machineState.ReliabilityLvlPartOfOne();
        _newColor = CalcProgressColor(reliabilityProgressFullImage.fillAmount);
        if (reliabilityProgressFullImage.color != _newColor) {
            reliabilityProgressFullImage.color = _newColor;
        }

        durabilityProgressFullImage.fillAmount = machineState.DurabilityLvlPartOfOne();
        _newColor = CalcProgressColor(durabilityProgressFullImage.fillAmount);
        if (durabilityProgressFullImage.color != _newColor) {
            durabilityProgressFullImage.color = _newColor;
        }
    }

    public void InitStatusView() {
        string _txt = GetStatusText();
        if (statusText.text != _txt) {
            statusText.text = _txt;
        }
    }

    public void UpdateDynamicDataView() {
        InitBoxIconView();
        InitImproveView();
        InitDegradationInfoView();
        InitStatusView();
    }

    /// <summary>
    /// Returns the first workshop whose machine list contains this machine and also stores it in
    /// workshopId; the result is empty when none matches or machineState is null.
    /// </summary>
    protected string WorkshopNumStr() {
        workshopId = string.Empty;
        if (machineState != null) {
            foreach (WorkshopState _workshopState in Singleton.Instance.gameDataManager.workshopList) {
                if (_workshopState.machinesInsideList.Contains (machineState)) {
                    workshopId = _workshopState.WorkshopId;
                    break;
                }
            }
        }
        return workshopId;
    }

    protected override void Update () {
        // Tiles scrolled out vertically skip redrawing and catch up once they overlap the screen
        // again.
        if (InScreenV()) {
            UpdateDynamicDataView();
        }
    }

    /// <summary>
    /// If the machine is installed, switch to its workshop when needed, then show its state. If it
    /// is in storage, close this window and open the machine tab of the store window instead.
    /// </summary>
    public void ManageButtonOnClick() {
        if (workshopId != string.Empty) {
            if (workshopId != Singleton.Instance.workshopState.WorkshopId) {
                Singleton.Instance.gameManager.GoToWorkshop (workshopId, false);
            }

            WindowMachineStateController.Instance().ShowState(machineState.GetController<MachineController> (false), this);
        } else {
            if (ParentWindowController) {
                ParentWindowController.CloseWindow ();
            }
            Singleton.Instance.uiManager.ShowDefaultWindow ((int)WindowDefaultController.DefaultWindowType.Store, 1);
        }
    }

    public void ClearBoxOnClick() {
        machineState.ClearBoxWithCheck(true);
    }
}
