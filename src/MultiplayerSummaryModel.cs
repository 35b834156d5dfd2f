/*
 * Backs the multiplayer results screen. On Awake it records the points held before the race, adds
 * the race's gained points, and starts a refresh. The refresh first syncs the points with the
 * leaderboard, then waits two seconds and requests the local player's leaderboard score. Two
 * status fields link the event handlers to the coroutine, which polls them every frame.
 * RefreshStarted and RefreshFinished let a view redraw, and the getters read their values from
 * SocialManager, MultiplayerPoints and the scene input data.
 */
using System;
using System.Collections;
using UnityEngine;

public class MultiplayerSummaryModel : MonoBehaviour
{
	/// <summary>
	/// Status of one asynchronous step; Waiting means its event has not arrived yet.
	/// </summary>
	private enum TaskStatus
	{
		Waiting,
		Success,
		Failed
	}

	/// <summary>
	/// Stays null until a score for the local player arrives; until then the rank getters return 0.
	/// </summary>
	private SocialPlatforms.PlayerScore m_playerScore;

	private TaskStatus m_submitPlayerScoresTaskStatus;

	private TaskStatus m_refreshPlayerScoresTaskStatus;

	private int m_previousScore;

	public event Action RefreshStarted;

	public event Action RefreshFinished;

	public bool IsRefreshing { get; private set; }

	public void NextButtonClicked()
	{
		GoToMultiplayerLobby();
	}

	private void Awake()
	{
		// Attached before the refresh starts because the coroutine calls SyncWithLeaderboard
		// within Awake, so a completion raised during that call still reaches its handler.
		SocialManager.Instance.PlayerScoreRequestFinished += HandlePlayerScoreRequestFinished;
		Multiplayer.MultiplayerPoints.Instance().SyncWithLeaderboardFinished += HandleSyncWithLeaderboardFinished;
		// CurrentScore reads MultiplayerPoints, so it has to be captured before AddPoints changes
		// the total.
		m_previousScore = CurrentScore;
		Multiplayer.MultiplayerPoints.Instance().AddPoints(MultiplayerSummarySceneInputData.GainedScore);
		RefreshPlayerStats();
	}

	private void Start()
	{
		Fade.Instance().FadeOut(null, null, null, 3f);
	}

	private void OnDestroy()
	{
		SocialManager.Instance.PlayerScoreRequestFinished -= HandlePlayerScoreRequestFinished;
		Multiplayer.MultiplayerPoints.Instance().SyncWithLeaderboardFinished -= HandleSyncWithLeaderboardFinished;
	}

	public bool Won
	{
		get
		{
			return MultiplayerSummarySceneInputData.Won;
		}
	}

	public int RankDifference
	{
		get
		{
			if (m_playerScore != null)
			{
				// Positive means the player climbed: rank 50 before the race and 42 now gives 8.
				return MultiplayerSummarySceneInputData.RankBeforeRace - m_playerScore.Rank;
			}
			return 0;
		}
	}

	public int PointsDifference
	{
		get
		{
			return MultiplayerSummarySceneInputData.GainedScore;
		}
	}

	public long TotalPlayersCount
	{
		get
		{
			return SocialManager.Instance.GetTotalLeaderboardPlayers(SocialManager.ELeaderboardType.MULTIPLAYER);
		}
	}

	public int CurrentRank
	{
		get
		{
			if (m_playerScore != null)
			{
				return m_playerScore.Rank;
			}
			return 0;
		}
	}

	public int PreviousScore
	{
		get
		{
			return m_previousScore;
		}
	}

	public int CurrentScore
	{
		get
		{
			return Multiplayer.MultiplayerPoints.Instance().GetPoints();
		}
	}

	public Texture2D PlayerPicture
	{
		get
		{
			return Multiplayer.MultiplayerHelper.Instance().PlayerPhoto;
		}
	}

	public string PlayerName
	{
		get
		{
			return SocialManager.Instance.LocalPlayerName;
		}
	}

	public string PlayerAnimal
	{
		get
		{
			return GameUtils.GetAnimalTypeWithAttachement(Player.Instance.ActiveAnimal);
		}
	}

	public int PlayerAnimalColor
	{
		get
		{
			return Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex;
		}
	}

	private void GoToMultiplayerLobby()
	{
		Fade.Instance().FadeIn(delegate
		{
			SceneLoader.Instance.Load("MultiplayerLobby");
		}, null, null, 3f);
	}

	private void RefreshPlayerStats()
	{
		// Calls made during a running refresh are ignored. Both statuses are reset to Waiting so
		// results from an earlier refresh cannot end the new waits early.
		if (!IsRefreshing)
		{
			IsRefreshing = true;
			m_submitPlayerScoresTaskStatus = TaskStatus.Waiting;
			m_refreshPlayerScoresTaskStatus = TaskStatus.Waiting;
			if (this.RefreshStarted != null)
			{
				this.RefreshStarted();
			}
			StartCoroutine(RefreshPlayerStatsCoroutine());
		}
	}

	private void OnRefreshPlayerStatsFinished(bool success)
	{
		// Cleared before RefreshFinished fires, so listeners that redraw in the handler see the
		// finished state.
		IsRefreshing = false;
		Debug.Log(string.Format("[MultiplayerSummary] OnRefreshPlayerStatsFinished, PreviousScore={0}, CurrentScore={1}, RankBeforeRace={2}, CurrentRank={3}, RankDifference={4}", PreviousScore, CurrentScore, MultiplayerSummarySceneInputData.RankBeforeRace, CurrentRank, RankDifference));
		if (this.RefreshFinished != null)
		{
			this.RefreshFinished();
		}
	}

	private IEnumerator RefreshPlayerStatsCoroutine()
	{
		Multiplayer.MultiplayerPoints.Instance().SyncWithLeaderboard();
		// Checked once per frame; only HandleSyncWithLeaderboardFinished ends this wait.
		while (m_submitPlayerScoresTaskStatus == TaskStatus.Waiting)
		{
			yield return null;
		}
		Debug.Log("[Multiplayer] m_submitPlayerScoresTaskStatus = " + m_submitPlayerScoresTaskStatus.ToString());
		if (m_submitPlayerScoresTaskStatus == TaskStatus.Failed)
		{
			OnRefreshPlayerStatsFinished(false);
			yield break;
		}
		yield return new WaitForSeconds(2f);
		SocialManager.Instance.RequestPlayerScore(SocialManager.Instance.LocalPlayerId, SocialManager.ELeaderboardType.MULTIPLAYER);
		while (m_refreshPlayerScoresTaskStatus == TaskStatus.Waiting)
		{
			yield return null;
		}
		Debug.Log("[Multiplayer] m_refreshPlayerScoresTaskStatus = " + m_refreshPlayerScoresTaskStatus.ToString());
		if (m_refreshPlayerScoresTaskStatus == TaskStatus.Failed)
		{
			OnRefreshPlayerStatsFinished(false);
		}
		else
		{
			OnRefreshPlayerStatsFinished(true);
		}
	}

	private void HandlePlayerScoreRequestFinished(SocialPlatforms.PlayerScore playerScore)
	{
		// Scores for other players are not stored, yet any non-null result marks the step Success.
		// m_playerScore can therefore stay null, and the ranks then read 0.
		if (playerScore != null && playerScore.PlayerId == SocialManager.Instance.LocalPlayerId)
		{
			m_playerScore = playerScore;
		}
		m_refreshPlayerScoresTaskStatus = ((playerScore != null) ? TaskStatus.Success : TaskStatus.Failed);
	}

	private void HandleSyncWithLeaderboardFinished(bool success)
	{
		m_submitPlayerScoresTaskStatus = ((!success) ? TaskStatus.Failed : TaskStatus.Success);
	}
}
