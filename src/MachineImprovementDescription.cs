/*
 * Represents one purchasable upgrade step for a single machine's performance, reliability or
 * durability. Construct builds the object and runs Init in a fixed order. InitValuesFromType reads
 * the machine's current level for the chosen type, the translated description template and the
 * per-level percents. InitValuesFromLvl then turns that level into price, experience reward and
 * the percent of the next step, and InitDescription fills the percent into the template. Buying
 * validates, charges the player and raises the matching level on the shared MachineState. The
 * static GetImprovmentPercentByLvl converts a level into a cumulative fraction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SeldavexStatic;

public class MachineImprovementDescription : ItemDescription {
	/// <summary>
	/// The member name is passed as the item id in the constructor; the EnumDisplayTxt key gives
	/// its display text.
	/// </summary>
	public enum ImprovementType {
		[EnumDisplayTxt("LBLY0189")]
		Performance, // производительность
		[EnumDisplayTxt("LBLY0190")] 
		Reliability, // надёжность
		[EnumDisplayTxt("LBLY0191")]
		Durability,  // износ
    }
	
	public const string RESOURCES_PATH_MACHINE_IMPROVEMENT = "MachineImprovement/"; 
	public const string IMPROVEMENT_ITEM_NAME = "DefaultImprovement";
	
	/// <summary>
	/// Percent added by each level; summed up to the level in GetImprovmentPercentByLvl.
	/// Performance and reliability share values; durability differs at levels 3 and 5.
	/// </summary>
	public const int IMP_VALUE_PERFORMANCE_LVL_1 = 5;
	public const int IMP_VALUE_PERFORMANCE_LVL_2 = 10;
	public const int IMP_VALUE_PERFORMANCE_LVL_3 = 20;
	public const int IMP_VALUE_PERFORMANCE_LVL_4 = 45;
	public const int IMP_VALUE_PERFORMANCE_LVL_5 = 75;

	public const int IMP_VALUE_RELIABILITY_LVL_1 = 5;
	public const int IMP_VALUE_RELIABILITY_LVL_2 = 10;
	public const int IMP_VALUE_RELIABILITY_LVL_3 = 20;
	public const int IMP_VALUE_RELIABILITY_LVL_4 = 45;
	public const int IMP_VALUE_RELIABILITY_LVL_5 = 75;

	public const int IMP_VALUE_DURABILITY_LVL_1 = 5;
	public const int IMP_VALUE_DURABILITY_LVL_2 = 10;
	public const int IMP_VALUE_DURABILITY_LVL_3 = 25;
	public const int IMP_VALUE_DURABILITY_LVL_4 = 45;
	public const int IMP_VALUE_DURABILITY_LVL_5 = 65;

	public const int MAX_IMPROVE_LVL = 5;
	
	/// <summary>
	/// The machine this offer upgrades; its levels are read at Init and raised by BuyMethod.
	/// </summary>
	protected MachineState machineState;
	protected ImprovementType improvementType;
	/// <summary>
	/// Level already owned for improvementType, possibly lowered by one through preCurrentLvl; the
	/// offer describes step currentLvl + 1.
	/// </summary>
	protected int currentLvl;
	protected float currentImprovementPercent;
	/// <summary>
	/// When true, InitValuesFromType lowers currentLvl by one, so the object describes the step
	/// below the machine's current level.
	/// </summary>
	protected bool preCurrentLvl;

	/// <summary>
	/// Filled by InitValuesFromType; InitValuesFromLvl passes one of them to GetPercentByLvl.
	/// </summary>
	protected float percentLvl_1 = 0;
	protected float percentLvl_2 = 0;
	protected float percentLvl_3 = 0;
	protected float percentLvl_4 = 0;
	protected float percentLvl_5 = 0;
	//==========================
	public float CurrentImprovementPercent { get { return currentImprovementPercent; } }
	/// <summary>
	/// Same value as a fraction, e.g. 20 becomes 0.2.
	/// </summary>
	public float CurrentImprovementPercentPartOfOne { get { return currentImprovementPercent / 100; } }

	//==========================
	protected MachineImprovementDescription(MachineState _machineState, ImprovementType _type, bool _preCurrentLvl = false) : 
		base(_type.ToString())
	{
		machineState = _machineState;
		improvementType = _type;
		preCurrentLvl = _preCurrentLvl;
	}

	//==========================
	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
	{
		// BuyMethod repeats the same validation, so any engineer message window is closed only
		// once the first check has passed.
		_button.onClick.AddListener(() => {
			if (Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0410")))
			{
			
				MainEngineerMessageWindowController.Instance.CloseIfActive();

				BuyMethod(_currency);
			}
		});
	}

	//===========================
	public override bool BuyMethod(Singleton.Currency _currency) 
	{ 
		if (!Singleton.Instance.gameManager.ValidateBuy(this, _currency, LangManager.Translate("LBLY0410")))
		{
			return false;
		}

		// Price and expUp were fixed at construction from the level at that time; the price is
		// passed negated.
		Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -this.PriceValue(_currency), this.expUp, true);
		
		// Only the machine's level changes; this object's currentLvl, price and text stay as
		// built, so a fresh Construct call is needed to show the next step.
		switch (improvementType)
		{
		case ImprovementType.Performance:
			machineState.AddPerformanceLvl();
			break;
		case ImprovementType.Reliability:
			machineState.AddReliabilityLvl();
			break;
		case ImprovementType.Durability:
			machineState.AddDurabilityLvl();
			break;
		}
		
		SoundManager.Instance().PlayMachineImprovement();

		// Completes the tutorial target for improving a machine only while that target is active.
		if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduMachineImprove))
		{
			PlayersTargetState.TargetSetDone(PlayersTargetState.TargetType.EduMachineImprove);
		}
		
		return true; 
	}
	
	//===========================
	public override string ResourcesPath()
	{
		return RESOURCES_PATH_MACHINE_IMPROVEMENT;
	}
	
	//===========================
	protected void Init()
	{ 
		InitValuesFromType();
		InitValuesFromLvl();
		InitDescription();
	}
	
	//===========================
	protected void InitDescription()
	{
		// Replaces the {0} placeholder in the translated template, so it must run once, on the raw
		// template.
		this.description = String.Format(this.description, currentImprovementPercent);
	}

	/// <summary>
	/// Метод получения процента для улучшения по лвлу(calc real % by lvl)
	/// </summary>
	/// <param name="_lvl">Level</param>
	/// <param name="_percentValue">Percent value</param>
	/// <param name="_nextLvl">If true - add 1 to level</param>
	/// <returns></returns>
	public float GetPercentByLvl(int _lvl, float _percentValue, bool _nextLvl = false)
	{
		float _rezPercent = 0f;

		if (_nextLvl)
		{
			_lvl++;
		}

		if (this.improvementType == ImprovementType.Durability)
		{
			if (_lvl >= 1)
			{
				_rezPercent += IMP_VALUE_DURABILITY_LVL_1;
			}
			if (_lvl >= 2)
			{
				_rezPercent += IMP_VALUE_DURABILITY_LVL_2;
			}
			if (_lvl >= 3)
			{
				_rezPercent += IMP_VALUE_DURABILITY_LVL_3;
			}
			if (_lvl >= 4)
			{
				_rezPercent += IMP_VALUE_DURABILITY_LVL_4;
			}
			if (_lvl >= 5)
			{
				_rezPercent += IMP_VALUE_DURABILITY_LVL_5;
			}
		}
		else
		{
			_rezPercent = _percentValue;
		}

		return _rezPercent;
	}
	
	//===========================
	protected void InitValuesFromLvl()
	{
		float _priceFactor = 1;
		
		// сделано по последней таблице расчета
		switch(currentLvl)
		{
			case 0:
				{
					_priceFactor = 0.05f;
					expUp = 1;
					this.currentImprovementPercent = this.GetPercentByLvl(this.currentLvl, this.percentLvl_1, true);
				}
				break;
			case 1:
				{
					_priceFactor = 0.15f;
					expUp = 2;
					this.currentImprovementPercent = this.GetPercentByLvl(this.currentLvl, this.percentLvl_2, true);
				}

                break;
			case 2:
				{
					_priceFactor = 0.3f;
					expUp = 5;
					this.currentImprovementPercent = this.GetPercentByLvl(this.currentLvl, this.percentLvl_3, true);
				}

				break;
			case 3:
				{
					_priceFactor = 0.6f;
					expUp = 10;
					this.currentImprovementPercent = this.GetPercentByLvl(this.currentLvl, this.percentLvl_4, true);
				}

				break;
			case 4:
				{
					_priceFactor = 1f;
					expUp = 30;
					this.currentImprovementPercent = this.GetPercentByLvl(this.currentLvl, this.percentLvl_5, true);
				}
				break;
		};

		// The RUB price is a share of the machine's RUB price, scaled by the stock factor and
		// rounded down to a multiple of 100, with 100 as a floor. Example: 50000 at level 1 gives
		// 50000 * 0.15 = 7500, and with a factor of 1 it stays 7500. At level 4 and beyond, or if
		// the machine has no RUB price, it is 0, leaving gold as the only price.
		if ((machineState.ItemDescription.priceRUB > 0) && (currentLvl < 4))
		{
			priceRUB = (int)((float)machineState.ItemDescription.priceRUB * _priceFactor);
			priceRUB *= StockManager.Instance.ImproveMachinePriceRubFactor;
			priceRUB = priceRUB - (priceRUB % 100);
			
			if (priceRUB < 100)
			{
				priceRUB = 100;
			}
		}
		else
		{
			priceRUB = 0;
		}

		// The gold price is the machine's gold price times the factor and the stock factor,
		// truncated, with 1 as the minimum. For example, 40 gold at level 0 gives 40 * 0.05 = 2.
		priceGold = (int)((float)machineState.ItemDescription.priceGold * _priceFactor * StockManager.Instance.ImproveMachinePriceGoldFactor);
		
		if (priceGold < 1)
		{
			priceGold = 1;
		}
	}
	
	//===========================
	protected void InitValuesFromType()
	{
		switch (improvementType)
		{
			case ImprovementType.Performance:
				currentLvl = machineState.PerformanceLvl;
				description = LangManager.Translate("LBLY0411");

				percentLvl_1 = IMP_VALUE_PERFORMANCE_LVL_1;
				percentLvl_2 = IMP_VALUE_PERFORMANCE_LVL_2;
				percentLvl_3 = IMP_VALUE_PERFORMANCE_LVL_3;
				percentLvl_4 = IMP_VALUE_PERFORMANCE_LVL_4;
				percentLvl_5 = IMP_VALUE_PERFORMANCE_LVL_5;
				break;

			case ImprovementType.Reliability:
				currentLvl = machineState.ReliabilityLvl;
				description = LangManager.Translate("LBLY0412");

				percentLvl_1 = IMP_VALUE_RELIABILITY_LVL_1;
				percentLvl_2 = IMP_VALUE_RELIABILITY_LVL_2;
				percentLvl_3 = IMP_VALUE_RELIABILITY_LVL_3;
				percentLvl_4 = IMP_VALUE_RELIABILITY_LVL_4;
				percentLvl_5 = IMP_VALUE_RELIABILITY_LVL_5;
				break;

			case ImprovementType.Durability:
				currentLvl = machineState.DurabilityLvl;
				description = LangManager.Translate("LBLY0413");

				percentLvl_1 = IMP_VALUE_DURABILITY_LVL_1;
				percentLvl_2 = IMP_VALUE_DURABILITY_LVL_2;
				percentLvl_3 = IMP_VALUE_DURABILITY_LVL_3;
				percentLvl_4 = IMP_VALUE_DURABILITY_LVL_4;
				percentLvl_5 = IMP_VALUE_DURABILITY_LVL_5;
				break;
		}
		
		// At level 0 this yields -1, which the level switch in InitValuesFromLvl does not handle.
		if (preCurrentLvl)
			currentLvl--;
	}
	
	//===========================
	public static MachineImprovementDescription Construct(MachineState _machineState, ImprovementType _type, bool _preCurrentLvl = false)
	{
		MachineImprovementDescription newMachineImprovementDescription = new MachineImprovementDescription(_machineState, _type, _preCurrentLvl);
		newMachineImprovementDescription.Init();
		
		return newMachineImprovementDescription;
	}

	//===========================
	public override bool IsAvailable() { return base.IsAvailable() && this.currentLvl < Singleton.Instance.gameDataManager.factoryState.MaxMachineImproveLvl(); }
	
	//===========================
	public override string Name()
	{
		string ret = String.Empty;
		// The rank shown is the step being bought: owned level 2 is shown as 3.
		int _currentLvlRank = currentLvl + 1;
		
		switch (improvementType)
		{
			case ImprovementType.Performance:
				ret = String.Format("{0} {1}{2}", LangManager.Translate("LBLY0414"), _currentLvlRank, LangManager.Translate("LBLY0417"));
			break;
			case ImprovementType.Reliability:
				ret = String.Format("{0} {1}{2}", LangManager.Translate("LBLY0415"), _currentLvlRank, LangManager.Translate("LBLY0417"));
			break;
			case ImprovementType.Durability:
				ret = String.Format("{0} {1}{2}", LangManager.Translate("LBLY0416"), _currentLvlRank, LangManager.Translate("LBLY0417"));
			break;
		}

		return ret;
	}

	public override bool ScaleIcon() { return false; }

	/// <summary>
	/// Unlike GetPercentByLvl, this sums the constants for every type and returns a fraction.
	/// Performance level 3 gives (20 + 10 + 5) / 100 = 0.35. Level 0 gives 0, and any level above 5
	/// counts as 5.
	/// </summary>
	public static float GetImprovmentPercentByLvl(ImprovementType _improvementType, int _lvl)
	{
		float _rezPercent = 0f;

		switch(_improvementType)
		{
			case ImprovementType.Performance:
				{
					if(_lvl >= 5)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_PERFORMANCE_LVL_5;
					}
					if (_lvl >= 4)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_PERFORMANCE_LVL_4;
					}
					if (_lvl >= 3)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_PERFORMANCE_LVL_3;
					}
					if (_lvl >= 2)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_PERFORMANCE_LVL_2;
					}
					if (_lvl >= 1)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_PERFORMANCE_LVL_1;
					}
				}
				break;

			case ImprovementType.Reliability:
				{
					if (_lvl >= 5)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_RELIABILITY_LVL_5;
					}
					if (_lvl >= 4)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_RELIABILITY_LVL_4;
					}
					if (_lvl >= 3)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_RELIABILITY_LVL_3;
					}
					if (_lvl >= 2)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_RELIABILITY_LVL_2;
					}
					if (_lvl >= 1)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_RELIABILITY_LVL_1;
					}
				}
				break;
			case ImprovementType.Durability:
				{
					if (_lvl >= 5)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_DURABILITY_LVL_5;
					}
					if (_lvl >= 4)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_DURABILITY_LVL_4;
					}
					if (_lvl >= 3)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_DURABILITY_LVL_3;
					}
					if (_lvl >= 2)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_DURABILITY_LVL_2;
					}
					if (_lvl >= 1)
					{
						_rezPercent += MachineImprovementDescription.IMP_VALUE_DURABILITY_LVL_1;
					}
				}
				break;
		}

		if (_rezPercent > 0)
		{
			_rezPercent /= 100f;
		}

		return _rezPercent;
	}
}
