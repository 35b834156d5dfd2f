/*
 * Shows the post-race summary from static RaceSummaryInputData and RaceInputData that were filled
 * in before this scene, then sends the player to the next scene. Awake wires the next and debug
 * buttons. BeginAnimation, called with an event sender, either fades straight to the first-race
 * boss outro or shows the panel and fills it through RefreshView. NextButtonClicked picks exactly
 * one route: the rating popup, the boss scene, the multiplayer summary, the daily scene or the
 * main menu, each loaded via Fade and then LoadSceneAfterFadeIn. OnDestroy calls
 * RaceSummaryInputData.ResetAll when the view goes away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceSummaryView : MonoBehaviour
{
	/// <summary>
	/// Reward labels; RefreshView writes each one as the plain ToString text of the matching
	/// RaceSummaryInputData value.
	/// </summary>
	public PriceControl m_racePrize;
	public PriceControl m_perfectStartReward;
	public PriceControl m_perfectGearReard;
	public PriceControl m_goodGearReward;
	public PriceControl m_attachmentBonus;
	public PriceControl m_totalReward;

	public RaceFinishFlag m_finishFlag;
	public ButtonBehavior m_nextButton;
	public ButtonBehavior m_debugButton;

	public RacerStats m_playerStats;
	public RacerStats m_opponentStats;

	/// <summary>
	/// The two animals are reparented under the player and opponent placeholders. On a loss,
	/// ChangeAnimalsPosition moves those placeholders to the lose and win spots, or shifts them by
	/// fixed offsets when those spots are unassigned.
	/// </summary>
	public Transform m_playerPlaceholder;
	public Transform m_playerLosePlaceholder;
	public Transform m_opponentPlaceholder;
	public Transform m_opponentWinPlaceholder;

	public DebugSummaryView m_debugView;

	public GameObject m_bottom;
	public GameObject m_statusBar;
	public GameObject m_buyMoneyButton;

	/// <summary>
	/// Both must be set before BeginAnimation runs RefreshView, which uses them without a null
	/// check.
	/// </summary>
	public AnimalView PlayerAnimalView { get; set; }
	public AnimalView OpponentAnimalView { get; set; }

	//------------------------------------------
	void Awake()
	{
		m_nextButton.Clicked += NextButtonClicked;
		m_debugButton.Clicked += HandleDebugClicked;
	}

	//------------------------------------------
	void OnDestroy()
	{
		// Runs when the view is destroyed, after a scene load triggered from the routes below.
		RaceSummaryInputData.ResetAll();
	}

	//------------------------------------------
	void HandleDebugClicked(object sender)
	{
		m_debugView.gameObject.SetActive(!m_debugView.gameObject.activeSelf);
	}

	//------------------------------------------
	void Start()
	{
		// A zero race time is replaced by 1 for either racer before RefreshView passes these times
		// to RacerStats.SetData.
		if( RaceSummaryInputData.m_playerStatistics.m_time == 0 )
			RaceSummaryInputData.m_playerStatistics.m_time = 1;
		if( RaceSummaryInputData.m_opponentStatistics.m_time == 0 )
			RaceSummaryInputData.m_opponentStatistics.m_time = 1;
	}
	//-----------------------------------------
	public event EventHandler RequestCameraChange;
	//-----------------------------------------
	public void ReadyForBossPopup( object sender )
	{
		// Handles only a lost single-player boss race that isn't the first race. The +1 counts
		// this attempt, and the tier is sent one-based, so tier index 0 is reported as "1".
		if (RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "boss" && !RaceInputData.m_isFirstRace && !RaceInputData.Multiplayer.IsMultiplayerGame && !RaceSummaryInputData.PlayerWon )
		{
			var racesCompleted = Player.Instance.PlayerProgress.GetTierEvent(RaceInputData.m_tierIndex,"boss").RacesCompleted + 1;
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.BossFailed((RaceInputData.m_tierIndex + 1).ToString(), racesCompleted.ToString()));

			// The flag is stopped with true here; the popup's button later stops it with false.
			m_finishFlag.Stop(true);
			ShowBossWinPopup();
		}
	}

	public void BeginAnimation(object sender)
	{
		// The first race skips the summary panel and goes directly to the boss outro scene.
		if( RaceInputData.m_isFirstRace )
		{
			Fade.Instance().FadeIn(LoadSceneAfterFadeIn, "FirstRaceBossOutro");
			m_finishFlag.animation.Stop();
		}
		else
		{
			m_bottom.SetActive(true);
			m_statusBar.SetActive(true);
			// The summary parts are switched on before RefreshView fills them and before the
			// tutorial check runs.
			m_buyMoneyButton.SetActive(false);
			RequestCameraChange(this);
			gameObject.SetActive(true);

			RefreshView();

			TutorialManager.Instance.CheckForTutorialStep();
		}
	}

	void NextButtonClicked(object sender)
	{
		// Asking for a rating takes priority over every other route. None of the popup handlers
		// loads a scene, so the routing below is skipped for that click.
		bool showRate = RaceSummaryInputData.PlayerWon && !Options.Instance.DontAskForAppRating && Player.Instance.AskForRating;
		if (showRate)
		{
			AskForRating();
		}
		else if (RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "boss" && RaceSummaryInputData.PlayerWon)
		{
			ContinueWithBossEventOnAdClosed(this);
		}
		else if (RaceInputData.Multiplayer.IsMultiplayerGame)
		{
			ContinueWithMultiplayerEventOnAdClosed(this);
		}
		else
		{
			ContinueWithEventOnAdClosed(this);
		}
	}

	void ContinueWithMultiplayerEventOnAdClosed(object sender)
	{
		// The points passed on are the win or lose points, chosen by the outcome, together with
		// the rank from before the race.
		MultiplayerSummarySceneInputData.Set(RaceSummaryInputData.PlayerWon, RaceSummaryInputData.PlayerWon ? RaceInputData.Multiplayer.PointsWin:RaceInputData.Multiplayer.PointsLose, RaceInputData.Multiplayer.RankBefore);
		Fade.Instance().FadeIn(LoadSceneAfterFadeIn, "MultiplayerSummary");
	}

	void ContinueWithBossEventOnAdClosed(object sender)
	{
		BossInputData.m_state = BossInputData.State.playerWon;
		Fade.Instance().FadeIn(LoadSceneAfterFadeIn, "Boss");
	}

	void ContinueWithEventOnAdClosed(object sender)
	{
		// A daily tier event returns to Daily. Any other case, including a null event, resets the
		// main menu state before loading MainMenu.
		if (RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "daily")
		{
			Fade.Instance().FadeIn(LoadSceneAfterFadeIn, "Daily");
		}
		else
		{
			MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
			Fade.Instance().FadeIn(LoadSceneAfterFadeIn, "MainMenu");
		}
	}

	/// <summary>
	/// Fade hands back the scene name as an object; `as string` gives null if it is not a string.
	/// </summary>
	void LoadSceneAfterFadeIn(object levelName)
	{
		Application.LoadLevel(levelName as string);
	}

	//------------------------------------------
	void AskForRating()
	{
		// Each of the three popup outcomes closes the top popup and saves Options. Five stars sets
		// DontAskForAppRating to true, four or fewer stores the flag the popup passes, and cancel
		// stores dontAskAgain.
		var popup = (RateMePopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.RateMePopup, false);
		popup.Rated5Stars += (sender) =>
		{
			AnalyticsProvider.TrackEvent(new RateMe(RateMe.Actions.Rate5));
			PopupManager.Instance.CloseTop();
			Options.Instance.DontAskForAppRating = true;
			Options.Instance.Save();
			SystemUtils.RateMe();
		};
		popup.Rated4OrLessStars += (sender, data) =>
		{
			AnalyticsProvider.TrackEvent(new RateMe(RateMe.Actions.Rate1to4));
			PopupManager.Instance.CloseTop();
			Options.Instance.DontAskForAppRating = data;
			Options.Instance.Save();
			SystemUtils.SendFeedback();
		};
		popup.Cancelled += (sender, dontAskAgain) =>
		{
			if (dontAskAgain)
				AnalyticsProvider.TrackEvent(new RateMe(RateMe.Actions.CloseDontAsk));
			else
				AnalyticsProvider.TrackEvent(new RateMe(RateMe.Actions.Close));

			PopupManager.Instance.CloseTop();
			Options.Instance.DontAskForAppRating = dontAskAgain;
			Options.Instance.Save();
		};
		popup.SetPortrait(PortraitPopup.Characters.agent);
		popup.SetText(
			GlobalStrings.Instance.DictOfStrings["popup-rateMe-title"][0],
			GlobalStrings.Instance.DictOfStrings["popup-rateMe-text"][0]
		);
		// The player is marked as asked as soon as the popup is shown, whatever the answer.
		Player.Instance.WasAskedForRating = true;
	}

	//------------------------------------------
	void ShowBossWinPopup()
	{
		var popup = m_finishFlag.ShowBossWinPopup();
		// Portrait and name strings are keyed by the one-based tier, so tier index 2 uses "boss3",
		// entries 0 and 1 of "character-boss-3", and "Bosses/map_boss3".
		popup.SetPortrait("boss" + (RaceInputData.m_tierIndex + 1),
			GlobalStrings.Instance.DictOfStrings["character-boss-" + (RaceInputData.m_tierIndex + 1)][0],
			GlobalStrings.Instance.DictOfStrings["character-boss-" + (RaceInputData.m_tierIndex + 1)][1]);
		popup.SetPortrait("Bosses/map_boss" + (RaceInputData.m_tierIndex + 1));

		popup.ButtonClicked +=
			(sender) =>
			{
				// Closing the popup releases the flag and drops the back handler registered for
				// the popup.
				m_finishFlag.Stop(false);
				BackButtonHandler.Instance.UnregisterLastBackHandler();
			};

		// In the returned phrase, entry 1 is the title and entry 0 the description.
		var bossWinMessage = GetBossWinMessage();
		popup.titleText = bossWinMessage[1];
		popup.descriptionText = bossWinMessage[0];
		popup.buttonText = "Ok";
	}

	//------------------------------------------
	List<string> GetBossWinMessage()
	{
		var randomList = new List<List<string>>();
		// Unlike ReadyForBossPopup, this uses RacesCompleted without adding 1.
		var stages = (Player.Instance.PlayerProgress.GetTierEvent(RaceInputData.m_tierIndex, "boss").RacesCompleted).ToString();
		foreach (string key in GlobalStrings.Instance.DictOfStrings.Keys)
		{
		// Matching is by substring. For tier index 1 with 3 stages, any key containing
		// "boss-2-3-win" counts.
		if (key.Contains("boss-" + (RaceInputData.m_tierIndex + 1).ToString() + "-" + stages + "-win"))
			{
			randomList.Add(GlobalStrings.Instance.DictOfStrings[key]);
			}
		}
		// Integer Random.Range excludes its maximum, so every collected phrase can be picked.
		int phraseNumber = UnityEngine.Random.Range(0, randomList.Count);
		return randomList[phraseNumber];
	}
	//------------------------------------------
	void RefreshView()
	{
		m_racePrize.Text = RaceSummaryInputData.m_racePrize.ToString();
		m_perfectStartReward.Text = RaceSummaryInputData.m_perfectStartReward.ToString();
		m_perfectGearReard.Text = RaceSummaryInputData.m_perfectGearsReward.ToString();
		m_goodGearReward.Text =  RaceSummaryInputData.m_goodGearReward.ToString();
		m_attachmentBonus.Text = RaceSummaryInputData.m_attachmentBonus.ToString();
		m_totalReward.Text = RaceSummaryInputData.m_totalReward.ToString();

		bool playerWon = RaceSummaryInputData.PlayerWon;

		// The winner is drawn at full distance 1, and the loser at loser distance divided by track
		// length.
		float playerDistance = playerWon ? 1 : (RaceSummaryInputData.m_loserDistance / RaceSummaryInputData.m_trackLength);
		float opponentDistance = !playerWon ? 1 : (RaceSummaryInputData.m_loserDistance / RaceSummaryInputData.m_trackLength);
		m_playerStats.SetData("Player",
							  RaceSummaryInputData.m_playerStatistics.m_time,
							  playerWon,
							  playerDistance,
							  RaceSummaryInputData.m_isNewPersonalBest);
		m_opponentStats.SetData("Opponent",
							  RaceSummaryInputData.m_opponentStatistics.m_time,
							  !playerWon,
							  opponentDistance);

		// Reparenting and resetting the local transform places each animal exactly on its
		// placeholder at unit scale; the model's own rotation is reset too.
		AnimalView playerAnimalView = PlayerAnimalView;
		playerAnimalView.transform.parent = m_playerPlaceholder;
		playerAnimalView.transform.localPosition = Vector3.zero;
		playerAnimalView.transform.localRotation = Quaternion.identity;
		playerAnimalView.transform.localScale = Vector3.one;
		playerAnimalView.AnimalModel.transform.localRotation = Quaternion.identity;

		AnimalView opponentAnimalView = OpponentAnimalView;
		opponentAnimalView.transform.parent = m_opponentPlaceholder;
		opponentAnimalView.transform.localPosition = Vector3.zero;
		opponentAnimalView.transform.localRotation = Quaternion.identity;
		opponentAnimalView.transform.localScale = Vector3.one;
		opponentAnimalView.AnimalModel.transform.localRotation = Quaternion.identity;

		if( playerWon )
		{
			AudioManager.Sounds.RaceOutroWin.Play();
			playerAnimalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Happy, false);
			opponentAnimalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Sad, false);
			playerAnimalView.PlaySound(AnimalView.AnimalSoundType.Win, false);
			opponentAnimalView.PlaySound(AnimalView.AnimalSoundType.Loose, false);
		}
		else
		{
			AudioManager.Sounds.RaceOutroLose.Play();
			playerAnimalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Sad, false);
			opponentAnimalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Happy, false);
			playerAnimalView.PlaySound(AnimalView.AnimalSoundType.Loose, false);
			opponentAnimalView.PlaySound(AnimalView.AnimalSoundType.Win, false);

			// Only on a loss are the animals and stats panels moved into the swapped layout.
			ChangeAnimalsPosition();
		}

		// Race music fades out over 2 seconds while menu music starts, with 28f passed to
		// PlayMusic, and fades in over 2 seconds.
		AudioManager.Instance.FadeOutMusic( AudioManager.Music.Race, 2.0f );
		AudioManager.Instance.PlayMusic(AudioManager.Music.Menu, 28f);
		AudioManager.Instance.FadeInMusic( AudioManager.Music.Menu, 2.0f );
	}

	//------------------------------------------
	void ChangeAnimalsPosition()
	{
		// When no target spot is assigned, the player moves 0.15 left and 0.8 forward in z, with y
		// forced to 0.
		if( m_playerLosePlaceholder != null )
			m_playerPlaceholder.position = m_playerLosePlaceholder.position;
		else
			m_playerPlaceholder.position = new Vector3(m_playerPlaceholder.position.x-0.15f,0,m_playerPlaceholder.position.z+0.8f);

		// The opponent falls back to 1 back in z, with y forced to 0.
		if( m_opponentWinPlaceholder != null )
			m_opponentPlaceholder.position = m_opponentWinPlaceholder.position;
		else
			m_opponentPlaceholder.position = new Vector3(m_opponentPlaceholder.position.x,0,m_opponentPlaceholder.position.z-1);

		// The stats panels get fixed local positions for the loss layout.
		m_playerStats.transform.localPosition = new Vector3( -237.39f, -115.26f, 0 );
		m_opponentStats.transform.localPosition = new Vector3( 67.8f, -192.65f, 0 );
	}
}
