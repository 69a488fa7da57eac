/*
 * Forwards pointer presses and releases on this object to the nearest MachineController, found on
 * this object or its parents. Start looks the controller up once and adds an EventTrigger with
 * PointerUp and PointerDown entries that call OnTouchUp and OnTouchDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Обработчик нажатия на станок
public class MachineClickHendler : MonoBehaviour
{
    // Контроллер станка
    protected MachineController machineController;

    // Нажатие на объект
    public void OnTouchDown()
    {
        // Without a MachineController in the hierarchy, touches are ignored.
        if(machineController)
        {
            machineController.OnTouchDown();
        }
    }

    // Отпускание объекта
    public void OnTouchUp()
    {
        if(machineController)
        {
            machineController.OnTouchUp();
        }
    }

	void Start()
	{
		machineController = gameObject.GetComponentInParent<MachineController>();
		
		// A new EventTrigger is added on every Start.
		EventTrigger _eventTrigger = gameObject.AddComponent<EventTrigger>();
		
		// Обработчик отпускания
		EventTrigger.Entry _entryOnPointerUp = new EventTrigger.Entry();
		_entryOnPointerUp.eventID = EventTriggerType.PointerUp;
		_entryOnPointerUp.callback.AddListener((e) => OnTouchUp());
		_eventTrigger.triggers.Add(_entryOnPointerUp);
		
		// Обработчик нажатия
		EventTrigger.Entry _entryOnPointerDown = new EventTrigger.Entry();
		_entryOnPointerDown.eventID = EventTriggerType.PointerDown;
		_entryOnPointerDown.callback.AddListener((e) => OnTouchDown());
		_eventTrigger.triggers.Add(_entryOnPointerDown);
	}

}
