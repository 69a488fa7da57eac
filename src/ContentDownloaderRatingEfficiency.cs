/// <summary>
/// Requests rating method "3" and shows its value in the first factory panel rating slot.
/// </summary>
public class ContentDownloaderRatingEfficiency : ContentDownloaderRating
{
	public override string ServerMethod() { return "3"; }

	public override void RefreshFactoryPanelRatingView(int _value)
	{
		FactoryPanelWindowController.RefreshRatings(_value, System.Int32.MinValue, System.Int32.MinValue);
	}

}
