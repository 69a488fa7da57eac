/*
 * Sets up a tab button's icon and id, and adds or removes a tutorial arrow on it. Init loads the
 * icon from Resources and, for five tab ids, turns on an arrow when that tab's player target is
 * active. ValidateAndActivateArrow reruns those checks with a wanted on or off value. The engineer
 * and material tabs are checked only while educationIsActive is set, and the other three whatever
 * its value. Arrows are found or created through UIArrowController and removed through
 * GameManager.DestroyGOUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonIniter : MonoBehaviour
{
	//анимация для обратной связи
	public const string RUN_BLINK_TRIGGER = "RunBlink";

	public Image iconImage;
	public string tabId;
	public Animator animator;			//аниматор заголовка таба

	//задать картинку из ресурсов
	public void SetImageFromResources(Image _image, string _imageResourcePath)
	{
		// If no sprite loads from that path, the image keeps its sprite and size; otherwise
		// SetNativeSize resizes it to the sprite.
		Sprite tmpSprite = Resources.Load<Sprite>(_imageResourcePath);
		if(tmpSprite != null)
		{
			_image.sprite = tmpSprite;
			_image.SetNativeSize();
		}
	}

	//метод инициализации домашнего элемента
	public void Init(string _iconImagePath, string _tabId="")
	{
		this.SetImageFromResources(iconImage, _iconImagePath);
		// tabId must be set before the checks below, since each of them compares it.
		tabId = _tabId;

		// На этих табах подсветка будет всегда если сценарий активен
		if (Singleton.Instance.gameDataManager.educationIsActive)
		{
			if (IsEngineerShopTab())
			{
				PlayersTargetEduState_FirstEmpl tmpThisTargetState =
		(PlayersTargetEduState_FirstEmpl)PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduFirstEmpl);
				// The engineer arrow also needs the target to report a worker, not only to be
				// active.
				if (tmpThisTargetState != null && tmpThisTargetState.IsActive() && tmpThisTargetState.HasWorker())
				{
					ActivateArrow(true);
				}
			}
			if (IsMaterialShopTab())
			{
				PlayersTargetEduState_BuyMaterial tmpThisTargetState =
		(PlayersTargetEduState_BuyMaterial)PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduBuyMaterial);
				if (tmpThisTargetState != null && tmpThisTargetState.IsActive())
				{
					ActivateArrow(true);
				}
			}
		}

		if (IsPremiumResearchTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduPremiumResearch))
			{
				ActivateArrow(true);
			}
		}

		if (IsWorkshopTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.HowToBuildWorkshop))
			{
				ActivateArrow(true);
			}
		}

		if (IsMachineResearchTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.CNCResearchEdu))
			{
				ActivateArrow(true);
			}
		}
	}

	public bool IsEngineerShopTab()
	{
		return tabId == "ENGINEERS_TABID";
	}

	public bool IsMaterialShopTab()
	{
		return tabId == "MATERIALSSHOP_TABID";
	}

	public bool IsPremiumResearchTab()
	{
		return tabId == "PREMIUM_RESEARCH_TABID";
	}

	public bool IsWorkshopTab()
	{
		return tabId == "WORKSHOP_LIST_TABID";
	}

	public bool IsMachineResearchTab()
	{
		return tabId == "MACHINES_RESEARCH_LIST_TABID";
	}

	public void ActivateArrow(bool _value)
	{
		// GetComponentInChildren skips inactive objects, so a hidden arrow directly under this
		// object is not found here; CreateArrow then finds it by its parent, and it is reactivated
		// below rather than duplicated.
		UIArrowController tmpArrowScr = this.gameObject.GetComponentInChildren<UIArrowController>();
		if (_value && ! tmpArrowScr)
		{
			tmpArrowScr = UIArrowController.CreateArrow(this.gameObject, Singleton.Instance.uiManager.prefabArrowSmallDownUI);
		}
		if(tmpArrowScr)
		{
			if (_value)
			{
				tmpArrowScr.gameObject.SetActive(_value);
			}
			else
			{
				// Turning off destroys the arrow instead of hiding it; an arrow that is already
				// inactive is not found and stays.
				Singleton.Instance.gameManager.DestroyGOUI(tmpArrowScr.gameObject);
			}
		}
	}

	public void ValidateAndActivateArrow(bool _value)
	{
		if (Singleton.Instance.gameDataManager.educationIsActive)
		{
			if (IsEngineerShopTab())
			{
				if(PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduFirstEmpl))
				{
					// Switching on rechecks the worker condition as Init does; switching off needs
					// only the target to be active.
					if (_value)
					{
						PlayersTargetEduState_FirstEmpl tmpThisTargetState =
				(PlayersTargetEduState_FirstEmpl)PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduFirstEmpl);
						if (tmpThisTargetState != null && tmpThisTargetState.IsActive() && tmpThisTargetState.HasWorker())
						{
							ActivateArrow(_value);
						}
					}
					else
					{
						ActivateArrow(_value);
					}
				}
			}
			if (IsMaterialShopTab())
			{
				if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduBuyMaterial))
				{
					ActivateArrow(_value);
				}
			}
		}

		if (IsPremiumResearchTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduPremiumResearch))
			{
				ActivateArrow(_value);
			}
		}
		if (IsWorkshopTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.HowToBuildWorkshop))
			{
				ActivateArrow(true);
			}
		}
		if (IsMachineResearchTab())
		{
			if (PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.CNCResearchEdu))
			{
				ActivateArrow(true);
			}
		}
	}

	//метод для обратной свящи при клике по кнопке
	public void RunBlinkAnimation()
	{
		if(animator)
		{
			animator.SetTrigger(RUN_BLINK_TRIGGER);
		}
	}
}
