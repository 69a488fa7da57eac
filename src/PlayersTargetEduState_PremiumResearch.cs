/*
 * Target that sends the player to the premium research tab. It becomes available once the level
 * window has closed outside level-up time and the player is level 4 or higher. Unlike the other
 * tutorial steps it sets its kind to Target and cannot be activated early. It is done when
 * premiumResearchIsOpend is true, which SetDone also sets.
 */
using UnityEngine;
using System;
using SeldavexStatic;

[System.Serializable]
public class PlayersTargetEduState_PremiumResearch : PlayersTargetEduState
{
	//вкладка с премиальной задачей открывалась
	public bool premiumResearchIsOpend = false;

	public PlayersTargetEduState_PremiumResearch(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduPremiumResearch;
		kind = TargetKind.Target;
	}

	public override bool CanBeActivatedEarly()
	{
		var ret = false;
		return ret;
	}

	public override bool ValidateActivate()
	{
		// !IsDone() keeps a finished target from being activated again.
		var ret = Singleton.isCloseNewLvlWindow && !Singleton.isLvlUpTime && Singleton.Instance.gameDataManager.playerState.Lvl >= 4 && !IsDone();
		return ret;
	}

	public override bool ValidateDone()
	{
		//действие выполняется, когда запрошена вкладка "Исследования"
		var ret = premiumResearchIsOpend;
		return ret;
	}

	public override string ActivateTxt()
	{
		int days = 3;
		int speedPercent = 15;
		// The text uses the first PremiumEngineer research found. Days is totalTime divided by
		// SecInDay and truncated, and the percent is productionSpeedFactor times 100, truncated:
		// 259200 seconds with 86400 per day gives 3 days, and a factor of 0.25 gives 25. Any
		// exception, such as a repository item that is not a ResearchDescription, is logged and
		// the defaults of 3 days and 15 percent are used.
		try
		{
			var researchRepository = Singleton.Instance.researchItemRepository;
			ResearchDescription rDescr = null;
			foreach (ItemDescription item in researchRepository.itemList)
			{
				var rd = (ResearchDescription)item;
				if (rd.Type == ResearchDescription.ResearchType.PremiumEngineer)
				{
					rDescr = rd;
					break;
				}
			}
			if (rDescr != null)
			{
				days = (int)(rDescr.totalTime / DateTimeUtils.SecInDay); //in days
				speedPercent = (int)(rDescr.productionSpeedFactor * 100f); //in percent
			}
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Error ActivateTxt() education premium research | {0}", e.Message));
		}
		// The translated text receives the percent as {0} and the days as {1}.
		var ret = string.Format(LangManager.Translate("LBLY0319"), speedPercent, days);

		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		premiumResearchIsOpend = true;
		InitView();
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		InitView();
	}

	public override string TitleTxt()
	{
		string ret = LangManager.Translate("LBLY0347");
		return ret;
	}

	public override void InitView()
	{
		base.InitView();
		switch (status)
		{
			case TargetStatus.Active:
				var _shopBtn = Singleton.Instance.uiManager.researchButton;
				var _arrowUI = _shopBtn.GetComponentInChildren<UIArrowController>();
				if (!_arrowUI)
				{
					_arrowUI = UIArrowController.CreateArrow(Singleton.Instance.uiManager.researchButton, Singleton.Instance.uiManager.prefabArrowRightUI);
				}
				_arrowUI.gameObject.SetActive(true);

				foreach (var _tab in Resources.FindObjectsOfTypeAll<TabButtonIniter>())
				{
					if (_tab.IsPremiumResearchTab())
					{
						_tab.ActivateArrow(true);
						break;
					}
				}
				break;
			default:
				foreach (var _arrow in Resources.FindObjectsOfTypeAll<UIArrowController>())
				{
					if (_arrow.transform.parent == Singleton.Instance.uiManager.researchButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(_arrow.gameObject);
					}
				}

				foreach (var _tab in Resources.FindObjectsOfTypeAll<TabButtonIniter>())
				{
					if (_tab.IsPremiumResearchTab())
					{
						_tab.ActivateArrow(false);
					}
				}
				break;
		}
	}
}
