/*
 * Tutorial step that is available after EduBuyMaterial is done and complete once any order is
 * active. Activation closes all windows. While active it points at the orders button and
 * highlights the take-order button and each order list tile. Completion only clears these hints
 * and activates no further step.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_TakeOrder : PlayersTargetEduState
{
	public PlayersTargetEduState_TakeOrder(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduTakeOrder;
	}

	public override bool ValidateDone()
	{
		var ret = Singleton.Instance.gameDataManager.orderActiveList.Count > 0;
		return ret;
	}

	public override bool ValidateActivate()
	{
		var ret = TargetIsDone(TargetType.EduBuyMaterial);
		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		// InitView after the base call removes the hints, since the status has left Active.
		InitView();
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		InitView();
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		UIManager.CloseAllWindows();
		base.Activate(_activateOtherIfEmpty);
	}

	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0320");
		return ret;
	}

	public override void InitView()
	{
		base.InitView();
		switch (status)
		{
			case TargetStatus.Active:
				var btn = Singleton.Instance.uiManager.ordersButton;
				var _arrowUI = btn.GetComponentInChildren<UIArrowController>();
				if (!_arrowUI)
				{
					_arrowUI = UIArrowController.CreateArrow(Singleton.Instance.uiManager.ordersButton, Singleton.Instance.uiManager.prefabArrowRightUI);
				}
				_arrowUI.gameObject.SetActive(true);

				// The take-order button blinks, and every order list tile, including inactive
				// ones, gets its take-button alarm.
				ColorBlink.Activate4Object(Singleton.Instance.uiManager.takeOrderButton, true);

				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterOrderListAll>())
				{
					_wt.AlarmTakeButton(true);
				}
				break;
			default:
				// Only arrows parented to the orders button are destroyed, so hints from other
				// steps on other buttons stay.
				foreach (var _arrow in Resources.FindObjectsOfTypeAll<UIArrowController>())
				{
					if (_arrow.transform.parent == Singleton.Instance.uiManager.ordersButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(_arrow.gameObject);
					}
				}

				ColorBlink.Activate4Object(Singleton.Instance.uiManager.takeOrderButton, false);

				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterOrderListAll>())
				{
					_wt.AlarmTakeButton(false);
				}
				break;
		}
	}
}
