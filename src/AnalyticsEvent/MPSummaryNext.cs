/*
 * Records the Next click on the summary screen; the event carries no parameters.
 */
namespace AnalyticsEvent
{
	public class MPSummaryNext : BaseAnalyticsEvent
	{
		public MPSummaryNext()
		{
		}
		
		public override string Category { get { return "MPNextInSummaryClicked"; } }
	}
}
