/// <summary>
/// Records a shown interstitial together with the location string given.
/// </summary>
public class InterstitialShown : BaseAnalyticsEvent
{
	public InterstitialShown (string location)
	{
		AddParam ("Location", location);
	}

	public override string Category { get { return "InterstitialShown"; } }
}
