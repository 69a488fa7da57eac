/*
 * Animated fill bar. Callers set FillAmount as the target fraction from 0 to 1, and each Update
 * moves currentAmount toward it through GetNextValue; UpdateControls then refreshes the fill image
 * and percent text. CalcProgressLvl buckets the percent against secondLimitValue and
 * thirdLimitValue, and InitViewByLvl swaps sprites and outline or text colors only when that
 * bucket changes. reverseLvls mirrors the mapping so the first sprites and color go with the
 * highest bucket. Subclasses override the bucketing, the per-bucket view and the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressbarDynamic : MonoBehaviour
{
	public enum ProgressLvl
	{
		None,
		First,
		Second,
		Third,
		Fourth,
		Fifth
	}

	public Image backgroundImage;

	public Image fullImage;

	public Text percentText;

	public Sprite firstLimitBackgroundSprite;

	public Sprite firstLimitFullSprite;
	
	public Sprite secondLimitBackgroundSprite;

	public Sprite secondLimitFullSprite;

	public Sprite thirdLimitBackgroundSprite;

	public Sprite thirdLimitFullSprite;

	public Color firstLimitColor;

	public Color secondLimitColor;

	public Color thirdLimitColor;

	public Outline percentTextOutline;

	/// <summary>
	/// Thresholds on the 0-100 scale, compared against currentAmount times 100.
	/// </summary>
	public float secondLimitValue = 50f;
	
	public float thirdLimitValue = 80f;
	
	public string fullText = string.Empty;

	/// <summary>
	/// Bucket last applied by UpdateControls; None makes the next UpdateControls apply a bucket.
	/// </summary>
	protected UIProgressbarDynamic.ProgressLvl currentLvl;

	/// <summary>
	/// Floor on the step size before it is scaled by deltaTime and updateSpeed, so small gaps still
	/// close.
	/// </summary>
	public float minIncValue = 0.01f;

	public float updateSpeedPercent = 15f;

	public float updateSpeed = 10f;

	/// <summary>
	/// Target fraction set by callers; currentAmount is the animated fraction actually shown in the
	/// image.
	/// </summary>
	protected float fillAmount;

	protected float currentAmount;

	public bool reverseLvls;

	public bool changeTextColor;

	public bool ceilPercent;

	public float FillAmount
	{
		get
		{
			return this.fillAmount;
		}
		set
		{
			this.fillAmount = value;
		}
	}

	/// <summary>
	/// Values at or below secondLimitValue give First, values above it give Second, and values
	/// above thirdLimitValue give Third. With the defaults, 50 gives First, 65 gives Second and 81
	/// gives Third. None is never returned.
	/// </summary>
	protected virtual UIProgressbarDynamic.ProgressLvl CalcProgressLvl(float _value)
	{
		UIProgressbarDynamic.ProgressLvl result = UIProgressbarDynamic.ProgressLvl.None;
		if (_value > this.secondLimitValue)
		{
			if (_value > this.thirdLimitValue)
			{
				result = UIProgressbarDynamic.ProgressLvl.Third;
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
	/// With reverseLvls, Third takes the first sprite and First or None takes the third; Second is
	/// the same in both orders.
	/// </summary>
	public Sprite GetProgressBackgroundSpriteByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		Sprite result = null;
		if (this.reverseLvls)
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.firstLimitBackgroundSprite;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitBackgroundSprite;
					break;
				default:
					result = this.thirdLimitBackgroundSprite;
					break;
			}
		}
		else
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.thirdLimitBackgroundSprite;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitBackgroundSprite;
					break;
				default:
					result = this.firstLimitBackgroundSprite;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Same mapping as the background lookup, applied to the fill image's sprites.
	/// </summary>
	public Sprite GetProgressFullSpriteByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		Sprite result = null;
		if (this.reverseLvls)
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.firstLimitFullSprite;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitFullSprite;
					break;
				default:
					result = this.thirdLimitFullSprite;
					break;
			}
		}
		else
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.thirdLimitFullSprite;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitFullSprite;
					break;
				default:
					result = this.firstLimitFullSprite;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Same mapping again; the result colors the outline and, when changeTextColor is set, the
	/// text.
	/// </summary>
	public Color GetOutLineColorByProgressLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		Color result = Color.white;
		if (this.reverseLvls)
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.firstLimitColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitColor;
					break;
				default:
					result = this.thirdLimitColor;
					break;
			}
		}
		else
		{
			switch (_lvl)
			{
				case UIProgressbarDynamic.ProgressLvl.Third:
					result = this.thirdLimitColor;
					break;
				case UIProgressbarDynamic.ProgressLvl.Second:
					result = this.secondLimitColor;
					break;
				default:
					result = this.firstLimitColor;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// With ceilPercent, 42.1 becomes 43%; without it, the cast truncates to 42%. A non-empty
	/// fullText replaces the number from 100 upward.
	/// </summary>
	protected virtual string BuildPercentString(float _percentValue)
	{
		string text = string.Empty;
		if (this.ceilPercent)
		{
			text = string.Format("{0}%", Singleton.Int2Str(Mathf.CeilToInt(_percentValue)));
		}
		else
		{
			text = string.Format("{0}%", Singleton.Int2Str((int)_percentValue));
		}
		if (this.fullText != string.Empty && _percentValue >= 100f)
		{
			text = this.fullText;
		}
		return text;
	}

	/// <summary>
	/// The step is updateSpeedPercent percent of the remaining gap, at least minIncValue, times
	/// deltaTime and updateSpeed, and it is clamped so it never overshoots. With the defaults, a
	/// gap of 0.5 gives a step of 0.075, so at deltaTime 0.02 the value moves 0.015 this frame.
	/// </summary>
	protected float GetNextValue(float _curValue, float _targetValue)
	{
		float result = _curValue;
		if (result != _targetValue)
		{
			float num = Mathf.Abs(_curValue - _targetValue) / 100f * this.updateSpeedPercent;
			if (num < this.minIncValue)
			{
				num = this.minIncValue;
			}
			if (_targetValue > result)
			{
				result += num * Time.deltaTime * this.updateSpeed;
				if (_targetValue < result)
				{
					result = _targetValue;
				}
			}
			else if (_targetValue < result)
			{
				result -= num * Time.deltaTime * this.updateSpeed;
				if (_targetValue > result)
				{
					result = _targetValue;
				}
			}
		}
		return result;
	}

	public float CurrentAmountPercent
	{
		get
		{
			return this.currentAmount * 100f;
		}
	}

	/// <summary>
	/// Snaps the shown amount to zero at once and applies the First look and text. currentLvl is
	/// left at None so the next UpdateControls reapplies a bucket. The target fillAmount is not
	/// reset, so Update animates back toward it.
	/// </summary>
	public void ResetProgress()
	{
		this.currentAmount = 0f;
		this.currentLvl = UIProgressbarDynamic.ProgressLvl.None;
		this.InitViewByLvl(UIProgressbarDynamic.ProgressLvl.First);
		this.InitView();
	}

	protected virtual void InitViewByLvl(UIProgressbarDynamic.ProgressLvl _lvl)
	{
		this.backgroundImage.sprite = this.GetProgressBackgroundSpriteByLvl(_lvl);
		this.fullImage.sprite = this.GetProgressFullSpriteByLvl(_lvl);
		if (this.percentTextOutline)
		{
			this.percentTextOutline.effectColor = this.GetOutLineColorByProgressLvl(_lvl);
		}
		if (this.percentText && this.changeTextColor)
		{
			this.percentText.color = this.GetOutLineColorByProgressLvl(_lvl);
		}
	}

	protected void InitView()
	{
		if (this.percentText)
		{
			this.percentText.text = this.BuildPercentString(this.CurrentAmountPercent);
		}
		this.fullImage.fillAmount = this.currentAmount;
	}

	/// <summary>
	/// Text and fill update on every call; sprites and colors change only when the bucket changes.
	/// </summary>
	public void UpdateControls()
	{
		this.InitView();
		if (this.currentLvl != this.CalcProgressLvl(this.CurrentAmountPercent))
		{
			this.currentLvl = this.CalcProgressLvl(this.CurrentAmountPercent);
			this.InitViewByLvl(this.currentLvl);
		}
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Does nothing once currentAmount has reached the target.
	/// </summary>
	protected virtual void Update()
	{
		float num = this.GetNextValue(this.currentAmount, this.fillAmount);
		if (this.currentAmount != num)
		{
			this.currentAmount = num;
			this.UpdateControls();
		}
	}
}
