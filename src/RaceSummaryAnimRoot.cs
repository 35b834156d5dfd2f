/*
 * Drives the race-summary sequence that starts once the finish flag fully covers the screen.
 * Depending on tutorial progress, input data, player settings and a random roll, it either plays
 * the summary animation at once or first opens a reward box. The box path pauses the flag and
 * subscribes to the box controller's events. Each handler unsubscribes itself after firing, and
 * closing the box resumes the flag and starts the same animation.
 */
using UnityEngine;

public class RaceSummaryAnimRoot : MonoBehaviour
{
	public SummaryElement[] m_summaryElements;
	public RaceSummaryView m_raceSummaryView;
	public GameObject m_coinPrefab;
	public GameObject m_raceRewardBox;
	public BoxController m_boxController;
	public GameObject m_boxGUI;
	public RaceRewardInfo m_rewardInfo;

	private GameObject m_coin;
	private bool m_isCoinAnimated;

	/// <summary>
	/// Activating the view in Awake and hiding it in Start lets its own Awake run before it is
	/// first shown.
	/// </summary>
	private void Awake()
	{
		m_raceSummaryView.gameObject.SetActive(true);
	}

	private void Start()
	{
		m_raceSummaryView.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		GlobalStrings.Instance.FillLabels();
	}

	private void OnDestroy()
	{
	}

	private void HandleRewardSkipped(object sender)
	{
		Player.Instance.NotifyRaceRewardSkipped();
		AnalyticsProvider.TrackEvent(new AnalyticsEvent.RewardBoxSkipped(Player.Instance.RaceRewardSkips));
		Player.Instance.Save();
		m_boxController.RewardSkipped -= HandleRewardSkipped;
	}

	/// <summary>
	/// Every flag must be true. The first box after the tutorial always shows; once a box has been
	/// used, it shows by chance. For example, a show rate of 0.3 means about 30% of races.
	/// </summary>
	private bool ShouldShowBox()
	{
		return Player.Instance.PlayerProgress.otherEvents.LastTutorialRaceFinished.Value
			&& RaceSummaryInputData.ShowRewardBox
			&& Player.Instance.ShowRaceRewardBox
			&& (!Player.Instance.PlayerProgress.otherEvents.RewardBoxUsedOnce.Value
				|| Random.Range(0.0f, 1.0f) < GlobalSettings.Instance.RewardBoxShowRate);
	}

	public void NotifyFlagFullyCovered(object sender)
	{
		m_raceSummaryView.gameObject.SetActive(true);

		if (ShouldShowBox())
		{
			// While the box is open, the flag is stopped and its label and light are hidden.
			// HandleBoxClosed and BeginAnimation undo this.
			m_raceSummaryView.m_finishFlag.Stop(true);
			m_raceSummaryView.m_finishFlag.HideOutcomeLabel();
			m_raceSummaryView.m_finishFlag.DisableLight(true);
			ShowRaceRewardBox();
		}
		else
		{
			BeginAnimation(this);
		}
	}

	public void BeginAnimation(object sender)
	{
		// The light is re-enabled here, which undoes the box path's DisableLight(true).
		m_raceSummaryView.m_finishFlag.DisableLight(false);
		animation.Play();
		m_raceSummaryView.BeginAnimation(this);
	}

	public void ReadyForBossPopup(object sender)
	{
		m_raceSummaryView.ReadyForBossPopup(this);
	}

	public void AnimTriggerShowSummaryElement(int index)
	{
		// The index must lie within m_summaryElements, or this throws.
		m_summaryElements[index].BeginAppear();
	}

	public void AnimateReward()
	{
	}

	public bool CheckForLevelUp()
	{
		return LevelUpManager.Instance.ForceLevelUpNotificationIfAny();
	}

	public void ShowRaceRewardBox()
	{
		m_boxGUI.SetActive(true);
		m_raceRewardBox.SetActive(true);

		// Each handler removes itself after its first call, so each event is handled at most once
		// per box shown.
		m_boxController.RewardSkipped += HandleRewardSkipped;
		m_boxController.AdWatched += HandleRewardAdWatched;
		m_boxController.BoxClosed += HandleBoxClosed;
		m_boxController.SpawnedPrize += HandleBoxSpawnPrize;
	}

	private void HandleBoxSpawnPrize(object sender, GlobalSettingsData.RewardBoxReward reward)
	{
		// The reward is displayed and tracked once, when the box spawns its prize.
		m_rewardInfo.SetInfo(reward.Value, reward.Type);
		AnalyticsProvider.TrackEvent(new AnalyticsEvent.RewardBoxGotReward(reward));
		m_boxController.SpawnedPrize -= HandleBoxSpawnPrize;
	}

	private void HandleRewardAdWatched(object sender)
	{
		Player.Instance.NotifyRaceRewardAdWatched();
		m_boxController.AdWatched -= HandleRewardAdWatched;
	}

	private void HandleBoxClosed(object sender)
	{
		m_raceSummaryView.m_finishFlag.Stop(false);
		// Closing the box resumes the flag and starts the same summary animation that the no-box
		// path starts directly.
		m_boxController.BoxClosed -= HandleBoxClosed;
		BeginAnimation(sender);
	}

	public void PlayBubble()
	{
		AudioManager.Sounds.Tick2.Play();
	}

	public void PlayShift()
	{
		AudioManager.Sounds.Whisper.Play();
	}

	private void AnimationEvent_CheckForPostEvents()
	{
		LevelUpManager.Instance.ForceLevelUpNotificationIfAny();
	}

	private void HandleLevelUpCollected(object sender)
	{
	}
}
