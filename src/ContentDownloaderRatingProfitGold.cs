/// <summary>
/// Requests rating method "5" and shows its value in the second factory panel rating slot.
/// </summary>
public class ContentDownloaderRatingProfitGold : ContentDownloaderRating
{
	public override string ServerMethod() { return "5"; }

	public override void RefreshFactoryPanelRatingView(int _value)
	{
		FactoryPanelWindowController.RefreshRatings(System.Int32.MinValue, _value, System.Int32.MinValue);
	}
}
