/*
 * Experience target that is done when the StorePipe research has status Finished. It rewards 100
 * experience and returns 25 from PlayersLvl.
 */
using System;

[Serializable]
public class PlayersTargetState_GetResearchStore3 : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResearchStore3(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetResearchStore3;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 100;
    }

    public override int PlayersLvl()
    {
        return 25;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        // researchList must hold a StorePipe entry, because the result of Find is read without a
        // null check.
        return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.StorePipe).CurrentStatus == ResearchState.Status.Finished;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0383");
    }
}
