/// <summary>
/// Dynamic bar with one fixed bucket and no sprite or color changes, so only the fill and text ever
/// update.
/// </summary>
public class UIProgressbarDynamicSimple : UIProgressbarDynamic
{
	protected override UIProgressbarDynamic.ProgressLvl CalcProgressLvl(float _value)
	{
		return UIProgressbarDynamic.ProgressLvl.First;
	}

	protected override void InitViewByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
	}
}
