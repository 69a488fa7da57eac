/*
 * Level-5 task worth 20 experience, completed once the EducationWorker research is Finished.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_GetResEducationWorker : PlayersTargetStateLvl
{
    public PlayersTargetState_GetResEducationWorker(string _itemId) : base(_itemId)
    {
        type = TargetType.GetResearchEducationWorker;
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
        // Looks up the EducationWorker entry in researchList and counts only Finished; the entry
        // must be present, because its status is read straight from the Find result.
        return (Singleton.Instance.gameDataManager.researchList.Find(x => x.ResearchType == ResearchDescription.ResearchType.EducationWorker).CurrentStatus == ResearchState.Status.Finished);
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0353");
    }
}
