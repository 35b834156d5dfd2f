/*
 * Simulates a social provider without any network service. It reports the user as always signed
 * in, and it answers leaderboard and picture requests after short delays through
 * Timer.Instance().StartTimer, which hands a single object argument to the callback. The callbacks
 * build generated PlayerScore data and raise the same base class events that a real provider would
 * raise, so listener code runs the same way. Achievement calls only pass messages to LogInternal,
 * and IsAchievementComplete always returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocialPlatforms
{
	public class Social_Printer : SocialBase
	{
		#region IAchievement implementation
		
		public override void ShowAchievementUI ()
		{
			LogInternal("Provider : ShowAchievementUI");
		}

		public override void ResetAchievements ()
		{
			LogInternal("Provider : ResetAchievements");
		}
		
		public override bool IsAchievementComplete (SocialManager.EAchievementType achievementType)
		{
			return false;
		}
		
		public override void SetAchievementProgressInternal (SocialManager.EAchievementType achievementType, float progress)
		{
			LogInternal("Provider : Mark Achievement Complete ["+achievementType+"]");
		}
		#endregion
		
		#region ILeaderboard implementation
		public override void SetLeaderboardScoreInternal (SocialManager.ELeaderboardType leaderboardType, int score, ulong context)
		{
			LogInternal("Provider : SetLeaderboardScoreInternal ["+leaderboardType+"]  with score :"+score);
			// After a 0.4 delay this reports success; the leaderboard type travels through the
			// timer as an object and is cast back in the lambda.
			Timer.Instance().StartTimer(0.4f, _leaderboardType => OnSetLeaderboardScoreFinished(true, (SocialManager.ELeaderboardType)_leaderboardType), leaderboardType);
		}
		
		public override void ShowLeaderboardUI ()
		{	
			LogInternal("Provider : ShowLeaderboardUI");
		}

		public override void RequestPlayerScore (string playerId, SocialManager.ELeaderboardType leaderboardType)
		{
			// IsUserAuthenticated is always true in this class, so this check never stops the
			// request.
			if (!IsUserAuthenticated())
				return;
			
			// Both arguments are packed into one dictionary because the timer callback takes a
			// single object.
			Dictionary<string, object> dict = new Dictionary<string , object>();
			dict["playerId"] = playerId;
			dict["leaderboardType"] = leaderboardType;
			
			Timer.Instance().StartTimer(0.6f, FakeRequestPlayerScoreFinished, dict);
		}
		
		public override void RequestScores (int startFrom, SocialManager.ELeaderboardType leaderboardType)
		{
			if (!IsUserAuthenticated())
				return;

			Timer.Instance().StartTimer(0.4f, FakeRequestScoresFinished, leaderboardType);
		}
		
		private void FakeRequestPlayerScoreFinished(object parametersDict){
			Dictionary<string, object> dict = parametersDict as Dictionary<string, object>;
			PlayerScore playerScore = new PlayerScore();
			
			playerScore.PlayerId = (string)dict["playerId"];
			// The boxed enum is unboxed as int before the enum cast, which only works while
			// ELeaderboardType's underlying type is int.
			playerScore.LeaderboardType = (SocialManager.ELeaderboardType)(int)dict["leaderboardType"];
			playerScore.Name = "User Sruser";
			playerScore.Rank = 25;
			playerScore.Score = 0;
			
			// Without an active animal the Context keeps its default of 0.
			if(Player.Instance.ActiveAnimal != null)
				playerScore.Context = GameUtils.EncodeAnimalToNumber(GameUtils.GetAnimalTypeWithAttachement(Player.Instance.ActiveAnimal), Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex);
			
			OnPlayerScoreRequestFinished(playerScore);
		}
		
		private void FakeRequestScoresFinished(object leaderboardTypeRaw){
			// Builds 20 entries: the local player first with rank 25, then generated players
			// ranked 2 to 20.
			RequestScoresResult requestScoresResult = new RequestScoresResult();
			requestScoresResult.PlayersCount = 1000;
			
			PlayerScore us = new PlayerScore();
			us.LeaderboardType = (SocialManager.ELeaderboardType)(int)leaderboardTypeRaw;
			us.PlayerId = this.LocalPlayerId;
			us.Name = "User Sruser";
			us.Rank = 25;
			us.Score = PlayerPrefs.GetInt(Multiplayer.MultiplayerPoints.PlayerPrefsPointsId) ;
			
			if(Player.Instance.ActiveAnimal != null)
				us.Context = GameUtils.EncodeAnimalToNumber(GameUtils.GetAnimalTypeWithAttachement(Player.Instance.ActiveAnimal), Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex);
			
			
			
			requestScoresResult.Add(us);
			
			for(int i = 2; i <= 20; i ++)
			{
				PlayerScore playerScore = new PlayerScore();
				
				playerScore.LeaderboardType = (SocialManager.ELeaderboardType)(int)leaderboardTypeRaw;
				playerScore.PlayerId = "playerId"+i;
				playerScore.Name = RandomUserName.Get(i);
				playerScore.Rank = i;
				// Random.Range on ints excludes its maximum, so this subtracts 0 to 9; for i = 2
				// the score falls between 181 and 190, and for i = 20 between 1 and 10.
				playerScore.Score = 210 - ((i * 10) + UnityEngine.Random.Range(0,10));
				// The "v2" suffix is added in one case out of three, since Range(0,3) gives 0, 1
				// or 2; Range(0,1) always gives a color option of 0.
				playerScore.Context = GameUtils.EncodeAnimalToNumber(GameUtils.GetRandomAnimal().Type +(UnityEngine.Random.Range(0,3) ==0 ? "v2" : string.Empty) , UnityEngine.Random.Range(0,1));
				
				requestScoresResult.Add(playerScore);
			}
			
			bool isError = UnityEngine.Random.Range(0,3)==0;
			
			isError = false;
			
			if(!isError)
				OnRequestScoresFinished(requestScoresResult);
			else
				OnRequestScoresFinished(null);
		}
		
		#endregion		
		
		#region SocialBase implementation	
		/// <summary>
		/// A fixed id: FakeRequestScoresFinished gives it to the local entry, and a picture loaded
		/// for this id is cached by OnPlayerPictureLoaded.
		/// </summary>
		public override string LocalPlayerId {
			get {
				return "local_player_fake_id";
			}
		}
		
		public override string LocalPlayerName {
			get {
				return "Local Player";
			}
		}
		
		public override void Initialize ()
		{
			LogInternal("SocialManager : Initialize");
		}

		public override bool IsUserAuthenticated ()
		{
			return true;
		}

		public override void LoadPlayerPicture (string playerId)
		{
			// After a 0.8 delay, every player id receives the same texture loaded from Resources.
			Timer.Instance().StartTimer(0.8f, HandlePlayerPictureLoaded, playerId);
			
			
		}
		private void LogInternal(string log){
		}
		#endregion
		
		private void HandlePlayerPictureLoaded(object playerId)
		{
			// Resources.Load returns null when the asset is missing, and that null is then passed
			// on as the picture.
			base.OnPlayerPictureLoaded((string)playerId, Resources.Load<Texture2D>("Bosses/map_boss2"));
		}
	}
}
