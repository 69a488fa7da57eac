/*
 * Circle bar whose label shows an hour count derived from the assigned MachineState's LifeTime
 * instead of a percent. MachineState has to be set before any text is built.
 */
using UnityEngine;

public class UIProgressbarDynamicCircleHour : UIProgressbarDynamicCircle
{
	protected MachineState machineState;

	public MachineState MachineState
	{
		get
		{
			return this.machineState;
		}
		set
		{
			this.machineState = value;
		}
	}

	protected override string BuildPercentString(float _percentValue)
	{
		string result = string.Empty;
		float shownFraction = _percentValue / 100f;
		float lifeTimeHours = (float)(this.machineState.LifeTime() / 3600);
		int hours = 0;
		if (this.fillAmount != 0f)
		{
			// LifeTime is divided by 3600 in integer math, then scaled by the shown-to-target
			// ratio. For example, 10 hours with 0.3 shown of a 0.6 target gives 5. When the target
			// is zero, the full hour count is shown.
			hours = Mathf.RoundToInt(lifeTimeHours * shownFraction / this.fillAmount);
		}
		else
		{
			hours = Mathf.RoundToInt(lifeTimeHours);
		}
		result = string.Format("{0}{1}", hours, LangManager.Translate("LBLY0447"));
		return result;
	}
}
