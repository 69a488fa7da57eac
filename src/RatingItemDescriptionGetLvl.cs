/*
 * Shows the level rating value truncated to int and formatted as a time string with no days.
 */
using UnityEngine;

public class RatingItemDescriptionGetLvl : RatingItemDescription {

	public RatingItemDescriptionGetLvl() : base(string.Empty) {
	}
	public override string RatingValueStr() {
		return UIManager.Int2TimeStrWithNoDays((int)ratingValue);
	}
}
