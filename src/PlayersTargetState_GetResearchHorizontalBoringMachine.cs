/*
 * Experience target that is done when the HorizontalBoringMachine research has status Finished. It
 * rewards 100 experience and returns 25 from PlayersLvl.
 */
using System;

[Serializable]
public class PlayersTargetState_GetResearchHorizontalBoringMachine : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResearchHorizontalBoringMachine(string _itemId) : base(_itemId)
    {
        type = PlayersTargetState.TargetType.GetResearchHorizontalBoringMachine;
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
        // researchList must hold a HorizontalBoringMachine entry, because the result of Find is
        // read without a null check.
        return Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.HorizontalBoringMachine).CurrentStatus == ResearchState.Status.Finished;
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0384");
    }
}
