/*
 * Defines the shared data types and the base provider class for achievements, leaderboards and
 * sign-in. PlayerScore holds one leaderboard entry, and its Context number is handed to GameUtils
 * by GetAnimal; RequestScoresResult is a list of those entries plus a total player count.
 * SocialBase gives every operation a default that does nothing or returns an empty or false value,
 * so a platform subclass overrides only what it supports. Results come back asynchronously: a
 * subclass calls the protected On... and ServiceAuthenticated methods, and those raise the public
 * events and delegates. Achievement and leaderboard lookups scan cached arrays for the id string
 * that the overridable UID methods produce.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace SocialPlatforms
{
	/// <summary>
	/// Represent player Score during a leaderboard execise
	/// </summary>
	public class PlayerScore
	{
		public string PlayerId {get;set;}
		public SocialManager.ELeaderboardType LeaderboardType {get;set;}
		public string Name {get;set;}
		public int Score {get;set;}
		public int Rank {get;set;}
		
		/// <summary>
		/// Packed value carried with the leaderboard entry; GetAnimal hands it to GameUtils to
		/// decode, and an entry built with no active animal keeps the default of 0.
		/// </summary>
		public ulong Context {get;set;}
		
		/// <summary>
		/// Helper : decode the animal stored in Context
		/// </summary>
		/// <param name='animalType'>
		/// Animal type.
		/// </param>
		/// <param name='colorOption'>
		/// Color option.
		/// </param>
		public void GetAnimal(out string animalType, out int colorOption)
		{
			GameUtils.DecodeAnimalFromNumber(Context, out animalType, out colorOption);
		}
	}
	
	/// <summary>
	/// Represent the entries returned by a leaderboard request
	/// </summary>
	public class RequestScoresResult : List<PlayerScore>
	{
		/// <summary>
		/// Total count reported by the provider, kept apart from the list's Count, which only
		/// covers the entries actually returned in this result.
		/// </summary>
		public long PlayersCount {get;set;}
		
	}
	
	/// <summary>
	/// Social base.
	/// </summary>
	public class SocialBase
	{
		/// <summary>
		/// Nothing in this class assigns it, so until a subclass fills it GetAchievement returns
		/// null and IsAchievementComplete returns false.
		/// </summary>
		protected IAchievement[] _achievementsInProgress;
		
		protected ILeaderboard[] _allLeaderboards;
		
		private Texture2D m_localPlayerCachedPicture;

		public delegate void OnServiceAuthenticated(bool result);
		/// <summary>
		/// Starts with an empty handler so ServiceAuthenticated can invoke it without a null check;
		/// subscribers are added alongside it.
		/// </summary>
		public event OnServiceAuthenticated onServiceAuthenticated = (bool a) => {
		};

		#region IAchievement implementation		
		
		public virtual void ShowAchievementUI ()
		{
		}
		
		public virtual void ResetAchievements ()
		{
		}
		
		public virtual void SetAchievementProgressInternal(SocialManager.EAchievementType achievmentType, float progress)
		{
		}

		/// <summary>
		/// Returns false both when the achievement is not found and when it is found but not
		/// completed, so callers cannot tell the two cases apart.
		/// </summary>
		public virtual bool IsAchievementComplete (SocialManager.EAchievementType achievmentType)
		{
			IAchievement achievement = GetAchievement(achievmentType);
			if (achievement != null)
				return achievement.completed;
			
			return false;
		}
		
		/// <summary>
		/// Linear search comparing each cached item's id with the UID for the type; the first match
		/// wins, and null comes back when the array is null or nothing matches.
		/// </summary>
		protected IAchievement GetAchievement (SocialManager.EAchievementType achievmentType)
		{
			if (_achievementsInProgress == null)
				return null;
			
			string uid = GetAchivementUID(achievmentType);
			
			foreach (IAchievement item in _achievementsInProgress) 
			{
				if (item.id == uid)
					return item;	
			}
			
			return null;
		}
		
		/// <summary>
		/// The default id is the enum member's name, so EAchievementType.Winner gives "Winner";
		/// platform subclasses override this with their own ids.
		/// </summary>
		public virtual string GetAchivementUID (SocialManager.EAchievementType type)
		{			
			return type.ToString();
		}
		#endregion
		
		#region ILeaderboard implementation		
		/// <summary>
		/// Raised through the protected On... methods once a subclass gets a reply; the score
		/// events may carry null when the provider returned no data.
		/// </summary>
		public event Action<PlayerScore> PlayerScoreRequestFinished;
		public event Action<RequestScoresResult> RequestScoresFinished;
		public event Action<bool, SocialManager.ELeaderboardType> SetLeaderboardScoreFinished;
		
		public virtual void SetLeaderboardScoreInternal (SocialManager.ELeaderboardType leaderboardType, int score, ulong context)
		{			
		}
		
		public virtual void ShowLeaderboardUI()
		{
		}

		public virtual void RequestPlayerScore(string playerId, SocialManager.ELeaderboardType leaderboardType)
		{
		}
		
		public virtual void RequestScores (int startFrom, SocialManager.ELeaderboardType leaderboardType)
		{
		}
		
		/// <summary>
		/// Same lookup as GetAchievement, over the leaderboard array and using GetLeaderboardUID
		/// for the id.
		/// </summary>
		protected ILeaderboard GetLeaderboard (SocialManager.ELeaderboardType leaderboardType)
		{
			if (_allLeaderboards == null)
				return null;
			
			string uid = GetLeaderboardUID(leaderboardType);
			
			foreach (ILeaderboard item in _allLeaderboards) 
			{
				if (item.id == uid)
					return item;	
			}
			
			return null;
		}

		protected virtual string GetLeaderboardUID (SocialManager.ELeaderboardType type)
		{
			return type.ToString();
		}
		
		/// <summary>
		/// Any id maps to FASTEST_CREATURE here; subclasses fall back to this when their own
		/// reverse lookup finds no match.
		/// </summary>
		protected virtual SocialManager.ELeaderboardType GetLeaderboardType (string leaderboardId)
		{
			return SocialManager.ELeaderboardType.FASTEST_CREATURE;
		}
	
		/// <summary>
		/// These three events have no default handler, unlike onServiceAuthenticated, so each raise
		/// checks for null first.
		/// </summary>
		protected virtual void OnPlayerScoreRequestFinished(PlayerScore playerScore)
		{
			if (PlayerScoreRequestFinished != null)
				PlayerScoreRequestFinished(playerScore);
		}

		protected virtual void OnRequestScoresFinished(RequestScoresResult playerScores)
		{
			if (RequestScoresFinished != null)
				RequestScoresFinished(playerScores);
		}
		
		protected virtual void OnSetLeaderboardScoreFinished(bool success, SocialManager.ELeaderboardType leaderboardType)
		{
			if (SetLeaderboardScoreFinished != null)
				SetLeaderboardScoreFinished(success, leaderboardType);
		}
		#endregion		
		
		#region IAuthenticate implementation
		/// <summary>
		/// Empty by default; OnPlayerPictureLoaded compares against this value to decide whether to
		/// cache a picture.
		/// </summary>
		public virtual string LocalPlayerId
		{
			get
			{
				return string.Empty;
			}
		}
		
		public virtual string LocalPlayerName
		{
			get
			{
				return String.Empty;
			}
		}
		
		/// <summary>
		/// Gets the local player cached picture.
		/// </summary>
		/// <value>
		/// The local player cached picture.
		/// </value>
		public Texture2D LocalPlayerCachedPicture
		{
			get
			{
				return m_localPlayerCachedPicture;
			}
		}
		
		public virtual void Initialize()
		{
			
		}

		public virtual void SignIn()
		{

		}

		public virtual void SignOut()
		{
			
		}
		
		public virtual void OnEnable()
		{
		}
		
		public virtual void OnDisable()
		{
		}

		public virtual bool IsUserAuthenticated ()
		{
			return false;
		}
		#endregion

		public virtual void LoadPlayerPicture(string playerId)
		{
		}
		/// <summary>
		/// A public delegate field rather than an event, so outside code can assign or invoke it as
		/// well as subscribe to it.
		/// </summary>
		public System.Action<string, Texture2D> PlayerPictureLoaded;
		
		/// <summary>
		/// Services the authenticated.
		/// </summary>
		/// <param name='result'>
		/// Result.
		/// </param>
		protected void ServiceAuthenticated(bool result)
		{
			Debug.Log("Provider Login :"+result);
			onServiceAuthenticated(result);
		}
		
		/// <summary>
		/// Android or Ios should implement this method and return event when a picture has been loaded
		/// </summary>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		protected virtual void OnPlayerPictureLoaded(string playerId, Texture2D picture)
		{
			// Only a picture whose id matches LocalPlayerId is cached, so LocalPlayerCachedPicture
			// holds the last local picture; pictures of other players are only passed on to
			// listeners.
			if (playerId == LocalPlayerId)
				m_localPlayerCachedPicture = picture;
			
			if (PlayerPictureLoaded != null)
				PlayerPictureLoaded(playerId, picture);
		}
	}
}
