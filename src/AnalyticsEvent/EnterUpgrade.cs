/*
 * Records entering the upgrade screen with the animal type and its rating converted to text.
 */
namespace AnalyticsEvent
{
	public class EnterUpgrade : BaseAnalyticsEvent
	{
		public EnterUpgrade (string animalType, int rating)
		{
			AddParam ("AnimalType", animalType);
			AddParam ("Rating", rating.ToString ());
		}

		public override string Category { get { return "EnterUpgrade"; } }
	}
}
