/*
 * Records the Go button press along with how many times find-opponent was clicked.
 */
namespace AnalyticsEvent
{
	public class MPGoButtonClicked : BaseAnalyticsEvent
	{
		public MPGoButtonClicked(int findOpponentCount)
		{
			AddParam ("FindOpponentClickCount", findOpponentCount.ToString());
		}
		
		public override string Category { get { return "MPGoButtonClicked"; } }
	}
}
