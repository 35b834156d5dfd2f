/// <summary>
/// Records an early interstitial request; the elapsed time is formatted by float.ToString in the
/// current culture.
/// </summary>
public class InterstitialRequestBeforeCooldown : BaseAnalyticsEvent
{
	public InterstitialRequestBeforeCooldown (float timeElapsed)
	{
		AddParam ("TimeElapsed", timeElapsed.ToString ());
	}

	public override string Category { get { return "InterstitialRequestBeforeCooldown"; } }
}
