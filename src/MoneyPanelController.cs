/*
 * Shows the player's RUB and gold balances as numbers that count toward the real balances instead
 * of jumping. InitDefault snaps both displayed values to the real balances and draws them, as
 * Start does. Each frame Update moves each displayed value one step toward its real balance with
 * GetNextValue and redraws the texts only if either value changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyPanelController : MonoBehaviour
{
	public Text rubValueText;
	public Text goldValueText;

	/// <summary>
	/// Displayed values, which can lag behind the real balances while counting.
	/// </summary>
	protected double rubValue;
	protected double goldValue;

	public double RubValue
	{
		  get { return rubValue; }
		  set { rubValue = value; }
	}

	public double GoldValue
	{
		  get { return goldValue; }
		  set { goldValue = value; }
	}

	protected static MoneyPanelController instance;
	public static MoneyPanelController Instance
	{
		get
		{
			if (!instance)
			{
				// Includes inactive objects; the first match is cached.
				instance = Resources.FindObjectsOfTypeAll<MoneyPanelController>()[0];
			}
			return instance;
		}
	}

	//-----------------------------
	public int minIncValue                  = 1;							  //минимальная скорость приращения
	public float updateSpeedPercent         = 1.0f;							 //в процентах для определения скорости приращения первоначального значения и конченого
	public float updateSpeed                = 10f;							   //скорость приращения
	//-----------------------------

	void Start ()
	{
		InitDefault();
	}

	public void InitDefault()
	{
		// Both start at the current balances, so they do not count up on load.
		rubValue                = Singleton.Instance.gameDataManager.playerState.MoneyRUB;
		goldValue               = Singleton.Instance.gameDataManager.playerState.MoneyGold;
		UpdateTextControls();
	}

	public void UpdateTextControls()
	{
		rubValueText.text		= Singleton.Double2StrInt(rubValue);
		goldValueText.text		= Singleton.Double2StrInt(goldValue);
	}

	//---------------------------------
	//параметры формулы аппроксимации
	//*********************************
		protected double GetNextValue(double _curValue, double _targetValue)
		{
				double result                   = _curValue;
				double distation                = _curValue;
				if (result != _targetValue)
				{
						// Step base is updateSpeedPercent percent of the gap, truncated to int and
						// at least minIncValue; e.g. 1000 toward 6000 gives 50, then 50 x 10 x
						// 0.02 s = 10 per frame, shrinking with the gap.
						int increaseValue               = (int)(Mathf.Abs((float)(_curValue - _targetValue))/ 100 * updateSpeedPercent);
						if (increaseValue < minIncValue)
						{
								increaseValue = minIncValue;
						}
						if (_targetValue > result)
						{
								distation       = increaseValue * Time.deltaTime * updateSpeed;
							result += distation;
							// Clamped so the displayed value never overshoots the target.
							if (_targetValue < result)
							{
								result = _targetValue;
							}
						}
						else if (_targetValue < result)
						{
								distation = increaseValue * Time.deltaTime * updateSpeed;
								result -= distation;
							if (_targetValue > result)
							{
								result = _targetValue;
							}
						}
				}
				return result;
		}

	void Update ()
	{
			bool needUpdateTextControls = false;

        double next = GetNextValue(rubValue, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
		// Only a real change flags a redraw, so an idle panel leaves its texts alone.
		if (rubValue != next) { rubValue = next; needUpdateTextControls = true; }

        next = GetNextValue(goldValue, Singleton.Instance.gameDataManager.playerState.MoneyGold);
		if (goldValue != next) { goldValue = next; needUpdateTextControls = true; }
 
		if (needUpdateTextControls)
		{
				UpdateTextControls();
		}
	}
}
