/// <summary>
/// Requests rating method "6" and builds level-type item descriptions, giving each one level 0 and
/// the same translated text used as the empty-rating message.
/// </summary>
public class ContentDownloaderRatingGetLvl : ContentDownloaderRating
{
	public override string ServerMethod() { return "6"; }
	
	public override string PlayerRatingNullMessage() { return LangManager.Translate("LBLX0167"); }
	
	public override RatingItemDescription NewRatingItemDescription() { return new RatingItemDescriptionGetLvl(); }

	public override RatingItemDescription InitRatingItemDescription(string[] _fields, RatingItemDescription _ratingItemDescription)
	{
		// Base parsing runs first, so the two assignments below override whatever it set from the
		// fields.
		RatingItemDescription ratingItemDescription = base.InitRatingItemDescription(_fields, _ratingItemDescription);
		ratingItemDescription.ratingPlayerLvl = 0;
		ratingItemDescription.infoStr = LangManager.Translate("LBLX0167");
		return ratingItemDescription;
	}

}
