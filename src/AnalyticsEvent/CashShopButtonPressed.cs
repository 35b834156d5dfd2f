/*
 * Records a cash shop button press with the level name and the gold and gem totals as strings.
 */
namespace AnalyticsEvent
{
	public class CashShopButtonPressed : BaseAnalyticsEvent
	{
		public CashShopButtonPressed (string level_name, int gold, int gems)
		{
			AddParam ("Level", level_name);
			AddParam ("Gold", gold.ToString ());
			AddParam ("Gems", gems.ToString ());
		}

		public override string Category { get { return "CashShopButtonPressed"; } }
	}
}
