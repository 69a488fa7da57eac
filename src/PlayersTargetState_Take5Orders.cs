/*
 * Level-2 task paying 250 experience once orderActiveList holds at least five entries.
 */
using UnityEngine;

[System.Serializable]
public class PlayersTargetState_Take5Orders : PlayersTargetStateLvl
{
    public PlayersTargetState_Take5Orders(string _itemId) : base(_itemId)
    {
        type = TargetType.Take5Orders;
        profitType = ProfitType.Exp;
    }

    public override int ProfitValue()
    {
        return 250;
    }

    public override int PlayersLvl()
    {
        return 2;
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

    public override bool ValidateDone()
    {
        // Counts orderActiveList at the moment of the check, not a running total: with 4 entries
        // the task stays Active, and with 5 or more SetDone runs.
        return (Singleton.Instance.gameDataManager.orderActiveList.Count >= 5);
    }

    public override string CompleteTxt()
    {
        return LangManager.Translate("LBLY0351");
    }
}
