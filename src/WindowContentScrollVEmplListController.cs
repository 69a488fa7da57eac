/*
 * Enables the bottom button only when the base check passes and some employee has a positive
 * SalaryDebt.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowContentScrollVEmplListController : WindowTabContentScrollV
{
	public override bool BotButtonEnable ()
	{
		bool result = base.BotButtonEnable ();
		result = result && Singleton.Instance.hrManager.GetEmpsList ().Exists (x => x.SalaryDebt > 0.0f);
		return result;
	}
}
