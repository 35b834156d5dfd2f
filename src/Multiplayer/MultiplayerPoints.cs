/*
 * Keeps the local multiplayer score in PlayerPrefs, never below zero, and syncs it with the
 * multiplayer leaderboard through SocialManager. The singleton subscribes to two SocialManager
 * events when it is first created. A leaderboard score report for the local player that beats the
 * stored score is adopted once. The outcome of a leaderboard write is passed on through
 * SyncWithLeaderboardFinished.
 */
using UnityEngine;
using SocialPlatforms;

namespace Multiplayer
{		
	public class MultiplayerPoints
	{
		public static readonly string PlayerPrefsPointsId = "multiplayer.leaderboard.score";
		private static MultiplayerPoints m_instance;
		private bool m_syncPoints = true;
		
		public event System.Action<bool> SyncWithLeaderboardFinished;
		
		private MultiplayerPoints()
		{
		}
		
		public static MultiplayerPoints Instance()
		{
			if(m_instance == null)
			{
				m_instance = new MultiplayerPoints();
				// Handlers are attached only when the instance is created, so each is subscribed
				// once.
				SocialManager.Instance.PlayerScoreRequestFinished += m_instance.HandlePlayerScoreRequestFinished;
				SocialManager.Instance.SetLeaderboardScoreFinished += m_instance.HandleSetLeaderboardScoreFinished;
			}
			return m_instance;
		}
		

		
		public int GetPoints()
		{
			// Returns 0 while no score is stored.
			return PlayerPrefs.GetInt(PlayerPrefsPointsId);
		}
		
		public void SetPoints(int points)
		{
			// Totals are clamped at zero, e.g. 5 plus -20 stores 0.
			PlayerPrefs.SetInt(PlayerPrefsPointsId, Mathf.Max(points, 0));
		}
		
		public void AddPoints(int points)
		{
			SetPoints(GetPoints() + points);
		}
		
		public void SyncWithLeaderboard()
		{
			// Sends the stored points with a number encoding the active animal's type with
			// attachment and its colour option.
			ulong petEncoded = GameUtils.EncodeAnimalToNumber(GameUtils.GetAnimalTypeWithAttachement(global::Player.Instance.ActiveAnimal), global::Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex);
			SocialManager.Instance.SetLeaderboardsScore(SocialManager.ELeaderboardType.MULTIPLAYER, GetPoints(), petEncoded);
		}
		
		/// <summary>
		/// Example: stored 40 and a reported 55 stores 55 and clears m_syncPoints, so later reports
		/// are ignored. A report of 30 leaves the flag set.
		/// </summary>
		private void HandlePlayerScoreRequestFinished(PlayerScore playerScore)
		{
			if(m_syncPoints && playerScore != null && playerScore.PlayerId == SocialManager.Instance.LocalPlayerId && playerScore.Score > GetPoints())
			{
				SetPoints(playerScore.Score);
				m_syncPoints = false;
			}
		}
		
		/// <summary>
		/// A successful write to another leaderboard raises nothing, while any failure raises the
		/// event with false, whichever leaderboard it came from.
		/// </summary>
		private void HandleSetLeaderboardScoreFinished(bool success, SocialManager.ELeaderboardType leaderboardType)
		{
			if(success && leaderboardType == SocialManager.ELeaderboardType.MULTIPLAYER)
			{
				if(SyncWithLeaderboardFinished != null)
				{
					SyncWithLeaderboardFinished(success);
				}
			}
			else if(!success)
			{
				if(SyncWithLeaderboardFinished != null)
				{
					SyncWithLeaderboardFinished(false);
				}
			}
		}
	}
}
