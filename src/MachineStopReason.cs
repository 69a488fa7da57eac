using System;

/// <summary>
/// Why a machine doing an order stands still, and who caused it: the machine itself (broken, a
/// full box) or one of its employees (salary debt, left). Kept in MachineState.stopReasons and
/// saved with it.
/// </summary>
[Serializable]
public class MachineStopReason
{
	protected SceneObjectState reasonObject;

	protected MachineState.Status machineStatus;

	protected MachineStopReason(SceneObjectState _reasonObject, MachineState.Status _machineStatus)
	{
		reasonObject = _reasonObject;
		machineStatus = _machineStatus;
	}

	public static MachineStopReason New(SceneObjectState _reasonObject, MachineState.Status _machineStatus)
	{
		return new MachineStopReason(_reasonObject, _machineStatus);
	}

	public MachineState.Status MachineStatus
	{
		get
		{
			return machineStatus;
		}
	}

	public SceneObjectState ReasonObject
	{
		get
		{
			return reasonObject;
		}
	}

	/// <summary>
	/// Priority of the reason; MachineState.CalcNewStatus shows the highest one as the machine's
	/// status. The statuses are listed from the mildest to the gravest (a full box, salary debt, a
	/// man who left, a breakdown), so the status number is the priority.
	/// </summary>
	public int OrderByField
	{
		get
		{
			return (int)machineStatus;
		}
	}

	/// <summary>
	/// When an employee leaves, the reason is kept against the machine, since the man is gone;
	/// a newly attached man then clears it through DelStopReason(machine, EmplLeave).
	/// </summary>
	public void ResetReasonObject(MachineState _machineState)
	{
		reasonObject = _machineState;
	}
}
