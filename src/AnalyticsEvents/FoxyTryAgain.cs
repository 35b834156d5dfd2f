/*
 * Records a try-again offer with the item id, gem and gold totals and the level, under an itemId
 * key written in lowercase.
 */
namespace AnalyticsEvents
{
	public class FoxyTryAgain : BaseAnalyticsEvent
	{
		public FoxyTryAgain (string itemId, int gems, int gold, int level)
		{
			AddParam ("itemId", itemId);
			AddParam ("Gems", gems.ToString ());
			AddParam ("Gold", gold.ToString ());
			AddParam ("Level", level.ToString ());
		}

		public override string Category { get { return "FoxyTryAgain"; } }
	}
}
