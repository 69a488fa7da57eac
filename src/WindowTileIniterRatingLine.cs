/*
 * Fills one row of a rating table with position, country flag, name, level and rating value. It
 * frames the row with four red lines when the entry belongs to the current player.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterRatingLine : WindowTileIniter
{
    public Text positionText;
    public Image flagImage;
    public Text nameText;
    public Text lvlText;
    public Text ratingValueText;

    public GameObject topRedLineGO;
    public GameObject botRedLineGO;
    public GameObject leftRedLineGO;
    public GameObject rightRedLineGO;

    protected RatingItemDescription ratingItemDescription;

    public override void Init()
    {
        base.Init();

        ratingItemDescription = (RatingItemDescription)itemDescription;

        positionText.text = Singleton.Int2Str(ratingItemDescription.position);
        flagImage.sprite = RatingManager.Instance.GetFlagSprite(ratingItemDescription.country);
        nameText.text = ratingItemDescription.ratingName;
        // A level of 0 or below leaves the level cell empty.
        lvlText.text = ratingItemDescription.ratingPlayerLvl > 0 ? Singleton.Int2Str(ratingItemDescription.ratingPlayerLvl) : string.Empty;
        ratingValueText.text = ratingItemDescription.RatingValueStr();

        // Only switches the frame on; the off state comes from the prefab.
        if (ratingItemDescription.isCurrentPlayer)
        {
            topRedLineGO.SetActive(true);
            botRedLineGO.SetActive(true);
            leftRedLineGO.SetActive(true);
            rightRedLineGO.SetActive(true);
        }
    }
}
