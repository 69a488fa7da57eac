/*
 * Level-5 task paying 20 experience when the StrongBearings research reaches Finished.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetResStrongBearings : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResStrongBearings(string _itemId) : base(_itemId)
    {
        type = TargetType.GetResearchStrongBearings;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 20;
    }

    public override int PlayersLvl()
    {
        return 5;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        // Checked each time ProcessTarget sees the target Active; any research status other than
        // Finished keeps it open, and the StrongBearings entry must exist in researchList.
        return (Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.StrongBearings).CurrentStatus == ResearchState.Status.Finished);
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0352");
    }
}
