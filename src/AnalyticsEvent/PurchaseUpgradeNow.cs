/*
 * Records an immediate upgrade purchase: animal type, integer price, upgrade name and level, each
 * stored as a string parameter.
 */
namespace AnalyticsEvent
{
	public class PurchaseUpgradeNow : BaseAnalyticsEvent
	{
		public PurchaseUpgradeNow (string animalType, int price, string upgradeName, int level)
		{
			AddParam ("AnimalType", animalType);
			AddParam ("Price", price.ToString ());
			AddParam ("Name", upgradeName);
			AddParam ("Level", level.ToString ());
		}

		public override string Category { get { return "PurchaseUpgradeNow"; } }
	}
}
