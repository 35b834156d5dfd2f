/// <summary>
/// Records a successful interstitial configuration; no parameters are added.
/// </summary>
public class InterstitialConfigurationSuccessful : BaseAnalyticsEvent
{
	public InterstitialConfigurationSuccessful ()
	{
		
	}

	 public override string Category { get { return "InterstitialConfigurationSuccessful"; } }
}
