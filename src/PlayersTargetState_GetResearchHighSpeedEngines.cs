/*
 * Experience target that is done when the HighSpeedEngines research has status Finished. It
 * rewards 250 experience and returns 35 from PlayersLvl.
 */
using System;

[Serializable]
public class PlayersTargetState_GetResearchHighSpeedEngines : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResearchHighSpeedEngines(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetResearchHighSpeedEngines;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 250;
    }

    public override int PlayersLvl()
    {
        return 35;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        // researchList must hold a HighSpeedEngines entry, because the result of Find is read
        // without a null check.
        return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.HighSpeedEngines).CurrentStatus == ResearchState.Status.Finished;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0385");
    }
}
