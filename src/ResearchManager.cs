/*
 * Keeps one ResearchState per research type in the game data's research list, creating it the
 * first time a type is looked up through FindOrCreateResearchState. BuyResearch checks the status
 * change before any price check or charge. It then either finishes a permanent research at once
 * for gold or starts it for the chosen currency. UpdateStates advances only the researches that
 * have been started.
 */
using System;
using UnityEngine;

public class ResearchManager
{
    public ResearchManager()
    {

    }

    /// <summary>
    /// Makes sure every repository item has a state; the cast throws if an item in itemList is not
    /// a ResearchDescription.
    /// </summary>
    public void InitDefault()
    {
        foreach (var item in Singleton.Instance.researchItemRepository.itemList)
        {
            FindOrCreateResearchState((ResearchDescription)item);
        }
    }

    /// <summary>
    /// Matches by Type and returns the first match; a new state is appended only when none exists,
    /// so repeated calls never add a duplicate.
    /// </summary>
    public static ResearchState FindOrCreateResearchState(ResearchDescription _researchDescription)
    {
        ResearchState retResearchState = Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == _researchDescription.Type);
        if (retResearchState == null)
        {
            retResearchState = new ResearchState(_researchDescription.Type);

            Singleton.Instance.gameDataManager.researchList.Add(retResearchState);
        }
        return retResearchState;
    }

    /// <summary>
    /// Returns false without charging or changing state when the player cannot afford the research
    /// or it is already running or done.
    /// </summary>
    public bool BuyResearch(ResearchDescription _researchDescription, Singleton.Currency _currency)
    {
        ResearchState researchState = FindOrCreateResearchState(_researchDescription);

        // Gold on a non-temporary research finishes it; every other case, including gold on a
        // temporary one, only starts it.
        bool finishNow = _researchDescription.isTmp == false && _currency == Singleton.Currency.Gold;

        // A research already running or done is not bought again (only gold finishes a running
        // permanent one): SetStatus would refuse the change after the price had been charged.
        if (!researchState.ValidateChangeStatus(researchState.CurrentStatus, finishNow ? ResearchState.Status.Finished : ResearchState.Status.Started))
            return false;

        if (finishNow)
        {
            // Only the gold price is checked; on a shortfall the add-money dialog opens and
            // nothing is charged.
            if (_researchDescription.PriceGold() > Singleton.Instance.gameDataManager.playerState.GetMoneyValue(Singleton.Currency.Gold))
            {
                InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0441"));
                return false;
            }

            // The price is negated, so a price of 100 lowers the gold balance by 100.
            Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -_researchDescription.PriceGold(), _researchDescription.expUp, true);
            researchState.SetStatus(ResearchState.Status.Finished, true);
        }
        else
        {
            if (Singleton.Instance.gameManager.ValidateBuy(_researchDescription, _currency, LangManager.Translate("LBLY0441")) == false)
            {
                return false;
            }

            researchState.SetStatus(ResearchState.Status.Started, true);

            Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -_researchDescription.PriceValue(_currency), _researchDescription.expUp, true);
        }

        // Fires only after a purchase has gone through.
        AnalyticsController.Instance.DoResearchEvent(_researchDescription, _currency);

        return true;
    }

    public void UpdateStates()
    {
        // FindAll builds a new list, so a status change inside IncProcessedTime does not disturb
        // the loop.
        foreach (ResearchState researchState in Singleton.Instance.gameDataManager.researchList.FindAll(x => x.CurrentStatus == ResearchState.Status.Started))
        {
            researchState.IncProcessedTime();
        }
    }

    public static void InitTotalTimeResearchState(ResearchDescription.ResearchType _type)
    {
        // Does nothing when the game data manager is missing or the type has no state yet, and
        // never creates one.
        if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            ResearchState researchState = Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == _type);
            if (researchState != null)
            {
                researchState.SetTotalTime(researchState.ResearchDescription.totalTime);
            }
        }
    }
}
