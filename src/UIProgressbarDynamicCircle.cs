/*
 * Five-bucket variant of the dynamic bar that tints the fill image instead of swapping sprites.
 * CalcProgressLvl adds fourthLimitValue and fifthLimitValue above the base thresholds.
 * InitViewByLvl colors fullImage by bucket and skips the base sprite and outline setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressbarDynamicCircle : UIProgressbarDynamic
{
	public Color redColor;

	public Color orangeColor;

	public Color yellowColor;

	public Color blueColor;

	public Color greenColor;

	/// <summary>
	/// These are checked only after thirdLimitValue is passed. With the base default of 80 for
	/// third, a value of 85 already exceeds the fourth limit of 75 and lands in Fourth, so Third is
	/// reached only when the fourth limit is above the third.
	/// </summary>
	public float fourthLimitValue = 75f;

	public float fifthLimitValue = 90f;

	protected override UIProgressbarDynamic.ProgressLvl CalcProgressLvl(float _value)
	{
		UIProgressbarDynamic.ProgressLvl result = UIProgressbarDynamic.ProgressLvl.None;
		if (_value > this.secondLimitValue)
		{
			if (_value > this.thirdLimitValue)
			{
				if (_value > this.fourthLimitValue)
				{
					if (_value > this.fifthLimitValue)
					{
						result = UIProgressbarDynamic.ProgressLvl.Fifth;
					}
					else
					{
						result = UIProgressbarDynamic.ProgressLvl.Fourth;
					}
				}
				else
				{
					result = UIProgressbarDynamic.ProgressLvl.Third;
				}
			}
			else
			{
				result = UIProgressbarDynamic.ProgressLvl.Second;
			}
		}
		else
		{
			result = UIProgressbarDynamic.ProgressLvl.First;
		}
		return result;
	}

	/// <summary>
	/// In normal order the colors run blue, green, yellow, orange, red from First to Fifth;
	/// reverseLvls runs them the other way. None falls to the default branch, which is red normally
	/// and blue when reversed.
	/// </summary>
	public Color GetColorByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		Color result = Color.white;
		if (this.reverseLvls)
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.First:
					result = this.redColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.orangeColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.yellowColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Fourth:
					result = this.greenColor;
					break;
				default:
					result = this.blueColor;
					break;
			}
		}
		else
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.First:
					result = this.blueColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.greenColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.yellowColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Fourth:
					result = this.orangeColor;
					break;
				default:
					result = this.redColor;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// The color is written only when it differs from the current one.
	/// </summary>
	protected override void InitViewByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		Color colorByLvl = this.GetColorByLvl(_lvl);
		if (this.fullImage.color != colorByLvl)
		{
			this.fullImage.color = colorByLvl;
		}
	}
}
