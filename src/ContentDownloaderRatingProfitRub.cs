/// <summary>
/// Requests rating method "4" and shows its value in the third factory panel rating slot.
/// </summary>
public class ContentDownloaderRatingProfitRub : ContentDownloaderRating
{
	public override string ServerMethod() { return "4"; }

	public override void RefreshFactoryPanelRatingView(int _value)
	{
		FactoryPanelWindowController.RefreshRatings(System.Int32.MinValue, System.Int32.MinValue, _value);
	}
}
