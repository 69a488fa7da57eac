/*
 * Tutorial step that asks the player to buy the materials for a fixed order and points at the shop
 * while it is active. It becomes available once EduEngineerInfo is done. It is complete when the
 * store holds enough of every material that order needs, and completion refreshes its hints and
 * activates EduTakeOrder.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_BuyMaterial : PlayersTargetEduState
{
	public const int NEED_QTY = 2;
	public PlayersTargetEduState_BuyMaterial(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduBuyMaterial;
	}

	public override bool ValidateActivate()
	{
		var ret = TargetIsDone(TargetType.EduEngineerInfo);
		return ret;
	}

	public override bool ValidateDone()
	{
		var ret = false;
		// Every material of the order must be covered, and the loop stops at the first shortfall.
		// Store cells of the same material type are summed: if 3 are needed and cells hold 1 and
		// 2, then 3 >= 3 and that material passes. If the order is not found or lists no
		// materials, the step stays not done.
		var _order = (OrderDescription)Singleton.Instance.orderItemRepository.Find(OrderItemRepository.Id2OrderId("1"), false); //hard code
		if (_order != null)
		{
			foreach (var _material in _order.materialList.Keys)
			{
				var _materialCount = _order.materialList[_material];
				var _storeCount = 0f;
				foreach (var _stCell in Singleton.Instance.gameDataManager.materialStoreList.FindAll(x => x.materialType == _material.materialType))
				{
					_storeCount += _stCell.qty;
				}
				ret = _storeCount >= _materialCount;
				if (!ret)
				{
					break;
				}
			}
		}

		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		// The base call changes the status first, so InitView below takes the non-active branch
		// and clears the hints before the next step is activated.
		base.SetDone(_showMessage, _activateIfEmpty);
		InitView();
		ActivateTarget(TargetType.EduTakeOrder);
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		InitView();
	}

	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0314");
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
				if (!_arrowUI)
				{
					_arrowUI = UIArrowController.CreateArrow(Singleton.Instance.uiManager.shopButton, Singleton.Instance.uiManager.prefabArrowRightUI);
				}
				_arrowUI.gameObject.SetActive(true);

				foreach (var _tab in Resources.FindObjectsOfTypeAll<TabButtonIniter>())
				{
					if (_tab.IsMaterialShopTab())
					{
						_tab.ActivateArrow(true);
						break;
					}
				}

				//Вкладка магазина материалов
				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterBuyItem>())
				{
					if (_wt.IsStealRoad())
					{
						ColorBlink.Activate4Object(_wt.gameObject, true);
					}
				}
				break;
			default:
				// Resources.FindObjectsOfTypeAll also finds inactive objects, so hints inside
				// closed windows are cleared too.
				foreach (var _arrow in Resources.FindObjectsOfTypeAll<UIArrowController>())
				{
					if (_arrow.transform.parent == Singleton.Instance.uiManager.shopButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(_arrow.gameObject);
					}
				}

				foreach (var _wt in Resources.FindObjectsOfTypeAll<WindowTileIniterBuyItem>())
				{
					if (_wt.IsStealRoad())
					{
						ColorBlink.Activate4Object(_wt.gameObject, false);
					}
				}

				foreach (var _tab in Resources.FindObjectsOfTypeAll<TabButtonIniter>())
				{
					if (_tab.IsMaterialShopTab())
					{
						_tab.ActivateArrow(false);
					}
				}
				break;
		}
	}
}
