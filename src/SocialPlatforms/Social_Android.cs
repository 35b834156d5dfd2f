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
			if (IsUserAuthenticated ())
				GoogleGPGS.Instance().ShowAllLeaderboards();
		}

		
		public override void SetLeaderboardScoreInternal (SocialManager.ELeaderboardType leaderboardType, int score, ulong context)
		{	
			string uid = GetLeaderboardUID(leaderboardType);
			GoogleGPGS.Instance().SubmitScore(uid,score);
		}
		
		protected override string GetLeaderboardUID (SocialManager.ELeaderboardType type)
		{
			switch (type)
			{
			case SocialManager.ELeaderboardType.FASTEST_CREATURE:
				return "YOUR_LEADERBOARD_ID_FASTEST_CREATURE";
			case SocialManager.ELeaderboardType.RICHEST_TRAINER:
				return "YOUR_LEADERBOARD_ID_RICHEST_TRAINER";
			case SocialManager.ELeaderboardType.MOST_EXPERIENCED_TRAINER:
				return "YOUR_LEADERBOARD_ID_MOST_EXPERIENCED_TRAINER";
			default :
				Debug.LogError("SocialManager : NotImplemented Leaderboard : "+type);
				return type.ToString();
			}
		}


		private void OnScoreSubmitted(string leaderboardId)
		{
			Debug.Log("OnScoreSubmitted");
		}
		
		private void OnFailedToSubmitScore(string leaderboardId, string error)
		{
			Debug.Log("OnFailedToSubmitScore. leaderboardId: " + leaderboardId + ", error: " + error);
		}
		#endregion
		
		
		
		#region IAuthenticate implementation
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
