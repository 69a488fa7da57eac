/*
 * Tutorial step that points an arrow at the money panel and is done once its flag is set.
 * DoActivate starts it only when game data exists, StockManager's EduGetFreeCoinsHint is on, the
 * hint was not shown before, at least one calendar day has passed since install, its status is
 * NotActive or ActiveNotShowed, the feedback window is hidden and an advert is ready. Activate and
 * SetDone both set SettingManager's GetFreeCoinsWasShown, which stops DoActivate from starting it
 * again; InitView draws or removes the arrow by status.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetState_GetFreeCoins : PlayersTargetEduState
{
	public bool donateWindowWasOpend;

	public PlayersTargetState_GetFreeCoins(string _itemId)
		: base(_itemId)
	{
		type = PlayersTargetState.TargetType.GetFreeCoins;
	}

	public override bool CanBeActivatedEarly()
	{
		return false;
	}

	public override bool ShowMessageIfDoneInActivation()
	{
		return false;
	}

	public override string DescriptionTxt()
	{
		return LangManager.Translate("LBLY0362");
	}

	public override string ActivateTxt()
	{
		return LangManager.Translate("LBLY0363");
	}

	public override bool ValidateDone()
	{
		return donateWindowWasOpend;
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
		
		donateWindowWasOpend = true;
		SettingManager.Instance.GetFreeCoinsWasShown = true;
		
		InitView();
	}
	
	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		base.Activate(_activateOtherIfEmpty);
		
		SettingManager.Instance.GetFreeCoinsWasShown = true;
		
		InitView();
	}

	public override void InitView()
	{
		base.InitView ();

		switch (status)
		{
		case TargetStatus.Active:
			{
				// Reuses an existing arrow under the money panel and creates one from the top
				// arrow prefab only when none is found.
				UIArrowController arrow = Singleton.Instance.uiManager.moneyPanelGO.GetComponentInChildren<UIArrowController>();

				if (!arrow)
				{
					arrow = UIArrowController.CreateArrow(Singleton.Instance.uiManager.moneyPanelGO, Singleton.Instance.uiManager.prefabArrowTopUI, false, 0f, 0f);
				}

				arrow.gameObject.SetActive(true);

				break;
			}
			
		default:
			{
				// Any other status removes the arrows whose direct parent is the money panel;
				// FindObjectsOfTypeAll also returns inactive ones.
				UIArrowController[] arrows = Resources.FindObjectsOfTypeAll<UIArrowController>();
				
				foreach (UIArrowController arr in arrows)
				{
					if (arr.transform.parent == Singleton.Instance.uiManager.moneyPanelGO.transform)
					{
						Singleton.Instance.gameManager.DestroyGOUI(arr.gameObject);
					}
				}
				
				break;
			}
		}
	}

    public static void DoDone()
    {
        try
        {
            PlayersTargetState targetState = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.GetFreeCoins);
            // Skips targets already done; SetDone gets false for both the message and the
            // activate-if-empty arguments.
            if (targetState != null && !targetState.IsDone())
            {
                targetState.SetDone(false, false);
            }
        }
        catch (Exception _e)
        {
            // The exception is logged with its message and not rethrown.
            Debug.LogError(string.Format("PlayersTargetState_GetFreeCoins.DoDone {0}", _e.Message));
        }
    }

    public static void DoActivate()
    {
        try
        {
            if (Singleton.Instance.gameDataManager != null &&
                StockManager.Instance.EduGetFreeCoinsHint &&
                !SettingManager.Instance.GetFreeCoinsWasShown)
            {
                PlayersTargetState targetState = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.GetFreeCoins);
                if (targetState != null && SettingManager.InstallDate != string.Empty)
                {
                    // Compares dates only: an install at 23:00 on day D passes from 00:00 on day
                    // D+1, not 24 hours later.
                    if (SettingManager.InstallDateDT.AddDays(1).Date <= DateTime.Now.Date)
                    {
                        if (targetState.Status == PlayersTargetState.TargetStatus.ActiveNotShowed || targetState.Status == PlayersTargetState.TargetStatus.NotActive)
                        {
                            if (!FeedbackController.Instance.gameObject.activeSelf && AdvertManager.Instance.AdvertIsReady())
                            {
                                targetState.Activate(false);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception _e)
        {
            Debug.LogError(string.Format("PlayersTargetState_GetFreeCoins.DoActivate {0}", _e.Message));
        }
    }
}
