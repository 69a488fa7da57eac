/*
 * Tutorial step that points the player at the shop button and the workshop tab, and is done once
 * SetDone sets its flag. ValidateActivate lets it start only at exactly player level 6, while no
 * level-up, order-taking or order-completion moment is running and the step is not done. Activate
 * and SetDone both end with InitView, which shows the arrows while the status is Active and
 * removes them for any other status.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_HowToBuildWorkshop : PlayersTargetEduState
{
	public bool workshopTabWasActivated;

	public PlayersTargetState_HowToBuildWorkshop(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.HowToBuildWorkshop;

        // Sets the inherited isEduV11 flag to true.
        isEduV11 = true;
	}

    public override bool CanBeActivatedEarly()
    {
        return false;
    }

    public override bool ShowMessageIfDoneInActivation()
    {
        return false;
    }

	public override string ActivateTxt()
	{
		return LangManager.Translate("LBLY0366");
	}

	public override bool ValidateDone()
	{
		return workshopTabWasActivated;
	}

	public override string CompleteTxt()
	{
		return string.Empty;
	}

	/// <summary>
	/// Uses ==, so once the player is past level 6 this returns false.
	/// </summary>
	public override bool ValidateActivate()
    {
		// здесь проверка на 6 уровне!!!!
		return Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.playerState.Lvl == 6 && !Singleton.isLvlUpTime && !Singleton.isTakeOrderTime && !Singleton.isCompleteOrderTime && !IsDone();
	}
	
	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		
		// Set after base.SetDone, so ValidateDone reports done only once the base call has
		// returned.
		workshopTabWasActivated = true;
		
		InitView();
	}
	
	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		base.Activate(_activateOtherIfEmpty);
		
		InitView();
	}
	
	public override void InitView()
	{
		base.InitView ();

		switch (status)
		{
		case TargetStatus.Active:
			{
				UIArrowController arrow = Singleton.Instance.uiManager.shopButton.GetComponentInChildren<UIArrowController>();

				if (!arrow)
				{
					arrow = UIArrowController.CreateArrow(Singleton.Instance.uiManager.shopButton, Singleton.Instance.uiManager.prefabArrowRightUI, false, 0f, 0f);
                }

				arrow.gameObject.SetActive(true);

                var tabButtons = Resources.FindObjectsOfTypeAll<TabButtonIniter>();
                foreach (var tabButton in tabButtons)
                {
                    // Only the first workshop tab found gets its arrow turned on; the default
                    // branch turns arrows off on every workshop tab.
                    if (tabButton.IsWorkshopTab())
                    {
                        tabButton.ActivateArrow(true);
                        break;
                    }
                }

				break;
			}
			
		default:
			{
				// Destroys only arrows whose direct parent is the shop button;
				// FindObjectsOfTypeAll includes inactive objects.
				UIArrowController[] arrows = Resources.FindObjectsOfTypeAll<UIArrowController>();
				
				foreach (UIArrowController arr in arrows)
				{
					if (arr.transform.parent == Singleton.Instance.uiManager.shopButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(arr.gameObject);
					}
				}

                var tabButtons = Resources.FindObjectsOfTypeAll<TabButtonIniter>();
                foreach (var tabButton in tabButtons)
                {
                    if (tabButton.IsWorkshopTab())
                    {
                        tabButton.ActivateArrow(false);
                    }
                }

				break;
			}
		}
	}
}
