using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace Multiplayer
{
	public class MultiplayerHelper : MonoBehaviour
	{
		public enum GameStatus
		{
			/// <summary>
			/// Multiplayer is not ready - have to call RefreshMultiplayerGame.
			/// </summary>
			NotReady,

			/// <summary>
			/// Refreshing is running in progress.
			/// </summary>
			Refreshing,

			/// <summary>
			/// Multiplayer is ready - opponent is found.
			/// </summary>
			Ready,

			/// <summary>
			/// Multiplayer is ready - opponent is not found.
			/// </summary>
			ReadyNoOpponent,
			
			/// <summary>
			/// Refreshing has failed.
			/// </summary>
			Failed,
		};

		public event Action MultiplayerGameRefreshStarted;
		public event Action MultiplayerGameRefreshed;

		private enum TaskStatus
		{
			Waiting,
			Success,
			Failure,
		};

		private const string DefaultPlayerPictureResource = "Textures/genericavatar";
		private const string BotOpponentId = "bot";

		private static MultiplayerHelper m_instance;

		private bool m_isFailed;
		private bool m_isRefreshingMultiplayerGame;

		private TaskStatus m_loginToGc = TaskStatus.Waiting;
		private TaskStatus m_registeringToMp = TaskStatus.Waiting;
		private TaskStatus m_refreshingMatch = TaskStatus.Waiting;
		private TaskStatus m_downloadingPlayerPhoto = TaskStatus.Waiting;
		private TaskStatus m_gettingPlayerRank = TaskStatus.Waiting;

		private Texture2D m_defaultPlayerPicture;

		private int m_playerRank;

		private Texture2D m_opponentPhoto;
		private int m_opponentRank;
		private Player m_opponent;

		public Texture2D PlayerPhoto
		{ 
			get
			{
				// Use player photo from the social manager if it is correctly downloaded. Default picture otherwise.
				if (SocialManager.Instance.LocalPlayerCachedPicture != null)
				{
					return SocialManager.Instance.LocalPlayerCachedPicture;
				}

				return m_defaultPlayerPicture;
			}
		}

		public int PlayerRank { get { return m_playerRank; } }

		public Texture2D OpponentPhoto
		{
			get
			{
				if (m_opponentPhoto != null)
				{
					return m_opponentPhoto;
				}

				return m_defaultPlayerPicture;
			}
		}

		public int OpponentRank { get { return m_opponentRank; } }

		public Player Opponent { get { return m_opponent; } }

		public bool IsOpponentBot { get { return m_opponent != null && m_opponent.PlayerId == BotOpponentId; } }

		public static MultiplayerHelper Instance()
		{
			if (m_instance == null)
			{
				GameObject helperObj = new GameObject("MultiplayerHelper", new Type[] { typeof(MultiplayerHelper) });

				m_instance = helperObj.GetComponent<MultiplayerHelper>();
				DontDestroyOnLoad(helperObj);

				m_instance.RegisterEvents();

				// Initialize default player picture.
				m_instance.m_defaultPlayerPicture = Resources.Load<Texture2D>(DefaultPlayerPictureResource);
			}
			
			return m_instance;
		}

		public static void RegisterForMpWithActiveAnimal()
		{
			global::Player player = global::Player.Instance;
			
			if (player == null || player.ActiveAnimal == null)
			{
				return;
			}
			
			MultiplayerManager.Instance().RegisterForMultiplayer(
				GameUtils.GetAnimalTypeWithAttachement(player.ActiveAnimal),
				player.ActiveAnimal.ColorOption.ColorOptionIndex,
				player.ActiveAnimal.GetUpgradeByType("muscles").Level,
				player.ActiveAnimal.GetUpgradeByType("lung").Level,
				player.ActiveAnimal.GetUpgradeByType("reflex").Level,
				player.ActiveAnimal.GetUpgradeByType("boost").Level,
				player.ActiveAnimal.GetUpgradeByType("boost2").Level);
		}

		public static int CalculateRating(Player player)
		{
			return Animal.CalculateRating(GameUtils.GetBaseAnimalType(player.AnimalType), player.MusclesLevel, player.LungsLevel, player.HeartLevel, player.BellyLevel, player.ButtocksLevel);
		}

		/// <summary>
		/// Gets the current game status of the multiplayer.
		/// </summary>
		/// <returns>Current multiplayer game status.</returns>
		public GameStatus GetGameStatus()
		{
			if (m_isRefreshingMultiplayerGame)
			{
				return GameStatus.Refreshing;
			}

			if (m_isFailed) 
			{
				return GameStatus.Failed;
			}

			if (MultiplayerManager.Instance().IsRegisteredForMultiplayer)
			{
				if (m_opponent != null)
				{
					return GameStatus.Ready;
				}

				return GameStatus.ReadyNoOpponent;
			}

			return GameStatus.NotReady;
		}
				
		public void RefreshMultiplayerGame(bool startNewMatch)
		{				
			global::Player player = global::Player.Instance;

			if (player == null || player.ActiveAnimal == null)
			{
				return;
			}

			// Refreshing is already running.
			if (m_isRefreshingMultiplayerGame) 
			{
				return;
			}

			m_isFailed = false;
			m_isRefreshingMultiplayerGame = true;
			m_opponentPhoto = null;
			m_opponentRank = 0;
			m_opponent = null;
			
			// Initialize status of tasks.
			m_loginToGc = TaskStatus.Waiting;
			m_registeringToMp = TaskStatus.Waiting;
			m_refreshingMatch = TaskStatus.Waiting;
			m_downloadingPlayerPhoto = TaskStatus.Waiting;
			m_gettingPlayerRank = TaskStatus.Waiting;

			if (MultiplayerGameRefreshStarted != null)
			{
				MultiplayerGameRefreshStarted();
			}

			StartCoroutine(RefreshMultiplayerGameCoroutine(startNewMatch));
		}

		private void RegisterEvents()
		{
			// Match refreshes.
			MultiplayerManager.Instance().MatchRefreshed += HandleMatchRefreshed;

			// Multiplayer registration.
			MultiplayerManager.Instance().RegisterForMultiplayerFinished += HandleRegisterForMultiplayerFinished;
			
			// Social manager authentication.
			SocialManager.Instance.PlayerAuthenticationFinished += HandlePlayerAuthenticationFinished;

			// Social manager downloads.
			SocialManager.Instance.PlayerPictureLoaded += HandlePlayerPictureLoaded;
			SocialManager.Instance.PlayerScoreRequestFinished += HandlePlayerScoreRequestFinished;
		}

		private void CreateFakeOpponent()
		{
			Animal animal = global::Player.Instance.ActiveAnimal;

			if (animal == null)
			{
				return;
			}

			m_opponentPhoto = m_defaultPlayerPicture;
			m_opponentRank = UnityEngine.Random.Range(1000, 10000);
			m_opponent = new Player();
			m_opponent.PlayerId = BotOpponentId;
			m_opponent.PlayerName = RandomUserName.GetRandom();
			m_opponent.AnimalType = GameUtils.GetRandomAnimal().Type;
			m_opponent.AnimalType += UnityEngine.Random.Range(0, 3) == 0 ? "v2" : string.Empty;
			m_opponent.ColorIndex = UnityEngine.Random.Range(0, 1);
			m_opponent.MusclesLevel = Mathf.Clamp(animal.GetUpgradeByType("muscles").Level + UnityEngine.Random.Range(-2, 1),     0, 4);
			m_opponent.LungsLevel   = Mathf.Clamp(animal.GetUpgradeByType("lung").Level    + UnityEngine.Random.Range(-2, 1),     0, 4);
			m_opponent.HeartLevel   = Mathf.Clamp(animal.GetUpgradeByType("reflex").Level  + UnityEngine.Random.Range(-2, 1),     0, 4);
			m_opponent.BellyLevel   = Mathf.Clamp(animal.GetUpgradeByType("boost").Level   + UnityEngine.Random.Range(-2, 1),     0, 4);
			m_opponent.ButtocksLevel = Mathf.Clamp(animal.GetUpgradeByType("boost2").Level + UnityEngine.Random.Range(-2, 1),     0, 4);
		}

		private IEnumerator RefreshMultiplayerGameCoroutine(bool startNewMatch)
		{
			Debug.Log("[Multiplayer] RefreshMultiplayerGameCoroutine enter");
			
			// Login to GameCenter/GooglePlay.
			Debug.Log("[Multiplayer] Starting LoginToGcCoroutine()");
			yield return StartCoroutine(LoginToGcCoroutine());
			Debug.Log("[Multiplayer] LoginToGcCoroutine finished with result: " + m_loginToGc);

			// Check if success - return if not.
			if (m_loginToGc == TaskStatus.Failure)
			{
				OnRefreshMultiplayerGameFinished(false);
				yield break;
			}

			// Start next coroutines only if current one has successfully finished.

			// Download player photo if not already cached and ready to be used.
			if (PlayerPhoto == null || PlayerPhoto == m_defaultPlayerPicture)
			{
				yield return StartCoroutine(DownloadPlayerPhotoCoroutine(SocialManager.Instance.LocalPlayerId));
				Debug.Log("[Multiplayer] DownloadPlayerPhotoCoroutine finished with result: " + m_downloadingPlayerPhoto);
			}
			
			// Also set the player rank.
			yield return StartCoroutine(GetPlayerRankCoroutine(SocialManager.Instance.LocalPlayerId));
			Debug.Log("[Multiplayer] GetPlayerRankCoroutine finished with result: " + m_gettingPlayerRank);
			
			// Register for multiplayer.
			Debug.Log("[Multiplayer] Starting RegisterForMultiplayerCoroutine()");
			yield return StartCoroutine(RegisterForMultiplayerCoroutine(startNewMatch));
			Debug.Log("[Multiplayer] RegisterForMultiplayerCoroutine finished with result: " + m_registeringToMp);

			// Check if success - return if not.
			if (m_registeringToMp == TaskStatus.Failure)
			{
				OnRefreshMultiplayerGameFinished(false);
				yield break;
			}
			
			// Find opponent.
			Debug.Log("[Multiplayer] Starting RefreshMatchCoroutine()");
			yield return StartCoroutine(RefreshMatchCoroutine());
			Debug.Log("[Multiplayer] RefreshMatchCoroutine finished with result: " + m_refreshingMatch);

			// Check if success - return if not.
			if (m_refreshingMatch == TaskStatus.Failure)
			{
				OnRefreshMultiplayerGameFinished(false);
				yield break;
			}

			// Find opponent.
			m_opponent = MultiplayerManager.Instance().GetOpponent();

			Debug.Log("[Multiplayer] opponent is: " + (m_opponent != null ? m_opponent.ToString() : "null"));

			if (m_opponent == null)
			{
				// No opponent was found.
				// Create a fake one, so users are still able to play the boss fight.
				CreateFakeOpponent();
				OnRefreshMultiplayerGameFinished(true);
				yield break;
			}
			else 
			{
				// Download opponent photo.
				yield return StartCoroutine(DownloadPlayerPhotoCoroutine(m_opponent.PlayerId));
				Debug.Log("[Multiplayer] DownloadPlayerPhotoCoroutine finished with result: " + m_downloadingPlayerPhoto);

				// Also set the opponent rank.
				yield return StartCoroutine(GetPlayerRankCoroutine(m_opponent.PlayerId));
				Debug.Log("[Multiplayer] GetPlayerRankCoroutine finished with result: " + m_gettingPlayerRank);
			}

			// At this point, player's GC login, MP registration, match refreshing, player photo downloading, 
			// player rank getting, and opponent photo downloading (it the opponent is found) are properly finished.
			// We can mark the refreshing as successfully finished.
			OnRefreshMultiplayerGameFinished(true);
		}

		private IEnumerator LoginToGcCoroutine()
		{
			if (SocialManager.Instance.IsServiceAuthenticated())
			{
				// Already authenticated.
				m_loginToGc = TaskStatus.Success;
			}
			else
			{
				// Not authenticated - try to sign in.
				if (!SocialManager.Instance.IsAuthenticating)
				{
					SocialManager.Instance.SignIn();
				}
				while (m_loginToGc == TaskStatus.Waiting)
				{
					yield return null;
				}
			}
		}

		private IEnumerator RegisterForMultiplayerCoroutine(bool startNewMatch)
		{			
			if (startNewMatch || !MultiplayerManager.Instance().IsRegisteredForMultiplayer)
			{
				// Register for new match.
				if (!MultiplayerManager.Instance().IsRegisteringForMultiplayer)
				{
					RegisterForMpWithActiveAnimal();
				}
				while (m_registeringToMp == TaskStatus.Waiting)
				{
					yield return null;
				}
			}
			else
			{
				// Already registered.
				m_registeringToMp = TaskStatus.Success;
			}
		}

		private IEnumerator RefreshMatchCoroutine()
		{
			// Refresh active match data only if not previously done.
			if (MultiplayerManager.Instance().GetOpponent() == null)
			{
				if (!MultiplayerManager.Instance().IsRefreshingMatch)
				{
					MultiplayerManager.Instance().RefreshMatchData();
				}
				while (m_refreshingMatch == TaskStatus.Waiting)
				{
					yield return null;
				}
			}
			else
			{
				// Already refreshed.
				m_refreshingMatch = TaskStatus.Success;
			}
		}

		private IEnumerator DownloadPlayerPhotoCoroutine(string playerId)
		{
			m_downloadingPlayerPhoto = TaskStatus.Waiting;
			
			// Download photo.
			SocialManager.Instance.LoadPlayerPicture(playerId);
			while (m_downloadingPlayerPhoto == TaskStatus.Waiting)
			{
				yield return null;
			}
		}

		private IEnumerator GetPlayerRankCoroutine(string playerId)
		{
			m_gettingPlayerRank = TaskStatus.Waiting;
			
			SocialManager.Instance.RequestPlayerScore(playerId, SocialManager.ELeaderboardType.MULTIPLAYER);
			while (m_gettingPlayerRank == TaskStatus.Waiting)
			{
				yield return null;
			}
		}

		private void OnRefreshMultiplayerGameFinished(bool result)
		{
			m_isRefreshingMultiplayerGame = false;
			m_isFailed = !result;

			if (MultiplayerGameRefreshed != null)
			{
				MultiplayerGameRefreshed();
			}
		}

		private void HandleMatchRefreshed(bool success)
		{
			// Ignore invokes if refreshing match was not triggered by this class.
			if (!m_isRefreshingMultiplayerGame) 
			{
				return;
			}

			m_refreshingMatch = success ? TaskStatus.Success : TaskStatus.Failure;
		}

		private void HandleRegisterForMultiplayerFinished(bool success)
	    {
			// Ignore invokes if registering for multiplayer was not triggered by this class.
			if (!m_isRefreshingMultiplayerGame) 
			{
				return;
			}

			m_registeringToMp = success ? TaskStatus.Success : TaskStatus.Failure;
		}

		private void HandlePlayerScoreRequestFinished(SocialPlatforms.PlayerScore playerScore)
		{
			// Ignore invokes if getting player score was not triggered by this class.
			if (!m_isRefreshingMultiplayerGame) 
			{
				return;
			}

			if (playerScore != null && playerScore.LeaderboardType == SocialManager.ELeaderboardType.MULTIPLAYER)
			{
				if (playerScore.PlayerId == SocialManager.Instance.LocalPlayerId)
				{
					// Downloaded ID corresponds to local player.
					m_playerRank = playerScore.Rank;
					m_gettingPlayerRank = TaskStatus.Success;
				}
				else if (m_opponent != null && playerScore.PlayerId == m_opponent.PlayerId)
				{
					// Downloaded ID corresponds to opponent..
					m_opponentRank = playerScore.Rank;
					m_gettingPlayerRank = TaskStatus.Success;
				}
			}
			else
			{
				m_gettingPlayerRank = TaskStatus.Failure;
			}
		}

		private void HandlePlayerAuthenticationFinished(bool result)
		{
			// Ignore invokes if authentication was not triggered by this class
			if (!m_isRefreshingMultiplayerGame) 
			{	
				return;
			}

			m_loginToGc = result ? TaskStatus.Success : TaskStatus.Failure;
		}

		private void HandlePlayerPictureLoaded(string playerId, Texture2D picture)
		{
			// Ignore invokes if picture was not loaded from this class
			if (!m_isRefreshingMultiplayerGame) 
			{	
				return;
			}

			if (picture != null)
			{
				if (playerId == SocialManager.Instance.LocalPlayerId)
				{
					// Downloaded ID corresponds to local player.
					m_downloadingPlayerPhoto = TaskStatus.Success;
				}
				else if (m_opponent != null && playerId == m_opponent.PlayerId)
				{
					// Downloaded ID corresponds to opponent..
					m_opponentPhoto = picture;
					m_downloadingPlayerPhoto = TaskStatus.Success;
				}
			}
			else
			{
				m_downloadingPlayerPhoto = TaskStatus.Failure;
			}
		}
	}
}
