using UnityEngine;

// Класс для квадрата очереди
public class MachineBoxController : IsoObject
{
    // Тип квадрата
    public MachineController.BoxType boxType;

    // Обработчик меню
    public override void OnTouchUp()
    {
        // Был клик на квадрат очереди 
        if (!IsPointerOverUIObject() && !IsMoveTouch())
        {
            // Taps that land on UI or are part of a drag are ignored, so only a real tap clears
            // the box.
            MachineController _machineController = gameObject.GetComponentInParent<MachineController>();
            if(_machineController)
            {
                _machineController.ClearBox(boxType);
            }
        }
        base.OnTouchUp();
    }

    // Нужна для того, чтобы обработчик сработал
    public override bool CreateEventTriggers()
    {
        return true;
    }

    protected override void Update()
    {
        base.Update();
    }
}
