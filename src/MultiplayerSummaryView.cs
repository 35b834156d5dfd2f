/*
 * Draws the multiplayer results screen from MultiplayerSummaryModel: win or loss text, points
 * change, score, rank, the top-ranking message, the player's picture and name, and a 3D model of
 * the player's animal. RefreshView runs on enable and again when the model starts and finishes its
 * refresh. While the model is refreshing, sandglass spinners replace the rank and top labels.
 * Opening the leaderboards turns the animal camera off, and closing them turns it back on. Start
 * plays the win effects and sends a race-finished analytics event.
 */
using UnityEngine;

public class MultiplayerSummaryView : MonoBehaviour
{
	public MultiplayerSummaryModel m_model;

	public UILabel m_pointsDifference;

	public UILabel m_topPercent;

	public SandglassControl m_topPercentSandglass;

	public UILabel m_currentRank;

	public SandglassControl m_currentRankSandglass;

	public UILabel m_currentScore;

	public UILabel m_wonLost;

	public GameObject m_animalSpawn;

	public LeaderboardsView m_leaderboards;

	public Camera m_animalCamera;

	public UITexture m_playerPicture;

	public UILabel m_playerName;

	public ButtonBehavior m_nextButton;

	public Score m_scoreEffect;

	public WinLabel m_winLabelEffect;

	private void Awake()
	{
		SpawnAnimal();
	}

	private void Start()
	{
		if (m_model.Won)
		{
			m_scoreEffect.Play();
			m_winLabelEffect.Play();
		}
		// The points change is CurrentScore minus PreviousScore. The rank difference stays 0
		// unless the player's score has already arrived.
		AnalyticsProvider.TrackEvent(new AnalyticsEvent.MPRaceFinished(m_model.Won, m_model.CurrentScore - m_model.PreviousScore, m_model.RankDifference));
	}

	private void OnEnable()
	{
		m_nextButton.Clicked += HandleNextButtonClicked;
		m_leaderboards.LeaderboardsOpened += HandleLeaderboardsOpened;
		m_leaderboards.LeaderboardsClosed += HandleLeaderboardsClosed;
		m_model.RefreshStarted += HandleRefreshStarted;
		m_model.RefreshFinished += HandleRefreshFinished;
		// Draws at once, because the model's refresh may already be running and may have raised
		// RefreshStarted before this subscription.
		RefreshView();
	}

	private void OnDisable()
	{
		m_nextButton.Clicked -= HandleNextButtonClicked;
		m_leaderboards.LeaderboardsOpened -= HandleLeaderboardsOpened;
		m_leaderboards.LeaderboardsClosed -= HandleLeaderboardsClosed;
		m_model.RefreshStarted -= HandleRefreshStarted;
		m_model.RefreshFinished -= HandleRefreshFinished;
	}

	private void HandleLeaderboardsClosed(object sender)
	{
		EnableAnimal();
	}

	private void HandleLeaderboardsOpened(object sender)
	{
		DisableAnimal();
	}

	private void RefreshView()
	{
		if (m_model.Won)
		{
			m_wonLost.text = GlobalStrings.Instance.DictOfStrings["mpsummary-won"][0];
		}
		else
		{
			m_wonLost.text = GlobalStrings.Instance.DictOfStrings["mpsummary-lost"][0];
		}
		int pointsDifference = m_model.PointsDifference;
		if (pointsDifference < 0)
		{
			// Capped at the pre-race points: with 20 points before the race and a GainedScore of
			// -50, it shows 20.
			float pointsLost = Mathf.Min(m_model.PreviousScore, -pointsDifference);
			m_pointsDifference.text = string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-points-diff-down"][0], pointsLost);
		}
		else
		{
			m_pointsDifference.text = string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-points-diff-up"][0], pointsDifference);
		}
		// With no gain, the label is set directly; with a gain, the score effect counts up from
		// the previous value to the current one.
		if (m_model.CurrentScore <= m_model.PreviousScore)
		{
			m_currentScore.text = m_model.CurrentScore.ToString();
		}
		else
		{
			m_scoreEffect.AnimateScore(m_model.PreviousScore, m_model.CurrentScore);
		}
		m_playerPicture.mainTexture = m_model.PlayerPicture;
		m_playerName.text = m_model.PlayerName;
		// Spinners show while the model is refreshing and the rank labels show afterwards, so the
		// two are never visible together.
		NGUITools.SetActive(m_currentRankSandglass.gameObject, m_model.IsRefreshing);
		NGUITools.SetActive(m_topPercentSandglass.gameObject, m_model.IsRefreshing);
		NGUITools.SetActive(m_topPercent.gameObject, !m_model.IsRefreshing);
		NGUITools.SetActive(m_currentRank.gameObject, !m_model.IsRefreshing);
		if (!m_model.IsRefreshing)
		{
			m_topPercent.text = GetTopRankMessage(m_model.CurrentRank, (int)m_model.TotalPlayersCount);
			string arg = string.Empty;
			// Uses NGUI color markup: red for a drop (a larger rank number), green for a climb,
			// and empty when the rank is unchanged or unknown.
			if (m_model.RankDifference < 0)
			{
				arg = string.Format("([FF0000]{0}[-])", m_model.RankDifference);
			}
			else if (m_model.RankDifference > 0)
			{
				arg = string.Format("([00FF00]{0}[-])", m_model.RankDifference);
			}
			int currentRank = m_model.CurrentRank;
			m_currentRank.text = string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-curr-rank"][0], currentRank, arg);
		}
	}

	private void SpawnAnimal()
	{
		// Uniform scale of 400, turned 180° about the Y axis and offset inside the spawn point.
		Vector3 vector = new Vector3(400f, 400f, 400f);
		Vector3 localPosition = new Vector3(-28f, -100f, 0f);
		AnimalViewLite animalViewLite = AnimalFactory.Instance.Create(m_model.PlayerAnimal, true);
		animalViewLite.SetTexture(AnimalFactory.Instance.GetAnimalTexture(m_model.PlayerAnimal, m_model.PlayerAnimalColor));
		animalViewLite.transform.parent = m_animalSpawn.transform;
		animalViewLite.transform.localRotation = Quaternion.AngleAxis(180f, new Vector3(0f, 1f, 0f));
		animalViewLite.transform.localScale = vector;
		animalViewLite.transform.localPosition = localPosition;
	}

	private void EnableAnimal()
	{
		m_animalCamera.enabled = true;
	}

	private void DisableAnimal()
	{
		m_animalCamera.enabled = false;
	}

	private string GetTopRankMessage(int playerRank, int totalPlayers)
	{
		// Nothing is shown without both a rank and a player count; CurrentRank is 0 until the
		// player's score arrives.
		if (totalPlayers == 0 || playerRank == 0)
		{
			return string.Empty;
		}
		// Ranks up to 1000 use fixed tiers: rank 7 reports the top 10, and rank 250 reports the
		// top 1000.
		if (playerRank <= 10)
		{
			return string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-top-players"][0], 10);
		}
		if (playerRank <= 100)
		{
			return string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-top-players"][0], 100);
		}
		if (playerRank <= 1000)
		{
			return string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-top-players"][0], 1000);
		}
		// Beyond rank 1000 the message shows rank over total as a percent. Rank 5000 of 200000 is
		// 2.5, shown as 2. Rank 1500 of 300000 is 0.5, shown as 0.50.
		float topPercent = (float)playerRank / (float)totalPlayers * 100f;
		if (topPercent >= 1f)
		{
			return string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-top-percent"][0], (int)topPercent);
		}
		return string.Format(GlobalStrings.Instance.DictOfStrings["mpsummary-top-percent"][0], topPercent.ToString("0.00"));
	}

	private void HandleNextButtonClicked(object sender)
	{
		AnalyticsProvider.TrackEvent(new AnalyticsEvent.MPSummaryNext());
		m_model.NextButtonClicked();
	}

	private void HandleRefreshStarted()
	{
		RefreshView();
	}

	private void HandleRefreshFinished()
	{
		RefreshView();
	}
}
