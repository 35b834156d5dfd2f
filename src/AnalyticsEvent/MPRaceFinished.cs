/*
 * Records the end of a multiplayer race: whether the player won as True or False, plus the score
 * and rank changes as text.
 */
namespace AnalyticsEvent
{
	public class MPRaceFinished : BaseAnalyticsEvent
	{
		public MPRaceFinished(bool playerWon, int scoreChange, int rankChange)
		{
			AddParam ("DidPlayerWin", playerWon.ToString());
			AddParam ("ScoreChange", scoreChange.ToString());
			AddParam ("RankChange", rankChange.ToString());
		}
		
		public override string Category { get { return "MPRaceFinished"; } }
	}
}
