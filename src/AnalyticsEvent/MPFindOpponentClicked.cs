/*
 * Copies six MPMenuRefresh values through its setters, which add the matching parameters.
 * findOpponentCount is not copied, so it stays at -1 and has no parameter.
 */
namespace AnalyticsEvent
{
	public class MPFindOpponentClicked : MPMenuRefresh
	{
		public MPFindOpponentClicked(MPMenuRefresh original)
		{
			difficulty = original.difficulty;
			opponentTierLevel = original.opponentTierLevel;
			opponentRating = original.opponentRating;
			opponentRank = original.opponentRank;
			opponentAnimalType = original.opponentAnimalType;
			localAnimalType = original.localAnimalType;
		}
		
		public override string Category { get { return "MPFindOpponentClicked"; } }
	}
}
