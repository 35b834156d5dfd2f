/// <summary>
/// Records a failed interstitial configuration together with the error text passed in.
/// </summary>
public class InterstitialConfigurationFailed : BaseAnalyticsEvent
{
	public InterstitialConfigurationFailed (string error)
	{
		AddParam ("Error", error);
	}

	 public override string Category { get { return "InterstitialConfigurationFailed"; } }
}
