/*
 * Experience bar whose text shows current over required experience, where current is the animated
 * fraction times ExpValue4Lvl, rounded up. Setting ExpValue4Lvl refreshes the controls at once.
 * Decreases snap instantly and only increases animate.
 */
using UnityEngine;

public class UIProgressbarDynamicSimpleExp : UIProgressbarDynamicSimple
{
	protected float expValue4Lvl;

	protected bool controlsWereUpdated;

	public float ExpValue4Lvl
	{
		get
		{
			return this.expValue4Lvl;
		}
		set
		{
			this.expValue4Lvl = value;
			this.UpdateControls();
		}
	}

	public int ExpValueCur
	{
		get
		{
			// Rounds up, e.g. 0.333 of 300 gives 99.9 and shows 100.
			return Mathf.CeilToInt(this.currentAmount * this.expValue4Lvl);
		}
	}

	protected override void Start()
	{
	}

	protected override string BuildPercentString(float _percentValue)
	{
		return string.Format("{0}/{1}", this.ExpValueCur, (int)this.expValue4Lvl);
	}

	protected override void Update()
	{
		// Snapping down first leaves no downward gap, so the base Update only ever animates
		// upward.
		if (this.currentAmount > this.fillAmount)
		{
			this.currentAmount = this.fillAmount;
			this.UpdateControls();
		}
		base.Update();
	}
}
