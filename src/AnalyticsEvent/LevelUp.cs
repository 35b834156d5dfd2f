/*
 * Records a level gain: the animal type under Animal and the newly acquired level as text.
 */
namespace AnalyticsEvent
{
	public class LevelUp : BaseAnalyticsEvent
	{
		public LevelUp (string animalType, int level_acquired)
		{
			AddParam ("Animal", animalType);
			AddParam ("LevelAcquired", level_acquired.ToString ());
		}
		
		public override string Category { get { return "LevelUp"; } }
	}
}
