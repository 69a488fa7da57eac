/*
 * Base for tasks that open once the player's level reaches PlayersLvl, and that show no activation
 * message because ActivateTxt is empty.
 */
using UnityEngine;

[System.Serializable]
public abstract class PlayersTargetStateLvl : PlayersTargetState
{
    protected PlayersTargetStateLvl(string _itemId) : base(_itemId)
    {
    }

    public override bool ValidateActivate()
    {
        // For a level-5 player, a PlayersLvl of 5 passes and a PlayersLvl of 6 does not.
        return (Singleton.Instance.gameDataManager.playerState.Lvl >= PlayersLvl());
    }

    public override string TitleTxt()
    {
        return LangManager.Translate("LBLY0350");
    }

    public override string DescriptionTxt()
    {
        return this.type.ToDescription();
    }

    public override string ActivateTxt()
    {
        return string.Empty;
    }

}
