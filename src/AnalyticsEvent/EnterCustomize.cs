/*
 * Records entering customization, storing only the animal type under the AnimalType key.
 */
namespace AnalyticsEvent
{
	public class EnterCustomize : BaseAnalyticsEvent
	{
		public EnterCustomize (string animalType)
		{
			AddParam ("AnimalType", animalType);
		}

		public override string Category { get { return "EnterCustomize"; } }
	}
}
