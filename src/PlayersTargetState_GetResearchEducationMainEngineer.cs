/*
 * Experience target that is done when the EducationMainEngineer research has status Finished. It
 * rewards 250 experience and returns 35 from PlayersLvl.
 */
using System;

[Serializable]
public class PlayersTargetState_GetResearchEducationMainEngineer : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResearchEducationMainEngineer(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetResearchEducationMainEngineer;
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
        // researchList must hold an EducationMainEngineer entry, because the result of Find is
        // read without a null check.
        return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.EducationMainEngineer).CurrentStatus == ResearchState.Status.Finished;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0386");
    }
}
