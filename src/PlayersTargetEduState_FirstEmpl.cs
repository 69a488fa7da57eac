/*
 * Tutorial step for hiring staff, available after EduFirstMachine is done and complete once at
 * least one worker and one engineer are employed. While active it points at the employee shop
 * button and blinks the recruit tiles still needed. When only the engineer is missing it also
 * points at the engineer tab. RecruitMan rechecks completion after each hire, and completion
 * activates EduEngineerInfo.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_FirstEmpl : PlayersTargetEduState
{
	public PlayersTargetEduState_FirstEmpl(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduFirstEmpl;
	}

	public override bool ValidateActivate()
	{
		var ret = TargetIsDone(TargetType.EduFirstMachine);

		return ret;
	}

	public bool HasWorker()
	{
		return HRManager.HasEmpl(ManState.ManType.Worker);
	}

	public bool HasEngineer()
	{
		return HRManager.HasEmpl(ManState.ManType.Engineer);
	}

	public override bool ValidateDone()
	{
		var ret = HasWorker() && HasEngineer();
		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		InitView();
		ActivateTarget(TargetType.EduEngineerInfo);
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		InitView();
	}

	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0316");
		return ret;
	}

	public override void InitView()
	{
		base.InitView();
		switch (status)
		{
			case TargetStatus.Active:
				var _empShopBtn = Singleton.Instance.uiManager.emplShopButton;
				var _arrowUI = _empShopBtn.GetComponentInChildren<UIArrowController>();
				if (!_arrowUI)
				{
					_arrowUI = UIArrowController.CreateArrow(Singleton.Instance.uiManager.emplShopButton, Singleton.Instance.uiManager.prefabArrowRightUI);
				}
				_arrowUI.gameObject.SetActive(true);

				// The engineer tab is only hinted after a worker is hired; this search uses
				// FindObjectsOfType, so only active tabs are considered.
				if (HasWorker() && !HasEngineer())
				{
					foreach (var _tab in UnityEngine.Object.FindObjectsOfType<TabButtonIniter>())
					{
						if (_tab.IsEngineerShopTab())
						{
							_tab.ActivateArrow(true);
							break;
						}
					}
				}

				//Вкладка магазина сотрудников
				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterRecruitMan>())
				{
					if (_wt.IsWorker0())
					{
						// Each tile blinks only while its kind of employee is missing, so after
						// hiring a worker only the engineer tile keeps blinking.
						ColorBlink.Activate4Object(_wt.gameObject, !HasWorker());
					}

					if (_wt.IsEngineer0())
					{
						ColorBlink.Activate4Object(_wt.gameObject, !HasEngineer());
					}
				}
				break;
			default:
				foreach (var _arrow in Resources.FindObjectsOfTypeAll<UIArrowController>())
				{
					if (_arrow.transform.parent == Singleton.Instance.uiManager.emplShopButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(_arrow.gameObject);
					}
				}

				//Вкладка магазина сотрудников
				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterRecruitMan>())
				{
					// Tiles are matched here by NeedAlarm4Edu, not by IsWorker0 or IsEngineer0 as
					// in the active branch.
					if (_wt.NeedAlarm4Edu())
					{
						ColorBlink.Activate4Object(_wt.gameObject, false);
					}
				}

				foreach (var _tab in Resources.FindObjectsOfTypeAll<TabButtonIniter>())
				{
					if (_tab.IsEngineerShopTab())
					{
						_tab.ActivateArrow(false);
					}
				}
				break;
		}
	}

	public void RecruitMan(ManDescription _manDescription)
	{
		// SetDone(true) shows the completion message; InitView runs either way, so the blinking
		// follows the new staff.
		if (ValidateDone())
		{
			SetDone(true);
		}
		InitView();
	}
}
