/*
 * Shows country ratings with up to four decimals, trimming trailing zeros.
 */
using UnityEngine;

public class RatingItemDescriptionCountry : RatingItemDescription {
	public const string RATING_VALUE_STR_FORMAT = "0.0000";
	public const int DECIMAL_LEN = 4;
	
	public RatingItemDescriptionCountry() : base(string.Empty) {
	}
	public override string RatingValueStr() {
		string stringTemp = ratingValue.ToString(RATING_VALUE_STR_FORMAT);
		//clip zeros
		for (int i = stringTemp.Length - DECIMAL_LEN - 1, j = stringTemp.Length - 1; j >= i; j--) {
			if (stringTemp.Substring(j,1) == "0" || j == i) {
				if (j >= 0) {
					stringTemp = stringTemp.Remove(j, 1);
				}
			} else {
				break;
			}
		}
		return stringTemp;
	}
}
