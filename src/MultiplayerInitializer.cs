/*
 * Starts multiplayer once the social service is authenticated. It creates the points singleton,
 * then refreshes the multiplayer game and requests multiplayer leaderboard scores, either at once
 * or after a successful authentication event.
 */
using Multiplayer;

public class MultiplayerInitializer
{	
	public static void Initialize()
	{
		// Does nothing while a match against a non-bot opponent is ready.
		if(MultiplayerHelper.Instance().GetGameStatus() == MultiplayerHelper.GameStatus.Ready && !MultiplayerHelper.Instance().IsOpponentBot)
		{
			return;
		}
		
		MultiplayerPoints.Instance();
		if (SocialManager.Instance.IsServiceAuthenticated())
		{
			InitializeMultiplayer();
		}
		else
		{
			// Removing the handler before adding it keeps a single subscription when Initialize
			// runs more than once.
			SocialManager.Instance.PlayerAuthenticationFinished -= OnPlayerAuthenticationFinished;
			SocialManager.Instance.PlayerAuthenticationFinished += OnPlayerAuthenticationFinished;
		}
	}
	
	private static void OnPlayerAuthenticationFinished(bool success)
	{
		if (success)
		{
			InitializeMultiplayer();
		}
	}
	
	private static void InitializeMultiplayer()
	{
		MultiplayerHelper.Instance().RefreshMultiplayerGame(false);
		SocialManager.Instance.RequestScores(1, SocialManager.ELeaderboardType.MULTIPLAYER);
	}
}
