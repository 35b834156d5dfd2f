/// <summary>
/// Records quitting a race with tier, event type, track, and progress scaled by 100 and truncated,
/// so 0.456 becomes 45.
/// </summary>
public class QuitRace : BaseAnalyticsEvent
{
	public QuitRace (int tierNumber, string eventType, TrackType track, float race_percent_done)
	{
		AddParam ("TierNumber", tierNumber.ToString ());
		AddParam ("EventType", eventType);
		AddParam ("Track", track.ToString ());
		AddParam ("RacePercentDone", ((int)(race_percent_done * 100.0f)).ToString ());
	}

	public override string Category { get { return "QuitRace";} }
}
