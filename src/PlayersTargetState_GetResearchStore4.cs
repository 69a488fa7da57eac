/*
 * Experience target that is done when the StoreSpecial research has status Finished. It rewards
 * 250 experience and returns 35 from PlayersLvl.
 */
using System;

[Serializable]
public class PlayersTargetState_GetResearchStore4 : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResearchStore4(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetResearchStore4;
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
        // researchList must hold a StoreSpecial entry, because the result of Find is read without
        // a null check.
        return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.StoreSpecial).CurrentStatus == ResearchState.Status.Finished;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0387");
    }
}
