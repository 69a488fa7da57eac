/*
 * Tutorial step that points the player at the research button and the machine research tab, and is
 * done once its flag is set. Only SetDone sets the flag; ValidateActivate and CanBeActivatedEarly
 * return false, so the step starts only through an explicit Activate. SetDone and Activate both
 * end with InitView, which shows or removes the arrows for the status the base call leaves.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_CNCResearchEdu : PlayersTargetEduState
{
	public bool cncResearchTabWasActivated;
	
	public PlayersTargetState_CNCResearchEdu(string _itemId):base(_itemId)
	{
		type = PlayersTargetState.TargetType.CNCResearchEdu;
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
		return LangManager.Translate("LBLY0361");
	}

	public override bool ValidateDone()
	{
		return cncResearchTabWasActivated;
	}

	public override string CompleteTxt()
	{
		return string.Empty;
	}

    public override bool ValidateActivate()
    {
        return false;
    }

    public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
    {
        base.SetDone(_showMessage, _activateIfEmpty);

		// Set after the base call, so ValidateDone still returns the old value while base.SetDone
		// runs.
		cncResearchTabWasActivated = true;

        InitView();
    }

    public override void Activate(bool _activateOtherIfEmpty = true)
    {
        base.Activate(_activateOtherIfEmpty);

        InitView();
    }

    public override void CloseMessageAction()
    {
        base.CloseMessageAction();

        // Clears the info hint lock on the bottom buttons once the base message handling has
        // finished.
        BotButtonsController.Instance.InfoHintIsLoced = false;
    }

	public override void InitView()
    {
		base.InitView ();
		
		switch (status)
		{
		case TargetStatus.Active:
			{
				UIArrowController arrow = Singleton.Instance.uiManager.researchButton.GetComponentInChildren<UIArrowController>();

				if (!arrow)
				{
					arrow = UIArrowController.CreateArrow(Singleton.Instance.uiManager.researchButton, Singleton.Instance.uiManager.prefabArrowRightUI, false, 0f, 0f);
				}

				arrow.gameObject.SetActive(true);

                var tabs = Resources.FindObjectsOfTypeAll<TabButtonIniter>();
                foreach (var tab in tabs)
                {
                    // Only the first machine research tab found gets its arrow turned on, while
                    // the default branch turns the arrow off on every matching tab.
                    if (tab.IsMachineResearchTab())
                    {
                        tab.ActivateArrow(true);
                        break;
                    }
                }

				break;
			}
			
		default:
			{
				// FindObjectsOfTypeAll also returns inactive objects, and only arrows whose direct
				// parent is the research button are destroyed.
				UIArrowController[] arrows = Resources.FindObjectsOfTypeAll<UIArrowController>();
				
				foreach (UIArrowController arr in arrows)
				{
					if (arr.transform.parent == Singleton.Instance.uiManager.researchButton.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(arr.gameObject);
					}
				}

                var tabs = Resources.FindObjectsOfTypeAll<TabButtonIniter>();
                foreach (var tab in tabs)
                {
                    if (tab.IsMachineResearchTab())
                    {
                        tab.ActivateArrow(false);
                    }
                }

				break;
			}
		}
    }
}
