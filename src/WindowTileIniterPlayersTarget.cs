/*
 * Shows one player target with its description, a profit text coloured by profit type, and an icon
 * for active or done. Init fills the texts and colours once and remembers the status in curStatus.
 * Each frame Update compares that remembered status with the live one and resets the icon when
 * they differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterPlayersTarget : WindowTileIniter
{
    public Text descriptionText;
    public Text profitText;
    public Outline profitOutline;
    public Image statusImage;
    public Sprite spriteActiveIcon;
    public Sprite spriteDoneIcon;
    public Color colorTextRubProfit;
    public Color colorOutlineRubProfit;
    public Color colorTextGoldProfit;
    public Color colorOutlineGoldProfit;
    public Color colorTextExpProfit;
    public Color colorOutlineExpProfit;

    protected PlayersTargetState playersTargetState;
    protected PlayersTargetState.TargetStatus curStatus;

    public override void Init()
    {
        base.Init();

        playersTargetState = (PlayersTargetState)sceneObjectState;

        descriptionText.text = playersTargetState.DescriptionTxt();
        profitText.text = playersTargetState.ProfitText();

        // Any profit type other than these three keeps the prefab colours.
        switch (playersTargetState.profitType)
        {
            case PlayersTargetState.ProfitType.Gold:
                profitText.color = colorTextGoldProfit;
                profitOutline.effectColor = colorOutlineGoldProfit; 
                break;
            case PlayersTargetState.ProfitType.Rub:
                profitText.color = colorTextRubProfit;
                profitOutline.effectColor = colorOutlineRubProfit; 
                break;
            case PlayersTargetState.ProfitType.Exp:
                profitText.color = colorTextExpProfit;
                profitOutline.effectColor = colorOutlineExpProfit; 
                break;
        }

        // Icon choice is binary: Done gets spriteDoneIcon and every other status gets
        // spriteActiveIcon.
        UpdateByState();

        // Update runs UpdateByState whenever the live status differs from this stored value.
        // Update itself never changes the stored value.
        curStatus = playersTargetState.Status;
    }

    protected void UpdateByState()
    {
        if (playersTargetState.Status == PlayersTargetState.TargetStatus.Done)
        {
            statusImage.sprite = spriteDoneIcon;
        }
        else
        {
            statusImage.sprite = spriteActiveIcon;
        }
    }

    protected override void Update()
    {
        // Base behaviour runs before the status check.
        base.Update();

        if (curStatus != playersTargetState.Status)
        {
            UpdateByState();
        }
    }
}
