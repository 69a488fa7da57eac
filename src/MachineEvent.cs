using System;

/// <summary>
/// Something that is to happen to a machine at a set point of an order's production time (a
/// breakdown, a status change at midnight). Kept in MachineState.eventList under that time and
/// saved with it.
/// </summary>
[Serializable]
public class MachineEvent
{
	protected MachineState.Status machineStatus;

	protected MachineState machineState;

	protected MachineEvent(MachineState.Status _machineStatus, MachineState _machineState)
	{
		machineStatus = _machineStatus;
		machineState = _machineState;
	}

	public static MachineEvent New(MachineState.Status _machineStatus, MachineState _machineState)
	{
		return new MachineEvent(_machineStatus, _machineState);
	}

	public MachineState.Status MachineStatus
	{
		get
		{
			return machineStatus;
		}
	}

	/// <summary>
	/// Stops the machine with the event's status, the machine itself being the cause; AddStopReason
	/// does what the status needs (breaks the machine, fills a box) and recalculates its status.
	/// </summary>
	public void DoEvent()
	{
		machineState.AddStopReason(MachineStopReason.New(machineState, machineStatus));
	}
}
