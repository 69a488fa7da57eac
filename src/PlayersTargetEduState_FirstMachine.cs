/*
 * Tutorial step for buying the first machine, available once EduHello is done and complete as soon
 * as the workshop contains a CT16k20 machine. While active it points at the shop button;
 * completion clears the hints and activates EduFirstEmpl.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_FirstMachine : PlayersTargetEduState
{
	public PlayersTargetEduState_FirstMachine(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduFirstMachine;
	}

	public override bool ValidateActivate()
	{
		var ret = TargetIsDone(TargetType.EduHello);
		return ret;
	}

	public override bool ValidateDone()
	{
		var ret = Singleton.Instance.workshopState.machinesInsideList.Exists(x => x.typeOfMachine == MachineDescription.TypeOfMachine.CT16k20);
		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		// Runs after the base call, so the status is no longer active and the default branch
		// removes the hints.
		InitView();
		ActivateTarget(TargetType.EduFirstEmpl);
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		InitView();
	}

	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0317");
		return ret;
	}

	public override void InitView()
	{
		base.InitView();
		switch (status)
		{
			case TargetStatus.Active:
				var _shopBtn = Singleton.Instance.uiManager.shopButton;
				var _arrowUI = _shopBtn.GetComponentInChildren<UIArrowController>();
				// An arrow already under the shop button is reused, so repeated InitView calls do
				// not stack arrows.
				if (!_arrowUI)
				{
					_arrowUI = UIArrowController.CreateArrow(Singleton.Instance.uiManager.shopButton, Singleton.Instance.uiManager.prefabArrowRightUI);
				}
				_arrowUI.gameObject.SetActive(true);
				break;
			default:
				foreach (var _arrow in Resources.FindObjectsOfTypeAll<UIArrowController>())
				{
					if (_arrow.transform.parent == Singleton.Instance.uiManager.shopButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(_arrow.gameObject);
					}
				}

				//Вкладка магазина станков, покупка станка 16к20
				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterBuyItem>())
				{
					// itemDescription is checked first, so IsMachine16k20 is only called on tiles
					// that have a description.
					if (_wt.itemDescription != null && _wt.IsMachine16k20())
					{
						ColorBlink.Activate4Object(_wt.gameObject, false);
					}
				}
				break;
		}
	}
}
