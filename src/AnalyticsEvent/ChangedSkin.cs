/*
 * Records a skin change: the animal type and the chosen index, stored as text.
 */
namespace AnalyticsEvent
{
	public class ChangedSkin : BaseAnalyticsEvent
	{
		public ChangedSkin (string animalType, int index)
		{
			AddParam ("AnimalType", animalType);
			AddParam ("Index", index.ToString ());
		}

		public override string Category { get { return "ChangedSkin"; } }
	}
}
