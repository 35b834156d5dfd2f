/*
 * Runs one race between the player's animal and a CPU opponent, moving it through the RaceStage
 * values from animal presentation to finish. Start builds both animal views, wires the racing and
 * rubber controllers, obstacles and HUD, then StartRace shows the presentation camera and starts a
 * coroutine that watches for the finish line. Each frame, Update feeds timing, HUD, slow-motion
 * bonuses and finish checks until the stage is Finished. Every stage change goes through SetStage,
 * which runs the new stage's side effects and then raises StageChanged. Pausing stores and zeroes
 * Time.timeScale, and the finish writes results into RaceSummaryInputData and Player before
 * saving.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RacingGameController : MonoBehaviour
{
	public HUDViewController m_HUDView;
	public GameObject m_countdownObject;
	public MultiplayerTags m_multiplayerTags;
	/// <summary>
	/// Seconds handed to the countdown in InitCountdownStage when the Countdown stage begins.
	/// </summary>
	public float m_countdownTime;

	//Controllers
	public RacingAnimalController m_playerRacingAnimalController;
	public RacingAnimalController m_opponentRacingAnimalController;
	public RubberAnimalController m_playerRubberAnimalController;
	public RubberAnimalController m_opponentRubberAnimalController;
	public CpuSteerController m_cpuSteerController;
	public PlayerSteerController m_playerSteerController;
	public CpuRubberSteerController m_cpuRubberSteerController;
	public PlayerRubberSteerController m_playerRubberSteerController;
	public RaceTutorial m_raceTutorial;

	public SpeedParticlesEffect m_speedParticlesEffect;

	public CamerasManager m_camerasManager;
	public RaceCamera m_raceCamera;
	public Skybox m_skybox;
	/// <summary>
	/// Counted only while Running and before the player finishes; FinishRace reports frames divided
	/// by time as a whole-number average frame rate, and StartRunningPlayer zeroes both.
	/// </summary>
	private int m_totalFrames = 0;
	private float m_totalFramesTime = 0;

	//GUI elements
	public OverallSkillsLabels m_skillLabels;
	
	public Transform m_eventDescription;

	private Track m_track;

	/// <summary>
	/// While true, Update returns at once, so no timing, HUD or finish checks run; set by
	/// FreezeRace.
	/// </summary>
	private bool m_freezed = false;
	private bool m_isPaused;
	private CountdownBehaviour m_countdown;
	/// <summary>
	/// Set by StartRunningPlayer when the start notification is "perfect"; CalculateBonuses turns
	/// it into a reward.
	/// </summary>
	private bool m_perfectStart = false;
	/// <summary>
	/// Both times grow by the same frame delta from the moment the stage becomes Running, and each
	/// stops when its animal crosses the line.
	/// </summary>
	private float m_playerTime = 0;
	private float m_opponentTime = 0;
	private bool m_playerFinished = false;
	private bool m_opponentFinished = false;
	/// <summary>
	/// Latch that lets the overtaking slow-mo event fire once per pass; HandleOvertakingIfNeeded
	/// clears it when the player drops behind again.
	/// </summary>
	private bool m_playerOvertakenBot = false;

	// save the distance which the loser was when the winner hit the finish line
	// to show his progress (during the summary view)
	private float m_loserDistance = 0;
	AnimalView m_playerAnimal;
	AnimalView m_opponentAnimal;
	private float m_raceTime = 0f;
	public float RaceTime
	{
		get { return m_raceTime; }
	}
	
	public float CountdownTime
	{
		// Reads the countdown component fetched in Awake.
		get	{return m_countdown.CountdownSeconds; }
	}

	public event EventHandler StageChanged;
	public event EventHandler RubberStartedPulling;
	/// <summary>
	/// The float argument is the start quality from GetStartQuality, clamped to the range -1 to 1.
	/// </summary>
	public event EventHandler<float> RubberReleased;
	public event EventHandler GoMoment;

	/// <summary>
	/// The last entry of the spawner's player obstacles, set in Start after StartRace; a jump at
	/// this obstacle sends the lastJump slow-mo event instead of a scored jump.
	/// </summary>
	private ObstacleSpawner.ObstacleLocation m_playerLastObstacle;

	public RaceFinishFlag m_finishFlag;
	
	public RaceSummaryView m_summaryView;
	public RaceSummaryAnimRoot m_summaryAnimRoot;
	
	public TrophyController m_trophyController;

	public GameObject m_levelupListener;
    public ObstacleSpawner m_obstacleSpawner;
	
	public Track Track
	{
		get { return m_track; }
	}

	private RaceStage m_raceStage;
	public RaceStage Stage { get { return m_raceStage; } }

	/// <summary>
	/// The time scale in effect when Pause ran, which may be a slow-motion value; Resume,
	/// HandleRestart and HandleBackToMainMenu put it back.
	/// </summary>
	private float m_pausedTimeScale;
	private SlowMoDirector m_slowMoDirector;

	/// <summary>
	/// SetStage does not enforce this order: Space, the back button, the countdown and the rubber
	/// release can each jump straight to a later stage.
	/// </summary>
	public enum RaceStage
	{
		None,
		AnimalPresentation,
		WarmUp,
		Countdown,
		Running,
		Finished
	}

	/// <summary>
	/// Pairs with OnDisable, which removes the most recently registered back handler.
	/// </summary>
	void OnEnable()
	{
		BackButtonHandler.Instance.OnBackPressed (OnBackPressed);
	}

	void OnDisable()
	{
		BackButtonHandler.Instance.UnregisterLastBackHandler ();
								
		// On leaving the race, the tutorial completion flag is stored in player progress and
		// saved.
		Player.Instance.PlayerProgress.otherEvents.LastTutorialRaceFinished.Value = TutorialManager.Instance.IsTutorialFullyCompleted ();
		Player.Instance.Save ();
	}

	void OnBackPressed (object sender)
	{
		UnityEngine.Debug.LogWarning ("BackButtonHandler.OnBackPressed() RACE");
		
		// During the presentation the back button skips to warm-up, as a tap does; in every other
		// stage it asks Pause, which ignores stages other than WarmUp, Countdown and Running.
		switch (m_raceStage)
		{
		case RaceStage.AnimalPresentation:
		{
			Debug.Log ("BackButtonHandler - Skipping Animal Presentation");
			m_eventDescription.gameObject.SetActive(false);
			SetStage(RaceStage.WarmUp);
			break;
		}
			
		default:
		{
			Debug.LogWarning ("BackButtonHandler - calling default pause handler");
			HandlePaused (this);
			break;
		}
		}

	}

	void Awake()
	{
		// Zeroes the summary statistics so the obstacle counters from a previous race do not carry
		// into this scene.
		RaceSummaryInputData.ResetStatistics();
		m_countdown = m_countdownObject.GetComponent<CountdownBehaviour>();
		// Handlers are subscribed here, before Start builds the animals, so none of them may rely
		// on state from Start until they are first raised.
		m_countdown.OnCountdownFinished += HandleOnCountdownFinished;
		m_camerasManager.CameraChanged += HandleCamerasManagerCameraChanged;
		m_playerRubberAnimalController.RubberReleased += PlayerRubberReleased;
		m_playerRubberAnimalController.RubberStartPulling += PlayerRubberStartPulling;
		m_playerRacingAnimalController.JumpStarted += HandleJumpStarted;
		m_playerRacingAnimalController.JumpFinished += HandleJumpFinished;
		m_playerRacingAnimalController.BoostStarted += HandleBoostStarted;
		m_playerRacingAnimalController.BoostFinished += HandleBoostFinished;
		m_playerRacingAnimalController.StartBonusFinished += HandleStartBonusFinished;
		m_HUDView.m_HUDContainer.SetActive(true);
		m_HUDView.Paused += HandlePaused;

		m_slowMoDirector = FindObjectOfType<SlowMoDirector> ();
		m_HUDView.Unpaused += HandleUnpaused;
		m_HUDView.Restarted += HandleRestart;
		m_HUDView.BackToMainMenu += HandleBackToMainMenu;
	}
	
	void HandleStartBonusFinished (object sender)
	{
		m_raceCamera.NotifyRubberBonusFinished ();
	}
	
	void HandleUnpaused (object sender, PopupBase data)
	{
		Resume();
	}

	void HandlePaused (object sender)
	{
		Pause();
	}

	public void Resume()
	{

		// A second Resume is a no-op, so the popup stack is only popped once per pause.
		if (!m_isPaused) return;

		Time.timeScale = m_pausedTimeScale;
		// Closes the pause popup that Pause opened.
		PopupManager.Instance.CloseTop();
		m_slowMoDirector.m_slowMoManager.isGamePaused = false;

		m_isPaused = false;
		m_playerRubberSteerController.IsPaused = false;
	}
	void OnDestroy()
	{
		RaceInputData.Clear();
	}
	
	public void Pause()
	{
		Debug.Log("============================ PAUSE ============================");

		// Repeat pauses are ignored so m_pausedTimeScale is not overwritten with 0.
		if (m_isPaused) return;
		
		// No pause during presentation, after the finish or before any stage is set.
		if (Stage != RaceStage.Running && Stage != RaceStage.Countdown && Stage != RaceStage.WarmUp) return;
		// Restart is offered only if the player can pay the energy cost, the race is neither daily
		// nor multiplayer, and the rigid tutorial is done; the second argument passes the tutorial
		// flag alone.
		m_HUDView.ShowPausePopup( RaceInputData.m_energyCost <= Player.Instance.Energy.Value && !RaceInputData.m_isDailyRace && !RaceInputData.Multiplayer.IsMultiplayerGame && TutorialManager.Instance.WasRigidTutorialFinished(),
			                     TutorialManager.Instance.WasRigidTutorialFinished ());
		// Saved before zeroing so that a slow-motion scale in effect at pause time is the one
		// restored.
		m_pausedTimeScale = Time.timeScale;
		Time.timeScale = 0;
		m_slowMoDirector.m_slowMoManager.isGamePaused = true;

		if (m_raceStage == RaceStage.WarmUp)
		{
			Debug.Log("paused");
		}

		m_isPaused = true;
		m_playerRubberSteerController.IsPaused = true;
	}

	void HandleBackToMainMenu (object sender, PopupBase data)
	{
		if (RaceInputData.m_tierEvent!=null)
		{
			// The last value is the fraction of the track covered, for example 150 of 300 gives
			// 0.5.
			AnalyticsProvider.TrackEvent(new QuitRace(RaceInputData.m_tierIndex, RaceInputData.m_tierEvent.TierEventType, RaceInputData.m_trackType,  m_playerRacingAnimalController.Distance/m_track.Length));
		}

		// Time.timeScale is global in Unity and survives scene loads, so it is restored before
		// leaving the race.
		Time.timeScale = m_pausedTimeScale;
		PopupManager.Instance.CloseTop();
		// Daily events fade back to the Daily scene; every other case sets the main menu state and
		// fades to MainMenu through SceneLoader, both with a 3 second fade.
		if (RaceInputData.m_tierEvent!=null && RaceInputData.m_tierEvent.TierEventType == "daily")
		{
			Fade.Instance().FadeIn(delegate(System.Object userData) 
            {
                Application.LoadLevel("Daily");
            }, 
            null, null, 3f);
		}
		else
		{
			MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
			Fade.Instance().FadeIn(delegate(System.Object userData) 
                {
    				SceneLoader.Instance.Load("MainMenu");
                },
                null, null, 3f);
		}

		// Race audio is stopped and the menu music started while the fade is still running.
		AudioManager.Instance.StopAll();
		AudioManager.Instance.PlayMusic(AudioManager.Music.Menu, 0);
	}

	private void PlayIntroCrowdCheer()
	{
		AudioManager.Sounds.RaceIntro.Play();
	}

	void HandleRestart (object sender, PopupBase data)
	{
		// Without enough energy only a log line is written and the pause popup stays open.
		if (Player.Instance.Energy.Value >= RaceInputData.m_energyCost)
		{
			if (RaceInputData.m_tierEvent != null)
			{
				AnalyticsProvider.TrackEvent(new ResetRace(RaceInputData.m_tierIndex, RaceInputData.m_tierEvent.TierEventType, m_playerRacingAnimalController.Distance/m_track.Length));
			}

			// Statistics are reset, energy is charged and the player saved before the scene is
			// reloaded.
			RaceSummaryInputData.ResetStatistics();
			Player.Instance.Energy.Decrease(RaceInputData.m_energyCost);
			Player.Instance.Save();
			ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RaceEnergySink(RaceInputData.m_energyCost, RaceInputData.m_tierEvent.Name));

			Time.timeScale = m_pausedTimeScale;
			// Becomes the base time for the SceneLoadingTime event sent from Start in the reloaded
			// scene.
			RaceInputData.m_loadingSceneBaseTime = Time.realtimeSinceStartup;
			// Reloads the scene that is currently loaded, so the same race is set up again from
			// scratch.
			Application.LoadLevel(Application.loadedLevel);
			PopupManager.Instance.CloseTop();
			
			AudioManager.Instance.StopAll();
			PlayIntroCrowdCheer();
		}
		else
		{
			Debug.Log("Not enough energy");
		}
	}

	void HandleBoostStarted (object sender)
	{
		m_raceCamera.NotifyBoostStarted();
		// The meter runs for the animal's BoostTime stat.
		m_HUDView.AnimateBoostMeter(m_playerAnimal.Animal.GetStatValue(EnginePropertyType.BoostTime));
	}
	
	void HandleBoostFinished (object sender)
	{
		m_raceCamera.NotifyBoostFinished();
		m_HUDView.StopBoostMeterAnimation();
	}

	void HandleFenceCollided (object sender)
	{
		m_raceCamera.NotifyObstacleHit();
	}

	void HandleJumpFinished (object sender)
	{
		m_raceCamera.NotifyLanding();
	}

	void HandleJumpStarted (object sender)
	{
		// A jump at the final obstacle sends lastJump; any other obstacle sends a scored jump;
		// with no current obstacle only the camera is told.
		var newLoc = m_playerRacingAnimalController.CurrentObstacleLocation;
		
		if (newLoc == m_playerLastObstacle)
		{
			m_slowMoDirector.NotifySlowMoScoredEvent(SlowMoDirector.SlowMoScoredEvent.lastJump);
		}
		else if (m_playerRacingAnimalController.CurrentObstacleLocation != null)
		{
			// The cast requires the player controller to be a PlayerAnimal.
			float jumpScore = ((PlayerAnimal)m_playerRacingAnimalController).CalculateJumpScore();
			
			m_slowMoDirector.NotifySlowMoScoredEvent(SlowMoDirector.SlowMoScoredEvent.regularJump, jumpScore);
		}

		m_raceCamera.NotifyJump();
	}

	/// <summary>
	/// Raises RubberReleased with the start quality, enters Running (which starts the opponent),
	/// tells the camera, then starts the player with the same start quality.
	/// </summary>
	void PlayerRubberReleased(object sender)
	{
		if (RubberReleased != null)
		{
			RubberReleased(this, GetStartQuality());
		}

		ForceStart();
		m_raceCamera.NotifyRubberRelease();
		StartRunningPlayer();
	}
	
	void PlayerRubberStartPulling(object sender)
	{
		m_HUDView.ShowRubberTutorial(false);
		// Pulling the rubber begins the countdown, unless the tutorial is active, in which case
		// SetStage skips InitCountdownStage.
		SetStage(RaceStage.Countdown);
		if (RubberStartedPulling != null)
		{
			RubberStartedPulling(this);
		}
	}

	private void ForceStart()
	{
		SetStage(RaceStage.Running);
	}


	void HandleCamerasManagerCameraChanged (object sender, CamerasManager.CameraType data)
	{
		// A switch to the warm-up camera forces the WarmUp stage, so the presentation can end when
		// the camera manager moves on.
		if (data == CamerasManager.CameraType.WarmUp && m_raceStage != RaceStage.WarmUp)
		{
			SetStage(RaceStage.WarmUp);
		}

		if (RaceInputData.Multiplayer.IsMultiplayerGame)
		{
			// The multiplayer name tags are placed through the active camera, so they must follow
			// each camera change.
			m_multiplayerTags.SetWorldCamera(m_camerasManager.ActiveCamera);
		}

	}

	/// <summary>
	/// The countdown reaching its end starts the race even if the player has not let go; the
	/// opponent starts here, and because SetStage ignores a repeat, the later ForceStart from the
	/// release does not start it again.
	/// </summary>
	void HandleOnCountdownFinished(System.Object sender, object data)
	{
		if (GoMoment != null) GoMoment(this);

		SetStage(RaceStage.Running);
	}

	void Start()
	{
		m_track = GameObject.Find("Track").GetComponent<Track>();
		
		// ResetGame sets AnimalPresentation and destroys any earlier animal views before new ones
		// are added.
		ResetGame();
		// AddAnimal stores the view in m_playerAnimal or m_opponentAnimal by steering type, and
		// the controllers below are initialized from those fields.
		AddAnimal(GetPlayerAnimal(), SteeringType.Human);

		// The opponent type may carry an attachment; it is split into the base type and attachment
		// name, and the base type is also used for FindAnimal further down.
		string oponnentAnimalType = RaceInputData.m_opponentAnimalType;

		if (!DevSettings.ShadowRacing) {
			Attachment animalAttachment = null;

            if (GameUtils.HasAnimalTypeAttachement(oponnentAnimalType))
            {
                string attachmentName;
                GameUtils.SeparateAnimalTypeFromAttachement(oponnentAnimalType, out oponnentAnimalType, out attachmentName);
                animalAttachment = new Attachment(oponnentAnimalType, attachmentName);
            }

			Animal animal = Animal.CreateNew(oponnentAnimalType);			
			animal.ColorOption = new ColorOption(oponnentAnimalType, RaceInputData.m_opponentAnimalColorOption);

			if (animalAttachment != null) {
				animal.ActiveAttachment = animalAttachment;
			}

            AddAnimal(animal, SteeringType.CPU);

		} else {
			// With shadow racing, the opponent is a CPU-driven copy of the player's own active
			// animal.
			Animal animal = Player.Instance.ActiveAnimal;
			AddAnimal(animal, SteeringType.CPU);
		}
		

		m_playerRacingAnimalController.Initialize(m_playerAnimal, m_track, true);
		m_opponentRacingAnimalController.Initialize(m_opponentAnimal, m_track, false);
		
		m_playerRubberAnimalController.Initialize(m_playerAnimal);
		m_opponentRubberAnimalController.Initialize(m_opponentAnimal);

        // Obstacles come from the first-race list, from the track's default layout in multiplayer,
        // or from the tier event otherwise.
        if (RaceInputData.m_isFirstRace)
        {
            m_obstacleSpawner.Initialize(RaceInputData.m_firstRaceObstacles);
        }
        else if (RaceInputData.Multiplayer.IsMultiplayerGame)
        {
            m_obstacleSpawner.Initialize(GameUtils.GetDefaultObstaclesLocation(RaceInputData.m_trackType));
        }
        else
        {
            m_obstacleSpawner.Initialize(RaceInputData.m_tierEvent.EventObstacles);
        }

		FindObjectOfType<JumpHelper>().Initialize(m_playerRacingAnimalController, m_track);
		
		m_speedParticlesEffect.CameraTransform = m_raceCamera.transform;
		m_speedParticlesEffect.AnimalViewTransform = m_playerAnimal.transform;

		m_playerRacingAnimalController.Jumped += ShowJumpScore;
		m_playerRacingAnimalController.FenceCollided += HandleFenceCollided;

		GlobalSettingsData.Animal settingsAnimal = GlobalSettings.Instance.FindAnimal(oponnentAnimalType);

		int playerOverall = m_playerAnimal.Animal.OverallRating;
		int playerTier = m_playerAnimal.Animal.TierIndex;

		// Skill labels are skipped in the first race; the pixel adjustment comes from the first
		// UIRoot under the HUD, inactive ones included.
		if (!RaceInputData.m_isFirstRace)
        {
            m_skillLabels.Initialize(RaceInputData.m_opponentsOverallSkill,
									 playerOverall, settingsAnimal.TierIndex,
									 playerTier,
									 m_HUDView.gameObject.GetComponentsInChildren<UIRoot> (true)[0].GetPixelSizeAdjustment (Screen.height));
        }
		if (!m_raceTutorial.IsCompleted)
			m_raceTutorial.StartTutorial();

		// While the tutorial runs, the rubber hint and the jump and boost buttons stay hidden so
		// the tutorial can reveal them.
		if (m_raceTutorial.IsTutorialActive)
		{
			m_HUDView.ShowRubberTutorial(false);
			ShowJumpButton(false);
			ShowBoostButton(false);
		}

        if (RaceInputData.m_isFirstRace || RaceInputData.Multiplayer.IsMultiplayerGame)
        {
            m_HUDView.ShowPauseButton(false);
        }

		// Must follow controller initialization, since StartRace calls PrepareToStart on both
		// racing controllers and starts the finish coroutine.
		StartRace();

		// Read after the spawner was initialized above, taking its last player obstacle.
		m_playerLastObstacle = m_obstacleSpawner.PlayerObstacles[m_obstacleSpawner.PlayerObstacles.Count-1];
		PlayIntroCrowdCheer();

		m_HUDView.ShowJumpButton(false);

		if (RaceInputData.Multiplayer.IsMultiplayerGame)
		{
			m_multiplayerTags.gameObject.SetActive(true);
			m_multiplayerTags.SetTags(RaceInputData.Multiplayer.PlayerName, RaceInputData.Multiplayer.PlayerPicture,m_playerAnimal.transform,RaceInputData.Multiplayer.OpponentName,RaceInputData.Multiplayer.OpponentPicture,m_opponentAnimal.transform);
		}

		// Loading time is the gap between now and the base time that was set before this scene was
		// loaded.
		AnalyticsProvider.TrackEvent (new AnalyticsEvent.SceneLoadingTime (Application.loadedLevelName, Time.realtimeSinceStartup - RaceInputData.m_loadingSceneBaseTime));
		
		// Single-player races report tier and event data; multiplayer races report the count of
		// multiplayer races played instead.
		if (Player.Instance.ActiveAnimal != null && !RaceInputData.Multiplayer.IsMultiplayerGame)
		{
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.EnterRace(
				RaceInputData.m_tierIndex,
				RaceInputData.m_tierEvent.Name,
				RaceInputData.m_tierEvent.RacesCompleted,
				Player.Instance.ActiveAnimal.AnimalName, 
				Player.Instance.ActiveAnimal.OverallRating,
				RaceInputData.m_opponentAnimalType,
				RaceInputData.m_opponentsOverallSkill
				));
		} else if (Player.Instance.ActiveAnimal != null && RaceInputData.Multiplayer.IsMultiplayerGame) {
			AnalyticsProvider.TrackEvent (new AnalyticsEvent.EnterRace (
				Player.Instance.PlayerProgress.mpRacesPlayed,
				Player.Instance.ActiveAnimal.AnimalName, 
				Player.Instance.ActiveAnimal.OverallRating,
				RaceInputData.m_opponentAnimalType,
				RaceInputData.m_opponentsOverallSkill							   ));
		}

	}
	
	void Update()
	{		
		if(m_freezed) return;
		
		// Pressing W reloads the Race scene, resetting the loading base time first.
		if(Input.GetKeyDown( KeyCode.W) )
        {
            RaceInputData.m_loadingSceneBaseTime = Time.realtimeSinceStartup;
			Application.LoadLevel("Race");
			return;
		}

		float deltaTime = Time.deltaTime;

		//dirty solution
		m_skybox.m_mainCamera = m_camerasManager.ActiveCamera;

		// Every stage except Finished and None runs UpdateRace.
		switch (m_raceStage)
		{
		case RaceStage.AnimalPresentation:
		case RaceStage.WarmUp:
		case RaceStage.Countdown:
			case RaceStage.Running:
			UpdateRace(deltaTime);
			break;
		case RaceStage.Finished:
			break;
		}		
	}

    void UpdateRace(float deltaTime)
	{	
        // Skill labels track the camera during presentation and warm-up and are hidden from the
        // countdown on.
        if(m_raceStage == RaceStage.WarmUp || m_raceStage == RaceStage.AnimalPresentation)
        {
            m_skillLabels.UpdateScreenPosition(m_camerasManager.ActiveCamera);
        }
        else
        {
            m_skillLabels.gameObject.SetActive(false);
        }
		
		// Race, player and opponent times only grow while Running, so time spent in the countdown
		// is not counted.
		if (m_raceStage == RaceStage.Running)
		{
			m_raceTime+=deltaTime;

			if (!m_playerFinished)
			{
				m_playerTime += deltaTime;
			}
			if (!m_opponentFinished)
			{
				m_opponentTime += deltaTime;
			}
		}

		
		
		if (m_raceStage == RaceStage.Running)
		{
			if (!m_playerFinished)
			{
				m_totalFrames++;
				m_totalFramesTime+= deltaTime;
			}
			
			m_raceCamera.Speed = m_playerRacingAnimalController.Speed;	
			m_speedParticlesEffect.Speed = m_playerRacingAnimalController.Speed;
			
		}

		
		// In warm-up, pressing the mouse button enables the player's rubber steering and releasing
		// it disables it again.
		if (m_raceStage == RaceStage.WarmUp)
		{
			if (Input.GetMouseButtonDown(0))
			{
				m_playerRubberSteerController.gameObject.SetActive(true);
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				m_playerRubberSteerController.gameObject.SetActive(false);
			}
		}

		// Holding the button during the presentation skips to warm-up.
		if (m_raceStage == RaceStage.AnimalPresentation && Input.GetMouseButton(0))
		{
            m_eventDescription.gameObject.SetActive(false);
			SetStage(RaceStage.WarmUp);
		}

		// Space shows the HUD and forces Running from any earlier stage, which also starts the
		// opponent.
		if (Input.GetKey(KeyCode.Space) && m_raceStage != RaceStage.Running)
		{
			m_HUDView.m_HUDContainer.SetActive(true);
			SetStage(RaceStage.Running);
		}

		RefreshHud();

		UpdateSlowMoBonuses();
		HandleOvertakingIfNeeded();
		// The player is checked first; crossing the line moves the stage to Finished, after which
		// UpdateRace no longer runs, so the opponent's finish is only detected if it happens
		// before or in the same frame.
		if (!m_playerFinished && IsAnimalAfterFinish(m_playerRacingAnimalController))
		    OnPlayerFinishedRace();
		if (!m_opponentFinished && IsAnimalAfterFinish(m_opponentRacingAnimalController))
			OnOpponentFinishedRace();
	}

	/// <summary>
	/// Loser distance is taken before the opponent time is extrapolated, and both happen before
	/// SetStage runs FinishRace, which reads them.
	/// </summary>
	protected void OnPlayerFinishedRace() {
		m_playerFinished = true;
		if (!m_opponentFinished)
			SetLoserDistance();
		if (IsPlayerWin)
			ApproximateOpponentTime();
	    SetStage(RaceStage.Finished);
		Player.Instance.Statistics.RacesCompleted++;
	}

	protected void OnOpponentFinishedRace() {
        // Reaching the line resets the Born_To_Win achievement, including when the player finished
        // in the same frame.
        SocialManager.Instance.ResetAchievement(SocialManager.EAchievementType.Born_To_Win);
        m_opponentFinished = true;
		if (!m_playerFinished)
			m_loserDistance = m_playerRacingAnimalController.Distance;
		// The opponent stops running once past the line.
		m_opponentRacingAnimalController.Rest ();
	}

	private bool IsPlayerWin {
        get {
            // Equal times count as a player win.
            return m_playerTime <= m_opponentTime;
        }
    }

	float NormalizedPlayerToBotDistance {
        get {
            // Positive when the player leads, in track lengths; for example 60 against 50 on a
            // track of 200 gives 0.05.
            return (m_playerRacingAnimalController.Distance - m_opponentRacingAnimalController.Distance) / m_track.Length;
        }
    }

	private void SetLoserDistance() {
		m_loserDistance = IsPlayerWin ? m_opponentRacingAnimalController.Distance : m_playerRacingAnimalController.Distance;
	}

	private bool IsAnimalAfterFinish(RacingAnimalController racingAnimalCtrl)
	{
		return racingAnimalCtrl.Distance >= m_track.Length;
	}

	void RefreshHud()
	{
		// Display speed grows faster than the real speed: a speed of 4 shows 1.55 times 8, which
		// is 12.4.
		m_HUDView.Speed = 1.55f*Mathf.Pow(m_playerRacingAnimalController.Speed, 1.50f);
		m_HUDView.Time = m_playerTime;
		m_HUDView.PlayerProgress = GetPlayerProgress(m_playerRacingAnimalController.Distance);
		m_HUDView.OpponentProgress = GetPlayerProgress(m_opponentRacingAnimalController.Distance);
	}

	private float GetPlayerProgress(float distance)
	{
		// Fraction of the track, 0 at the start and 1 at the line; it keeps growing past 1 after
		// the finish.
		return distance / m_track.Length;
	}

	public void GoToMainMenu()
	{
		MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
		// Loads the menu straight away, without the fade used by HandleBackToMainMenu.
		Application.LoadLevel("MainMenu");
	}

	private void FinishRace()
	{		
		// Finish analytics are sent only for single-player races other than the first race.
		if (!RaceInputData.m_isFirstRace && !RaceInputData.Multiplayer.IsMultiplayerGame)
		{
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.FinishedRace(
				RaceInputData.m_tierIndex,
				RaceInputData.m_tierEvent.Name,
				Player.Instance.ActiveAnimal.AnimalName, 
				Player.Instance.ActiveAnimal.OverallRating,
				RaceInputData.m_opponentAnimalType,
				RaceInputData.m_opponentsOverallSkill,
				IsPlayerWin,
				(int)(m_totalFrames/m_totalFramesTime),
				RaceSummaryInputData.m_playerStatistics.m_perfectObstacles,
				RaceSummaryInputData.m_playerStatistics.m_okObstacles,
				RaceSummaryInputData.m_playerStatistics.m_badObstacles,
				RaceSummaryInputData.m_usedBoost
				));
		}
		m_speedParticlesEffect.gameObject.SetActive(false);
		m_HUDView.SetResult(IsPlayerWin);
		
		// The returned total is not used here; the individual bonuses are read from
		// RaceSummaryInputData.
		CalculateBonuses();

		if (IsPlayerWin)
		{
			if (!RaceInputData.m_isFirstRace)
            {
                // Leaderboard time is in milliseconds, so 9.876 seconds becomes 9876.
                int timeInt = (int)(m_playerTime * 1000);
                SocialManager.Instance.SetLeaderboardsScore(SocialManager.ELeaderboardType.FASTEST_CREATURE, timeInt);
				SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Born_To_Win, 1);
				SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Winner, 1);
				
				// Supersonic needs a winning time under 10 seconds.
				if (m_playerTime < 10)
				{
					SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Supersonic);
				}

				if ( ! SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Long_Nose) )
				{
					// Long_Nose needs a winning margin under 0.1 seconds.
					float diff = Mathf.Abs( m_playerTime - m_opponentTime );
					
					if (diff < .1f )
					{
						SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Long_Nose);
					}
				}

            }
			if (!RaceInputData.m_isFirstRace)
			{
				
				if (RaceInputData.m_tierEvent != null)
				{					
					RaceInputData.m_tierEvent.CompleteRace();
					if (RaceInputData.m_tierEvent.TierEventType == "daily")
					{
						SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Trophy_Hunter, 1);
					}

					// Winning a boss race clears the stored lost boss fight.
					if (RaceInputData.m_tierEvent.TierEventType == "boss")
					{
						Player.Instance.PlayerProgress.lastLoosedBossFight = new PlayerData.LastBossFightData (0, 0);
					}
				}

				Player.Instance.Experience+=RaceInputData.m_experience;
        		RaceSummaryInputData.m_racePrize = RaceInputData.m_reward;
			}
		}
		else if (!RaceInputData.m_isFirstRace)
		{
			if (RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "boss") {
				// Losing a boss race records the tier index and the current time in ticks.
				Player.Instance.PlayerProgress.lastLoosedBossFight = new PlayerData.LastBossFightData (RaceInputData.m_tierIndex, System.DateTime.Now.Ticks);
			}

            int prize = 0;
			Player.Instance.Experience+=RaceInputData.m_experienceDefeat;
        	RaceSummaryInputData.m_racePrize = prize;
		}

		NotificationsManager.Instance.ClearNotifications ();

		RaceSummaryInputData.m_opponentAnimalType = m_opponentAnimal.Animal.AnimalType;
		RaceSummaryInputData.m_opponentAnimalColorOption = m_opponentAnimal.Animal.ColorOption.ColorOptionIndex;
		
		RaceSummaryInputData.m_playerStatistics.m_time = m_playerTime;
		RaceSummaryInputData.m_opponentStatistics.m_time = m_opponentTime;
		// Both engines are cast to MathAnimalEngine for the summary.
		RaceSummaryInputData.m_playerEngine = (MathAnimalEngine)m_playerSteerController.m_racingAnimalController.GetEngine();
		RaceSummaryInputData.m_opponentEngine = (MathAnimalEngine)m_cpuSteerController.m_racingAnimalController.GetEngine();
		RaceSummaryInputData.m_loserDistance = m_loserDistance;
		RaceSummaryInputData.m_trackLength = m_track.Length;

		// Daily and first races never set a personal best; otherwise a lower time replaces the
		// stored best.
		if (!RaceInputData.m_isDailyRace && !RaceInputData.m_isFirstRace && m_playerTime < Player.Instance.PlayerProgress.personalBest)
		{			
			Debug.Log("New personal best! "+m_playerTime);
			RaceSummaryInputData.m_isNewPersonalBest = true;
			Player.Instance.PlayerProgress.personalBest = m_playerTime;
		}
		else
		{
			RaceSummaryInputData.m_isNewPersonalBest = false;
		}
		
		// m_totalReward is added as money after the bonuses above have been written.
		Player.Instance.Money += RaceSummaryInputData.m_totalReward;
		
		ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(RaceSummaryInputData.m_totalReward, AnalyticsEvent.ResourceEvent.SOFT_CURRENCY, "raceFinished"));

		Player.Instance.Save();
	}

	/// <summary>
	/// Computes start and obstacle bonuses from the race reward; in the first race it returns 0 and
	/// leaves the summary bonus fields as they were.
	/// </summary>
	private float CalculateBonuses()
	{
		if (RaceInputData.m_isFirstRace)
        {
            return 0;
        }

		if (m_perfectStart)
		{
			RaceSummaryInputData.m_perfectStartReward = (int)(RaceInputData.m_reward*GlobalSettings.Instance.PerfectStartMultiplier);
		}
		else
		{
			RaceSummaryInputData.m_perfectStartReward = 0;
		}

		// One bonus per perfect obstacle: a reward of 100, a multiplier of 0.1 and 3 perfect jumps
		// give 30.
		RaceSummaryInputData.m_perfectGearsReward = (int)(RaceInputData.m_reward*GlobalSettings.Instance.PerfectGearMultiplier*RaceSummaryInputData.m_playerStatistics.m_perfectObstacles);
		
		RaceSummaryInputData.m_goodGearReward = (int)(RaceInputData.m_reward*GlobalSettings.Instance.GoodGearMultiplier*RaceSummaryInputData.m_playerStatistics.m_okObstacles);

		// Daily races and the "v1" attachment get no attachment bonus; other attachments look up
		// their bonus by name and animal type.
		if (!RaceInputData.m_isDailyRace && m_playerAnimal.Animal.ActiveAttachment.AttachmentName != "v1")
		{
			RaceSummaryInputData.m_attachmentBonus = GlobalSettings.Instance.GetAttachmentByName(m_playerAnimal.Animal.ActiveAttachment.AttachmentName, m_playerAnimal.Animal.AnimalType).Bonus;
		} else {
			RaceSummaryInputData.m_attachmentBonus = 0;
		}


		return RaceSummaryInputData.m_perfectStartReward + RaceSummaryInputData.m_perfectGearsReward + RaceSummaryInputData.m_goodGearReward + RaceSummaryInputData.m_attachmentBonus;
	}

	/// <summary>
	/// Called when the player wins before the opponent reaches the line, and adds the time the
	/// opponent would need at its current speed.
	/// </summary>
	private void ApproximateOpponentTime()
	{
		if (m_opponentRacingAnimalController.Distance >= m_track.Length)
		{
			return;
		}

		float delta = m_track.Length - m_opponentRacingAnimalController.Distance;

		// For example a track of 100, the opponent at 90 and speed 5 adds 2 seconds.
		m_opponentTime += delta/m_opponentRacingAnimalController.Speed;
	}

	/// <summary>
	/// Builds a view for the animal with race colliders turned off and stores it as the player or
	/// opponent view by steering type; a second call with the same type replaces the field without
	/// destroying the old view.
	/// </summary>
	public void AddAnimal(Animal animal, SteeringType steeringType)
	{		
		// The type string includes any attachment, so the factory builds the matching model.
		string animalType = GameUtils.GetAnimalTypeWithAttachement(animal);
        AnimalView animalView = AnimalFactory.Instance.Create(animalType);
        Collider[] colliders = animalView.GetComponentsInChildren<Collider>();
        Array.ForEach(colliders, t => t.enabled = false);
        animalView.Animal = animal;

		// The CPU view gets a texture for the base type and then one for the attachment type; the
		// player view gets the default texture and then its colored one.
		if (steeringType == SteeringType.CPU)
		{
            Texture2D anotherAnimalTexture = AnimalFactory.Instance.CreateAnimalTexture(animal.AnimalType, animal.ColorOption);
            animalView.SetTexture(anotherAnimalTexture);

            Texture2D attachmentAnimalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalType, animalView.Animal.ColorOption);
            animalView.SetTexture(attachmentAnimalTexture);

			m_opponentAnimal = animalView;
		}
		else
		{
		    animalView.SetTexture(AnimalFactory.Instance.GetAnimalTexture(animalType, 0));

			Texture2D animalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalType, animalView.Animal.ColorOption);
			animalView.SetTexture(animalTexture);

			m_playerAnimal = animalView;
		}
	}

	public bool IsRaceStarted()
	{
		return m_raceStage == RaceStage.Running;
	}
	
	/// <summary>
	/// Returns the race to its opening state: presentation stage, hidden HUD, zeroed times and no
	/// animal views.
	/// </summary>
	public void ResetGame()
	{
		m_raceTime = 0f;
		SetStage(RaceStage.AnimalPresentation);
		
		m_HUDView.m_HUDContainer.SetActive(false);

		m_skybox.gameObject.SetActive(true);

		m_perfectStart = false;

		m_playerTime = 0;
		m_opponentTime = 0;
		m_playerFinished = false;
		m_opponentFinished = false;

		if (m_playerAnimal != null)
		{
			DestroyObject(m_playerAnimal.gameObject);
			m_playerAnimal = null;
		}

		if (m_opponentAnimal != null)
		{
			DestroyObject(m_opponentAnimal.gameObject);
			m_opponentAnimal = null;
		}
	}

	public void StartRace()
	{
		// Only activates the countdown object; the countdown itself starts in InitCountdownStage.
		m_countdown.gameObject.SetActive(true);
		
		m_camerasManager.SetAnimals(m_playerAnimal.gameObject);
		m_camerasManager.SetActiveCamera(CamerasManager.CameraType.AnimalsPresentation);

		m_playerRacingAnimalController.PrepareToStart ();
		m_opponentRacingAnimalController.PrepareToStart ();

		// Watches the player's distance for the finish camera and the flag.
		StartCoroutine(FinishCameraCoroutine());

		// The race counts as played, and is saved, as soon as it is set up.
		Player.Instance.PlayerProgress.racesPlayed++;
		Player.Instance.Save();

		if (!RaceInputData.m_isFirstRace && RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "boss" && !TutorialManager.Instance.WasRigidTutorialFinished())
		{
			AnalyticsProvider.TrackEvent(new OnboardingBossFightStart());
		}
		if (!TutorialManager.Instance.WasStepCompleted("run_for_cash_race") && RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "regullar")
		{
			AnalyticsProvider.TrackEvent(new OnboardingRunForGold());
		}
	}

	/// <summary>
	/// Swaps the opponent from rubber to racing controllers and starts it running.
	/// </summary>
	public void StartRunningOpponent()
	{
		m_opponentRubberAnimalController.gameObject.SetActive(false);
		m_opponentRacingAnimalController.gameObject.SetActive(true);
		m_cpuRubberSteerController.gameObject.SetActive(false);
		m_cpuSteerController.gameObject.SetActive(true);
		
		// The CPU always starts with a reaction value of 0, and the player's pull value is passed
		// in.
		float reactionValue = 0f;
        
        GlobalSettingsData.StartRaceBonus startBonus = GlobalSettings.Instance.GetStartRaceBonus(reactionValue);

		m_opponentRacingAnimalController.StartRunning(startBonus.Distance, startBonus.StartSpeed, startBonus.EndSpeed, startBonus.Notification == "bad", m_playerRubberAnimalController.PullValue);
	}
	
	/// <summary>
	/// Swaps the player from rubber to racing controllers, starts running with the bonus for the
	/// start quality, and shows the start feedback.
	/// </summary>
	public void StartRunningPlayer()
	{
		if (!m_raceTutorial.IsTutorialActive)
		{
			m_HUDView.ShowJumpButton(true);
		}
		
		m_totalFrames = 0;
		m_totalFramesTime = 0;
		
		m_playerRubberAnimalController.gameObject.SetActive(false);
		m_playerRacingAnimalController.gameObject.SetActive(true);
		m_playerRubberSteerController.gameObject.SetActive(false);
		m_playerSteerController.gameObject.SetActive(true);

        GlobalSettingsData.StartRaceBonus startBonus = GlobalSettings.Instance.GetStartRaceBonus(GetStartQuality());
		
		m_playerRacingAnimalController.StartRunning(startBonus.Distance,
		                                            startBonus.StartSpeed,
		                                            startBonus.EndSpeed,
		                                            startBonus.Notification == "bad",
		                                            m_playerRubberAnimalController.PullValue);
		
		m_camerasManager.SetActiveCamera(CamerasManager.CameraType.Race);

		FeedbackType accuracyType = GetAccuracyType(startBonus.Notification);
		
		ShowAccuracySign(StartToJumpScore(GetStartQuality()), GetGearSign(accuracyType));

		if (accuracyType == FeedbackType.Perfect)
		{
			m_perfectStart = true;
		}
		
		// A start that is neither perfect nor good stops and hides the countdown.
		if (accuracyType != FeedbackType.Perfect && accuracyType != FeedbackType.Good)
		{
			DisableCountdown();
		}
	}
	
	private float StartToJumpScore(float score)
	{
		// Maps start quality to a score of 1 at 0 and 0 at either end; for example -0.25 gives
		// 0.75.
		return -Mathf.Abs(score) + 1f;
	}
	
	private FeedbackType GetAccuracyType(string notification)
	{	
		if (notification == "perfect")
		{
			return FeedbackType.Perfect;
		}
		
		if (notification == "good")
		{
			return FeedbackType.Good;
		}
		if (notification == "to_late")
		{
			return FeedbackType.ToLate;
		}
		
		if (notification == "to_early")
		{
			return FeedbackType.ToEarly;
		}

		if(notification == "bad")
		{
			return FeedbackType.Bad;
		}

		// Any notification not listed counts as Bad.
		return FeedbackType.Bad;
	}

	GearNotificator.Sign GetGearSign(FeedbackType feedback)
	{
		switch(feedback)
		{
		case FeedbackType.Bad:
			return GearNotificator.Sign.Bad;
		case FeedbackType.Good:
			return GearNotificator.Sign.Good;
		case FeedbackType.Perfect:
			return GearNotificator.Sign.Perfect;
		case FeedbackType.ToEarly:
			return GearNotificator.Sign.TooEarly;
		case FeedbackType.ToLate:
			return GearNotificator.Sign.ToLate;
		}

		// Any value not matched in the switch gives the Bad sign.
		return GearNotificator.Sign.Bad;
	}

	private void DisableCountdown()
	{
		m_countdown.Stop();
		m_countdown.gameObject.SetActive(false);
	}

	private void ShowAccuracySign(float startQuality, GearNotificator.Sign sign)
	{
		m_HUDView.m_jumpNotificator.ShowSign(sign);
		m_HUDView.NotifyJumpScore(startQuality, sign);
	}
	
	/// <summary>
	/// Grades a jump score: Perfect by default, Good below the good threshold, Bad below the bad
	/// threshold; the second test overrides the first, which assumes the bad threshold is the lower
	/// one.
	/// </summary>
	private void ShowJumpScore(object sender, RacingAnimalController.JumpArgs args)
	{
		
		float badMaxScore = GlobalSettings.Instance.ObstacleHeightBad;
		float goodMaxScore = GlobalSettings.Instance.ObstacleHeightGood;
		float perfectMaxScore = GlobalSettings.Instance.ObstacleHeightPerfect;
		
		GearNotificator.Sign sign = GearNotificator.Sign.Perfect;
		
		Action action = m_HUDView.NotifyGoodJump;
		
		if (args.score < goodMaxScore)
		{
			action = m_HUDView.NotifyScratch;
			sign = GearNotificator.Sign.Good;
		}
		
		if (args.score < badMaxScore)
		{
			action = m_HUDView.NotifyCrash;
			sign = GearNotificator.Sign.Bad;
		}

		action();

		// Normalized against the perfect threshold and capped at 1, so jumps above it all show a
		// full score.
		float score = Mathf.Min(args.score / perfectMaxScore, 1f);

		// Counters feed the bonuses in CalculateBonuses and the finish analytics.
		UpdateStatistics(sign);
		
		m_HUDView.NotifyJumpScore(score, sign);
	}
	
	private void UpdateStatistics(GearNotificator.Sign sign)
	{
		if (sign == GearNotificator.Sign.Perfect)
		{
			RaceSummaryInputData.m_playerStatistics.m_perfectObstacles++;
		}
		else if (sign == GearNotificator.Sign.Good)
		{
			RaceSummaryInputData.m_playerStatistics.m_okObstacles++;
		}
		else
		{
			RaceSummaryInputData.m_playerStatistics.m_badObstacles++;
		}
	}

	private void HandleOvertakingIfNeeded()
	{
		// Fires once when the player is ahead and faster; falling behind re-arms it, and being
		// level does neither.
		if (!m_playerOvertakenBot && NormalizedPlayerToBotDistance > 0f &&
		    m_playerRacingAnimalController.Speed > m_opponentRacingAnimalController.Speed)
		{
			m_slowMoDirector.NotifySlowMoScoredEvent(SlowMoDirector.SlowMoScoredEvent.overtakenOpponent);
			m_playerOvertakenBot = true;
		}
		else if (NormalizedPlayerToBotDistance < 0)
			m_playerOvertakenBot = false;
	}

	private void UpdateSlowMoBonuses()
	{
		m_slowMoDirector.conditionalBonuses.playerUsingBoost = m_playerRacingAnimalController.IsUsingBoost ? 1f : 0f;
		// The distance bonus is 1 when level and drops by 20 per track length of lead, so a lead
		// of 0.05 gives 0 and larger leads go negative; while behind it is 0.
		m_slowMoDirector.conditionalBonuses.playerToOpponentDistance = NormalizedPlayerToBotDistance < 0 ? 0f :
			-20f * NormalizedPlayerToBotDistance + 1f;
		// Speed is measured against 70 percent of the engine's maximum, so it can exceed 1.
		m_slowMoDirector.conditionalBonuses.playerSpeed = m_playerRacingAnimalController.Speed /
			(0.7f * m_playerRacingAnimalController.GetEngine().GetMaxSpeed());
	}

	float GetStartQuality()
	{
		// Countdown seconds clamped to the range -1 to 1.
		return Mathf.Clamp(m_countdown.CountdownSeconds, -1, 1);
	}
	
	private IEnumerator FinishCameraCoroutine()
	{
		// Waits until the player is within 10 distance units of the line, then switches to the
		// finish camera.
		while (m_playerRacingAnimalController.Distance < m_track.Length - 10)
		{
			yield return null;
		}
		
		m_camerasManager.SetActiveCamera(CamerasManager.CameraType.Finish);

		bool isFading = false;

		// FadeFlag runs once, on the first frame at or past the line, and the coroutine ends 10
		// units beyond it.
		while (m_playerRacingAnimalController.Distance < m_track.Length + 10)
		{

			if (m_playerRacingAnimalController.Distance >= m_track.Length && !isFading)
			{
				isFading = true;
				FadeFlag();
			}
			yield return null;
		}
		
	}

	private void FadeFlag()
	{
		// After the last race of a ladder event the flag opens the trophy, and the summary
		// animation starts when the trophy is done; otherwise the flag drives the summary directly
		// and signals when the boss popup may show.
		if (RaceInputData.m_tierEvent != null && RaceInputData.m_tierEvent.TierEventType == "ladder" && 
		    RaceInputData.m_tierEvent.RacesCompleted == RaceInputData.m_tierEvent.RacesCount)
		{
			m_finishFlag.FlagScreenFullyCovered += ShowTrophyController; 
			m_trophyController.OnAnimationFinished += m_summaryAnimRoot.BeginAnimation;
		}
		else
		{
			m_finishFlag.FlagScreenFullyCovered += m_summaryAnimRoot.NotifyFlagFullyCovered;
			m_finishFlag.FlagReadyForBossPopup += m_summaryAnimRoot.ReadyForBossPopup;
		}
		
		m_summaryAnimRoot.gameObject.SetActive(true);
		m_summaryView.PlayerAnimalView = m_playerAnimal;
		m_summaryView.OpponentAnimalView = m_opponentAnimal;
		m_summaryView.RequestCameraChange += HandleRequestCameraChange;
		
		m_levelupListener.SetActive(true);
	}

	void ShowTrophyController (object sender)
	{
		m_trophyController.gameObject.SetActive(true);
	}

	/// <summary>
	/// Before the summary camera takes over, obstacles, both racing controllers and the animals'
	/// race effects are hidden.
	/// </summary>
	void HandleRequestCameraChange (object sender)
	{
        m_obstacleSpawner.HideObstacles();
		m_opponentRacingAnimalController.gameObject.SetActive(false);
		m_playerRacingAnimalController.gameObject.SetActive(false);

		m_playerAnimal.DisableRaceEffects();
		m_opponentAnimal.DisableRaceEffects();

		m_camerasManager.SetActiveCamera(CamerasManager.CameraType.Summary);
	}

	public Camera GetActiveCamera()
	{
		return m_camerasManager.ActiveCamera;
	}

	/// <summary>
	/// Chooses the animal the player races with: a custom animal in the first race, a copy of the
	/// opponent's type in daily races, and the active animal otherwise.
	/// </summary>
	private Animal GetPlayerAnimal()
	{
		if (RaceInputData.m_isFirstRace)
		{
			CustomParamsAnimal paramsAnimal = new CustomParamsAnimal(RaceInputData.m_firstRunPlayerAnimalType, 
			                                                         RaceInputData.m_firstRunPlayerAnimalColorOption, 
			                                                         RaceInputData.m_firstRacePlayerEngineParameters);
			return paramsAnimal;
		}
		if (RaceInputData.m_isDailyRace) 
		{
			// In daily races the player gets the next color option, wrapping around: with 3
			// options and the opponent on 2, the player gets 0.
			int maxClorOptionCount = 1;
			GlobalSettingsData.Animal settingsAnimal = GlobalSettings.Instance.FindAnimal(RaceInputData.m_opponentAnimalType);
			if (settingsAnimal != null && settingsAnimal.ColorOptions != null && settingsAnimal.ColorOptions.Count > 0)
			{
				maxClorOptionCount = settingsAnimal.ColorOptions.Count;
			}
			else
			{
				Debug.LogError("No animal or color options");
			}
			
			EngineParameters engineParameters = new EngineParameters ();
			engineParameters.NerfFactor = 1.0f;

			engineParameters.AParam = settingsAnimal.EngineParams.AccParam;
			engineParameters.VParam = settingsAnimal.EngineParams.SpeedParam;
			engineParameters.BoostAccBonus = settingsAnimal.EngineParams.BoostAccBonus;
			engineParameters.BoostSpeedBonus = settingsAnimal.EngineParams.BoostSpeedBonus;
			engineParameters.BoostTime = settingsAnimal.EngineParams.BoostTime;


			CustomParamsAnimal paramsAnimal = new CustomParamsAnimal(RaceInputData.m_opponentAnimalType, 
			                                                         (RaceInputData.m_opponentAnimalColorOption + 1) % maxClorOptionCount, 
			                                                         engineParameters);

			return paramsAnimal;
		}
		
		return Player.Instance.ActiveAnimal;
	}


	/// <summary>
	/// Setting the current stage again does nothing; side effects run before m_raceStage changes,
	/// so code called from them, such as FinishRace, still sees the previous stage.
	/// </summary>
	private void SetStage(RaceStage stage)
	{
		if (m_raceStage == stage)
		{
			return;
		}

		switch(stage)
		{
		case RaceStage.WarmUp:
			m_camerasManager.SetActiveCamera(CamerasManager.CameraType.WarmUp);

			m_HUDView.m_HUDContainer.SetActive(true);
			m_HUDView.m_boostButton.gameObject.SetActive(false);
			m_HUDView.ShowRubberTutorial(!m_raceTutorial.IsTutorialActive);
			m_HUDView.m_tapToSkipLabel.gameObject.SetActive(false);
			break;
		case RaceStage.Countdown:
			if (!m_raceTutorial.IsTutorialActive)
			{
				InitCountdownStage();
			}
			break;
		case RaceStage.Running:
			m_HUDView.m_HUDContainer.SetActive(true);
			if (!m_raceTutorial.IsTutorialActive)
			{
				m_HUDView.m_boostButton.gameObject.SetActive(true);
			}
			m_camerasManager.SetActiveCamera(CamerasManager.CameraType.Race);
			// Entering Running always starts the opponent, whichever path led here.
			StartRunningOpponent();
			break;
		case RaceStage.Finished:
			FinishRace();
			break;
		case RaceStage.AnimalPresentation:
			m_HUDView.m_tapToSkipLabel.gameObject.SetActive(true);
			break;
		}

		m_raceStage = stage;

		if (StageChanged != null)
		{
			StageChanged(this);
		}
	}

	/// <summary>
	/// Freezes both animals and controllers and stops Update; freezing also sets the camera speed
	/// to 0.
	/// </summary>
	public void FreezeRace(bool freeze)
	{
		m_freezed = freeze;
		m_playerAnimal.Freeze(freeze);
		m_playerRacingAnimalController.Freeze(freeze);
		m_opponentAnimal.Freeze(freeze);
		m_opponentRacingAnimalController.Freeze(freeze);
		if (m_freezed)
		{
			m_raceCamera.Speed = 0;
		}
	}
	
	public void ShowHud(bool show)
	{
		m_HUDView.m_HUDContainer.SetActive(show);
	}
	
	/// <summary>
	/// Switches both animals to rubber controllers, starts the countdown, and points the race
	/// camera at the two racing controllers.
	/// </summary>
	public void InitCountdownStage()
	{
		m_HUDView.m_HUDContainer.SetActive(true);
		m_HUDView.m_boostButton.gameObject.SetActive(false);
		m_playerRacingAnimalController.gameObject.SetActive(false);
		m_playerRubberAnimalController.gameObject.SetActive(true);
		m_playerSteerController.gameObject.SetActive(false);
		m_playerRubberSteerController.gameObject.SetActive(true);
		
		m_opponentRacingAnimalController.gameObject.SetActive(false);
		m_opponentRubberAnimalController.gameObject.SetActive(true);
		m_cpuSteerController.gameObject.SetActive(false);
		m_cpuRubberSteerController.gameObject.SetActive(true);

		m_countdown.StartCountdown(m_countdownTime);
		
		m_raceCamera.TrackingAnimalController = m_playerRacingAnimalController;
		m_raceCamera.OpponentAnimalController = m_opponentRacingAnimalController;
		m_raceCamera.Prepare();

		m_camerasManager.SetActiveCamera(CamerasManager.CameraType.Race);
	}

	public void ShowJumpButton(bool show)
	{
		m_HUDView.ShowJumpButton(show);
	}

	public void ShowBoostButton(bool show)
	{
		m_HUDView.ShowBoostButton(show);
	}

	#region iOS Methods

	/// <summary>
	/// The game pauses when the application is paused; nothing here resumes it when the application
	/// comes back.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if ( pause )
		{
			Pause();
		}
	}


	#endregion
}
