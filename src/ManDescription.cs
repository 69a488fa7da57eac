/*
 * Describes one hireable employee type at one level: efficiency, defect rate, repair speed, the
 * experience needed for the next level, and the salary currency. The item id is the type name
 * followed by the level, and the static Find methods look such ids up in the singleton's employee
 * list. A shop click compares the prorated advance salary with the player's money. If the player
 * can pay, BuyMethod opens a confirmation dialog whose action asks the HR manager to recruit.
 */
using System;
using UnityEngine;
using SeldavexStatic;
using UnityEngine.Events;
using UnityEngine.UI;

using MyScrollViewLib2;

// Описание сотрудника
public class ManDescription : ItemDescription {
	public const string RESOURCES_PATH_MAN_ICONS = "ManIcons/"; 
	public const float REPAIR_SPEED_LVL_0 = 1f;	//Стандартная единица, при улучшении показателя умножается на 3, 2, 1,67 
	public const float REPAIR_SPEED_LVL_1 = 3f;	//Описано в табличке
	public const float REPAIR_SPEED_LVL_2 = 6f; //
	public const float REPAIR_SPEED_LVL_3 = 10f;//

	//==========================
	protected ManState.ManType manType;
	protected int lvl;
	public Singleton.Currency salaryCurrency;
	public GameObject prefab;
	public float efficiency;	//КПД
	public float defects;		//Брак
	/// <summary>
	/// Zero or negative values fall back to REPAIR_SPEED_LVL_0 in RestorePerSec.
	/// </summary>
	public float repairSpeed = REPAIR_SPEED_LVL_0;		//Скорость ремонта
	public float lvlUpExp;		//Опыт для повышения уровня

	//==========================
    public float RestorePerSec
    {
        get 
        {
			float _repairSpeed = this.repairSpeed > 0 ? this.repairSpeed : REPAIR_SPEED_LVL_0;
			return _repairSpeed + (_repairSpeed * Singleton.Instance.gameDataManager.repairResearchSpreedFactor);
		}
    }

	//==========================
	public int Lvl { get { return lvl; } }
	public ManState.ManType ManType { get { return manType; } }

	//===========================
	public ManDescription(GameObject _prefab, ManState.ManType _manType, int _lvl) : base(GetManItemId(_manType, _lvl))
	{
		prefab = _prefab;
		manType = _manType;
		lvl = _lvl;
	}
	
	//===========================
	public static string GetManItemId(ManState.ManType _manType, int _lvl)
	{
		// The "0" format writes the full integer, so Worker at level 2 gives "Worker2" and level
		// 12 gives "Worker12"; Find rebuilds ids the same way.
		return _manType.ToString() + _lvl.ToString("0");
	}
	
	// Путь к папке с иконками
	public override string ResourcesPath()
	{
		return RESOURCES_PATH_MAN_ICONS;
	}
	
	//==========================
	public override bool BuyMethod(Singleton.Currency _currency)
	{
		InfoActionDialogController.Instance().ShowDialog(
			LangManager.Translate("LBLY0418"),
			LangManager.Translate("LBLY0307"),
			LangManager.Translate("LBLY0308"),
			// Действие на кнопку
			() => 
			{
				Singleton.Instance.hrManager.RecruitMan(
				this,
				true,
				true
				);
			});
				
		return true;
	}
	
	// Добавляет нажатие на ячейку в Магазине
	public override void AddShopTileButtonListeners(Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
	{
        _button.onClick.AddListener(() => 
		{
			// Only the prorated amount from AdvanceSalary is checked against the player's balance,
			// not the full salary.
			if (AdvanceSalary() > Singleton.Instance.gameDataManager.playerState.GetMoneyValue(_currency))
			{
				InfoActionDialogController.Instance().ShowDialogAddMoney(
					LangManager.Translate("LBLY0419"));
			}
			else
			{
				this.BuyMethod(_currency);
			}
		});
	}
	
	//==========================
	public override GameObject GetTilePrefab(ItemPrefabType _prefabType = ItemPrefabType.Default)
	{
		// The recruit tile is the default; prefab types not listed here also get it.
		GameObject prefab = Singleton.Instance.uiManager.prefabWindowTileRecruitMan;
		
		switch(_prefabType)
		{
		case ItemPrefabType.Default:
			break;
		case ItemPrefabType.OrderInfoItem:
			prefab = Singleton.Instance.uiManager.prefabWindowTileOrderInfoItem;
			break;
		case ItemPrefabType.NewLvlInfo:
			prefab = Singleton.Instance.uiManager.prefabWindowTileNewLvlInfo;
			break;
		}
		return prefab;
	}
	
	//==========================
	public string GetSalaryUnitText()
	{
		string ret = String.Format("{0}{1}", salaryCurrency.ToDescription(), LangManager.Translate("LBLY0420"));
		
		return ret;
	}

	#region // Main Engineer message window
	public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true, bool _allowBigScreen = true)
	{
		base.ShowMainEngineerMessage(_visibleBuyButtons, true);

		MainEngineerMessageWindowController.Instance.ShowMessage(this, _visibleBuyButtons);
	}
	#endregion Main Engineer message window
		
	//==========================
	public string SalaryText()
	{
		// The item's price in the salary currency is used as the salary amount.
		return string.Format("{0} {1}", this.PriceValue(salaryCurrency), GetSalaryUnitText());
	}

	// Процент брака
	public string DefectsPrcentText()
	{
		// Defects are stored as a fraction: 0.05 gives "5%".
		return string.Format("{0}%", (defects * 100).ToString("0"));
	}

	// Значение эффективности в процентах
	public float EfficiencyPercent()
	{
		return efficiency * 100;
	}
	
	// Значение эффективности в процентах с значком %
	public string EfficiencyPercentStr()
	{
		return string.Format("{0}%", EfficiencyPercent().ToString("0"));
	}

	#region Static
	// Возвращает сотрудника по типу и уровню
	public static ManDescription Find(ManState.ManType _manType, int _lvl, bool _showErrors = true)
	{
		string manId = GetManItemId(_manType, _lvl);

		// Linear search by id. If nothing matches, an error is logged and null is returned; a
		// match that is not a ManDescription makes the cast throw.
		ManDescription ret = (ManDescription)Singleton.Instance.emplAllList.Find(delegate(ItemDescription x) {
			return x.ItemId == manId;
		});

		if (ret == null)
		{
			Debug.LogError(string.Format("Сотрудник {0} не найден", manId));
		}

		return ret;
	}
	
	// Возвращает сотрудника по идентификатору
	public static ManDescription Find(string _manId, bool _showErrors = true)
	{
		ManDescription ret = (ManDescription)Singleton.Instance.emplAllList.Find(delegate(ItemDescription x) {
			return x.ItemId == _manId;
		});

		if (ret == null)
		{
			Debug.LogError(string.Format("Сотрудник {0} не найден", _manId));
		}

		return ret;
	}
	#endregion // Static

	public override int SortNum()
	{
		return -20;
	}

	//==========================
	public int AdvanceSalary()
	{
		int _result = (int)this.PriceValue(salaryCurrency);

        try
        {
            TimeSpan salaryTimeDiff = HRManager.GetNextSalaryTime(Singleton.CurrentDateTime) - Singleton.CurrentDateTime;
            double totalSeconds = salaryTimeDiff.TotalSeconds;
            
            if (totalSeconds > 0 && totalSeconds < DateTimeUtils.SecInDay)
            {
                double perSec = ((double)_result) / DateTimeUtils.SecInDay;
                _result = Mathf.CeilToInt((float)(perSec * totalSeconds));

                if (_result < 1)
                {
                    _result = 1;
                }
            }
		}
		catch(Exception e)
		{
			Debug.LogError(string.Format("ManDescription.AdvanceSalary() | {0}", e.Message));
		}

		return _result; 
	}
}
