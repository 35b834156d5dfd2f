/*
 * Backs the SocialBase contract with the GoogleGPGS plugin. Outgoing requests go straight to
 * GoogleGPGS.Instance(), and replies arrive through static GoogleGPGSAgent events that OnEnable
 * subscribes to and OnDisable removes. Replies are therefore handled only between those two calls.
 * Enum values are turned into platform ids by switch tables, and ids coming back in callbacks are
 * turned into enum values by scanning the enum through the same table. Score callbacks convert
 * each GoogleLeaderboardScore into a PlayerScore and raise the base class events, and login
 * callbacks report through ServiceAuthenticated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocialPlatforms
{
	public class Social_Android : SocialBase
	{

		public Social_Android ()
		{
		}
		
		#region IAchievement implementation
		
		public override void ShowAchievementUI ()
		{
			// When the user is not signed in nothing is shown and no event is raised.
			if (IsUserAuthenticated ())
				GoogleGPGS.Instance().ShowAchievements();
		}
		
		public override void SetAchievementProgressInternal (SocialManager.EAchievementType achievementType, float progress)
		{
			string uid = GetAchivementUID(achievementType);
			GoogleGPGS.Instance().UnlockAchievement(uid);
		}
		
		public override string GetAchivementUID (SocialManager.EAchievementType type)
		{
			// Each achievement type maps to its platform id; an unmapped value logs an error and
			// falls back to the enum name, as the base class does.
			switch (type)
			{
			case SocialManager.EAchievementType.License_To_Win:
				return "YOUR_ACHIEVEMENT_ID_LICENSE_TO_WIN";
			case SocialManager.EAchievementType.Animal_Trainer:
				return "YOUR_ACHIEVEMENT_ID_ANIMAL_TRAINER";
			case SocialManager.EAchievementType.Winner:
				return "YOUR_ACHIEVEMENT_ID_WINNER";
			case SocialManager.EAchievementType.Oh_Joy:
				return "YOUR_ACHIEVEMENT_ID_OH_JOY";
			case SocialManager.EAchievementType.Rise_And_Shine:
				return "YOUR_ACHIEVEMENT_ID_RISE_AND_SHINE";
			case SocialManager.EAchievementType.Tame_Your_Friends:
				return "YOUR_ACHIEVEMENT_ID_TAME_YOUR_FRIENDS";
			case SocialManager.EAchievementType.Badass:
				return "YOUR_ACHIEVEMENT_ID_BADASS";
			case SocialManager.EAchievementType.Born_To_Win:
				return "YOUR_ACHIEVEMENT_ID_BORN_TO_WIN";
			case SocialManager.EAchievementType.Glutton:
				return "YOUR_ACHIEVEMENT_ID_GLUTTON";
			case SocialManager.EAchievementType.Long_Nose:
				return "YOUR_ACHIEVEMENT_ID_LONG_NOSE";
			case SocialManager.EAchievementType.To_Heart_Through_Stomach:
				return "YOUR_ACHIEVEMENT_ID_TO_HEART_THROUGH_STOMACH";
			case SocialManager.EAchievementType.Kangaroo:
				return "YOUR_ACHIEVEMENT_ID_KANGAROO";
			case SocialManager.EAchievementType.Supersonic:
				return "YOUR_ACHIEVEMENT_ID_SUPERSONIC";
			case SocialManager.EAchievementType.Grasshopper:
				return "YOUR_ACHIEVEMENT_ID_GRASSHOPPER";
			case SocialManager.EAchievementType.Feline_Agility:
				return "YOUR_ACHIEVEMENT_ID_FELINE_AGILITY";
			case SocialManager.EAchievementType.Trophy_Hunter:
				return "YOUR_ACHIEVEMENT_ID_TROPHY_HUNTER";
			case SocialManager.EAchievementType.Croesus:
				return "YOUR_ACHIEVEMENT_ID_CROESUS";
			case SocialManager.EAchievementType.Solomon:
				return "YOUR_ACHIEVEMENT_ID_SOLOMON";
			case SocialManager.EAchievementType.Semi_Serious_Collector:
				return "YOUR_ACHIEVEMENT_ID_SEMI_SERIOUS_COLLECTOR";
			case SocialManager.EAchievementType.Reptilian:
				return "YOUR_ACHIEVEMENT_ID_REPTILIAN";
			case SocialManager.EAchievementType.Serious_Collector:
				return "YOUR_ACHIEVEMENT_ID_SERIOUS_COLLECTOR";
			case SocialManager.EAchievementType.Magician:
				return "YOUR_ACHIEVEMENT_ID_MAGICIAN";
			case SocialManager.EAchievementType.Run_With_The_Wolves:
				return "YOUR_ACHIEVEMENT_ID_RUN_WITH_THE_WOLVES";
			default :
				Debug.LogError("SocialManager : NotImplemented Android Achievement : "+type);
				return type.ToString();
			}
		}
		/// <summary>
		/// Only logs; no SocialBase event exists for achievement results, so callers get no
		/// completion notice.
		/// </summary>
		private void OnAchievementUnlocked(string achievementId)
		{
			Debug.Log("OnAchievementUnlocked. achievementId: " + achievementId);
		}

		private void OnFailedToUnlockAchievement(string achievementId, string error)
		{
			Debug.Log("OnFailedToUnlockAchievement. achievementId: " + achievementId + ", error: " + error);
		}

		#endregion

		#region ILeaderboard implementation
		public override void ShowLeaderboardUI ()
		{
			// Like ShowAchievementUI, this does nothing when the user is not signed in.
			if (IsUserAuthenticated ())
				GoogleGPGS.Instance().ShowAllLeaderboards();
		}

		
		public override void SetLeaderboardScoreInternal (SocialManager.ELeaderboardType leaderboardType, int score, ulong context)
		{	
			string uid = GetLeaderboardUID(leaderboardType);
			GoogleGPGS.Instance().SubmitScore(uid,score,context);
		}

		public override void RequestPlayerScore (string playerId, SocialManager.ELeaderboardType leaderboardType)
		{
			GoogleGPGS.Instance().LoadPlayerLeaderboardScore(GetLeaderboardUID(leaderboardType), playerId);
		}

		public override void RequestScores (int startFrom, SocialManager.ELeaderboardType leaderboardType)
		{
			GoogleGPGS.Instance().LoadLeaderboardScores(GetLeaderboardUID(leaderboardType), GoogleLeaderboardTimeSpan.ALL, 20, GoogleLeaderboardCollection.PUBLIC, true);
		}
		
		protected override string GetLeaderboardUID (SocialManager.ELeaderboardType type)
		{
			// Same fallback pattern as GetAchivementUID: an unmapped value logs an error and
			// returns the enum name.
			switch (type)
			{
			case SocialManager.ELeaderboardType.FASTEST_CREATURE:
				return "YOUR_LEADERBOARD_ID_FASTEST_CREATURE";
			case SocialManager.ELeaderboardType.RICHEST_TRAINER:
				return "YOUR_LEADERBOARD_ID_RICHEST_TRAINER";
			case SocialManager.ELeaderboardType.MOST_EXPERIENCED_TRAINER:
				return "YOUR_LEADERBOARD_ID_MOST_EXPERIENCED_TRAINER";
			case SocialManager.ELeaderboardType.MULTIPLAYER:
				return "YOUR_LEADERBOARD_ID_MULTIPLAYER";
			default :
				Debug.LogError("SocialManager : NotImplemented Leaderboard : "+type);
				return type.ToString();
			}
		}


		protected override SocialManager.ELeaderboardType GetLeaderboardType (string leaderboardId)
		{
			foreach (SocialManager.ELeaderboardType type in Enum.GetValues(typeof(SocialManager.ELeaderboardType)))
			{
				if (GetLeaderboardUID(type) == leaderboardId)
					return type;
			}
			return base.GetLeaderboardType(leaderboardId);
		}

		private void OnScoreSubmitted(string leaderboardId)
		{
			Debug.Log("OnScoreSubmitted");
			OnSetLeaderboardScoreFinished(true, GetLeaderboardType(leaderboardId));
		}
		
		private void OnFailedToSubmitScore(string leaderboardId, string error)
		{
			Debug.Log("OnFailedToSubmitScore. leaderboardId: " + leaderboardId + ", error: " + error);
			OnSetLeaderboardScoreFinished(false, GetLeaderboardType(leaderboardId));
		}

		private PlayerScore ToPlayerScore(string leaderboardId, GoogleLeaderboardScore score)
		{
			PlayerScore playerScore = new PlayerScore();
			playerScore.PlayerId = score.playerId;
			playerScore.LeaderboardType = GetLeaderboardType(leaderboardId);
			playerScore.Name = score.playerName;
			playerScore.Score = (int)score.score;
			playerScore.Rank = score.rank;
			playerScore.Context = score.context;
			return playerScore;
		}

		private void OnLeaderboardScoresLoaded(string leaderboardId, long playersCount, List<GoogleLeaderboardScore> scores)
		{
			if (scores == null)
			{
				OnRequestScoresFinished(null);
				return;
			}
			RequestScoresResult result = new RequestScoresResult();
			result.PlayersCount = playersCount;
			foreach (GoogleLeaderboardScore score in scores)
				result.Add(ToPlayerScore(leaderboardId, score));
			OnRequestScoresFinished(result);
		}

		private void OnPlayerLeaderboardScoreLoaded(string leaderboardId, string playerId, GoogleLeaderboardScore score)
		{
			OnPlayerScoreRequestFinished(score == null ? null : ToPlayerScore(leaderboardId, score));
		}
		#endregion
		
		
		
		#region IAuthenticate implementation
		public override string LocalPlayerId
		{
			get { return GoogleGPGS.Instance().GetLocalPlayerId(); }
		}

		public override string LocalPlayerName
		{
			get { return GoogleGPGS.Instance().GetLocalPlayerName(); }
		}

		public override void Initialize ()
		{
		}

		public override void SignIn ()
		{
			GoogleGPGS.Instance().Login();
		}

		public override void SignOut ()
		{
			if (IsUserAuthenticated ())
				GoogleGPGS.Instance().Logout();
		}

		public override bool IsUserAuthenticated ()
		{
			return GoogleGPGS.Instance().IsUserLoggedIn();
		}
		#endregion

		public override void LoadPlayerPicture (string playerId)
		{
			GoogleGPGS.Instance().LoadPlayerPicture(playerId);
		}
		
		#region SocialBase implementation 		
		public override void OnEnable ()
		{
			GoogleGPGSAgent.OnUserLoggedIn += OnUserLoggedIn;
			GoogleGPGSAgent.OnUserFailedToLogIn += OnUserFailedToLogIn;
			GoogleGPGSAgent.OnUserLoggedOut += OnUserLoggedOut;	
			
			// Achievements
			GoogleGPGSAgent.OnAchievementUnlocked += OnAchievementUnlocked;
			GoogleGPGSAgent.OnFailedToUnlockAchievement += OnFailedToUnlockAchievement;
			
			// Leaderboards
			GoogleGPGSAgent.OnScoreSubmitted += OnScoreSubmitted;
			GoogleGPGSAgent.OnFailedToSubmitScore += OnFailedToSubmitScore;
			GoogleGPGSAgent.OnLeaderboardScoresLoaded += OnLeaderboardScoresLoaded;
			GoogleGPGSAgent.OnPlayerLeaderboardScoreLoaded += OnPlayerLeaderboardScoreLoaded;
			GoogleGPGSAgent.OnPlayerPictureLoaded += OnPlayerPictureLoaded;
		}
		
		public override void OnDisable ()
		{
			GoogleGPGSAgent.OnUserLoggedIn -= OnUserLoggedIn;
			GoogleGPGSAgent.OnUserFailedToLogIn -= OnUserFailedToLogIn;
			GoogleGPGSAgent.OnUserLoggedOut -= OnUserLoggedOut;
			
			// Achievements
			GoogleGPGSAgent.OnAchievementUnlocked -= OnAchievementUnlocked;
			GoogleGPGSAgent.OnFailedToUnlockAchievement -= OnFailedToUnlockAchievement;
			
			// Leaderboards
			GoogleGPGSAgent.OnScoreSubmitted -= OnScoreSubmitted;
			GoogleGPGSAgent.OnFailedToSubmitScore -= OnFailedToSubmitScore;			
			GoogleGPGSAgent.OnLeaderboardScoresLoaded -= OnLeaderboardScoresLoaded;
			GoogleGPGSAgent.OnPlayerLeaderboardScoreLoaded -= OnPlayerLeaderboardScoreLoaded;
			GoogleGPGSAgent.OnPlayerPictureLoaded -= OnPlayerPictureLoaded;
		}
		#endregion
		
		
		#region Events watchers
		private void OnUserLoggedIn ()
		{
			ServiceAuthenticated(true);
			Debug.Log("OnUserLoggedIn");
		}
		
		private void OnUserFailedToLogIn (string error)
		{
			ServiceAuthenticated(false);
			Debug.Log("OnUserFailedToLogIn: " + error);
		}

		private void OnUserLoggedOut ()
		{
			Debug.Log("OnUserLoggedOut");
		}
		#endregion
	}
}
