using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picking the machines that are to do an order. In the interactive mode the free machines of the
/// order's types blink in the workshop, and each tap on one of them (MachineController.OnClick)
/// selects it; once every machine the order needs is selected, the order is taken. The auto mode
/// (buy everything for an order, take all ready orders) picks the machines itself.
/// While the mode runs, the men of the selected machines are kept for them
/// (ManState.Available4Order, ManState.CountServiceMachines).
/// </summary>
public class OrderSelectMode
{
    private static OrderSelectMode instance;

    protected bool isRunned = false;

    protected OrderDescription orderDescription = null;

    protected List<MachineState> selectedMachines = new List<MachineState>();

    // Станки, подсвеченные для выбора
    protected List<MachineState> candidateMachines = new List<MachineState>();

    // Открыт диалог с кнопкой отмены выбора
    protected bool dialogIsShown = false;

    public static OrderSelectMode Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new OrderSelectMode();
            }
            return instance;
        }
    }

    public bool IsRunned
    {
        get
        {
            return isRunned;
        }
    }

    public List<MachineState> SelectedMachines
    {
        get
        {
            return selectedMachines;
        }
    }

    public bool MachineIsSelected(MachineState _machineState)
    {
        return selectedMachines.Exists(x => x.SceneObjectId == _machineState.SceneObjectId);
    }

    /// <summary>
    /// Starts picking the machines of the order in the current workshop. With _autoMode they are
    /// picked without taps (see RunAutoMode). A cancel button stops the picking.
    /// </summary>
    public void Run(OrderDescription _orderDescription, bool _autoMode)
    {
        if (_autoMode)
        {
            RunAutoMode(_orderDescription, null, null, true);
            return;
        }

        Stop(true);

        orderDescription = _orderDescription;
        candidateMachines = _orderDescription.GetAvailableMachines();
        isRunned = true;

        SetSelectMode(candidateMachines, true);

        PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.SelectMachines4Order);
        // Коллайдеры станков остаются включенными, чтобы по ним можно было тапать
        OkCancelGlobalDialogController.Instance().ShowDialog(null,
            delegate { Stop(false); },
            PlayersTargetHintManager.GetHintText(PlayersTargetHintManager.HintType.SelectMachines4Order),
            false,
            true);
        dialogIsShown = true;
    }

    /// <summary>
    /// A tap on a blinking machine. Its men are brought up to the order's level at once; when no
    /// more machines of its type are needed, the rest of that type stop blinking, and when none
    /// at all are needed, the order is taken.
    /// </summary>
    public void SelectMachine(MachineState _machineState)
    {
        if (!isRunned || MachineIsSelected(_machineState) || CountNeeded(_machineState.typeOfMachine) <= 0)
        {
            return;
        }

        selectedMachines.Add(_machineState);
        _machineState.ReattachEmplsByLvl(orderDescription.NeedEmplsLvl());
        SoundManager.Instance().PlayChoiseMachine2Order();

        if (CountNeeded(_machineState.typeOfMachine) <= 0)
        {
            SetSelectMode(candidateMachines.FindAll(x => x.typeOfMachine == _machineState.typeOfMachine && !MachineIsSelected(x)), false);
        }

        bool allSelected = true;
        foreach (MachineDescription machineDescription in orderDescription.machineList.Keys)
        {
            allSelected = allSelected && CountNeeded(machineDescription.typeOfMachine) <= 0;
        }

        if (allSelected)
        {
            TakeOrder(orderDescription, selectedMachines, Singleton.Instance.workshopState);
        }
    }

    /// <summary>
    /// Takes the order with machines picked without the player: those of _machineIdList (the
    /// machines of the order's card) first, then any other free ones of the needed types, in
    /// _workshopState (null - the current workshop). False, with nothing taken, when there are not
    /// enough free machines, materials or men. _playSound: the machine-choice sound (taking all
    /// orders plays it once itself).
    /// </summary>
    public bool RunAutoMode(OrderDescription _orderDescription, WorkshopState _workshopState, List<string> _machineIdList, bool _playSound)
    {
        Stop(true);

        WorkshopState workshopState = _workshopState != null ? _workshopState : Singleton.Instance.workshopState;

        List<MachineState> machines = new List<MachineState>();
        foreach (MachineDescription machineDescription in _orderDescription.machineList.Keys)
        {
            List<MachineState> freeMachines = workshopState.machinesInsideList.FindAll(x =>
                x.typeOfMachine == machineDescription.typeOfMachine && x.IsAivailable4Order() && !machines.Contains(x));

            if (_machineIdList != null)
            {
                freeMachines.Sort((a, b) => _machineIdList.Contains(b.SceneObjectId).CompareTo(_machineIdList.Contains(a.SceneObjectId)));
            }

            int needed = _orderDescription.machineList[machineDescription];
            if (freeMachines.Count < needed)
            {
                return false;
            }
            machines.AddRange(freeMachines.GetRange(0, needed));
        }

        if (!_orderDescription.MaterialsIsAivailable())
        {
            return false;
        }

        foreach (ManDescription manDescription in _orderDescription.manList.Keys)
        {
            if (_orderDescription.CountManAvailable(manDescription, workshopState, true) < _orderDescription.GetNeededEmpls(manDescription.ManType))
            {
                return false;
            }
        }

        // Люди подбираются при запущенном режиме, чтобы одного рабочего не поставили на два станка
        orderDescription = _orderDescription;
        selectedMachines = machines;
        isRunned = true;

        // Станки текущего цеха подбирают людей через свои контроллеры
        WorkshopState reattachWorkshopState = workshopState.WorkshopId == Singleton.Instance.workshopState.WorkshopId ? null : workshopState;
        foreach (MachineState machineState in machines)
        {
            machineState.ReattachEmplsByLvl(_orderDescription.NeedEmplsLvl(), reattachWorkshopState);
        }

        if (_playSound)
        {
            SoundManager.Instance().PlayChoiseMachine2Order();
        }

        TakeOrder(_orderDescription, machines, workshopState);
        return true;
    }

    // Включает или выключает мигание станков, у которых есть объект в цехе
    protected static void SetSelectMode(List<MachineState> _machines, bool _enable)
    {
        foreach (MachineState machineState in _machines)
        {
            MachineController machineController = machineState.MachineController;
            if (machineController)
            {
                machineController.SelectMode(_enable);
            }
        }
    }

    // Сколько еще станков этого типа нужно заказу
    protected int CountNeeded(MachineDescription.TypeOfMachine _typeOfMachine)
    {
        int needed = 0;
        foreach (MachineDescription machineDescription in orderDescription.machineList.Keys)
        {
            if (machineDescription.typeOfMachine == _typeOfMachine)
            {
                needed += orderDescription.machineList[machineDescription];
            }
        }
        return needed - selectedMachines.FindAll(x => x.typeOfMachine == _typeOfMachine).Count;
    }

    /// <summary>
    /// The mode ends before the order is taken, so that the selected machines are no longer
    /// counted twice for their engineers once they carry the order.
    /// </summary>
    protected void TakeOrder(OrderDescription _orderDescription, List<MachineState> _machines, WorkshopState _workshopState)
    {
        Stop(true);
        Singleton.Instance.orderManager.TakeOrder(_orderDescription, _machines, _workshopState.WorkshopId);
    }

    /// <summary>
    /// Ends the mode: the machines not selected stop blinking (a selected one stopped on its tap).
    /// _closeDialog: the cancel button's dialog is still open (the button closes it itself).
    /// </summary>
    protected void Stop(bool _closeDialog)
    {
        SetSelectMode(candidateMachines.FindAll(x => !MachineIsSelected(x)), false);

        candidateMachines = new List<MachineState>();
        selectedMachines = new List<MachineState>();
        orderDescription = null;
        isRunned = false;

        if (dialogIsShown && _closeDialog && OkCancelGlobalDialogController.Instance().gameObject.activeSelf)
        {
            OkCancelGlobalDialogController.Instance().CloseWindow();
        }
        dialogIsShown = false;
    }
}
