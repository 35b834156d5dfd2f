/*
 * Records opening leaderboards and the scene it was opened from.
 */
namespace AnalyticsEvent
{
	public class MPLeaderboardsClicked : BaseAnalyticsEvent
	{
		public MPLeaderboardsClicked(string scene)
		{
			// Every occurrence of Multiplayer is removed, so "MultiplayerMenu" becomes "Menu"; a
			// null scene throws here.
			AddParam("EnterFromScene", scene.Replace("Multiplayer", string.Empty));
		}
		
		public override string Category { get { return "MPLeaderboardsClicked"; } }
	}
}
