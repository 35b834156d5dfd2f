/*
 * Drives the in-race onboarding. Awake loads saved progress and subscribes to RacingGameController
 * events and the view's buttons. Once StartTutorial raises the active flag, the RaceTutorialView
 * is moved through the start, hold, release, jump and boost prompts. Update polls the player's
 * distances to start the jump and boost lessons, and each lesson freezes the race until its button
 * is pressed. Pressing boost completes the tutorial and writes that to an XML file, which
 * IsCompleted reflects.
 */
using UnityEngine;
using System;
using System.IO;

public class RaceTutorial : MonoBehaviour
{
    public RaceTutorialView m_view;
    public RacingGameController m_racingGameControler;

	/// <summary>
	/// Player distance at or past which the boost lesson fires. Update compares it against the
	/// player controller's Distance.
	/// </summary>
	private static readonly float BoostLocation = 96.0f;

    private static readonly string TutorialFilename = "RaceTutorial.xml";
    private static readonly string TutorialMessageSwipeAndHold = "SWIPE AND HOLD";
    private static readonly string TutorialHoldMessage = "HOLD";
    private static readonly string TutorialReleaseMessage = "RELEASE FINGER NOW!";

    /// <summary>
    /// Set only by StartTutorial. Update and the rubber and stage handlers return early while it is
    /// false; the button handlers and HandleGoMoment do not check it.
    /// </summary>
    private bool m_isTutorialActive = false;

    /// <summary>
    /// The completed flags stop Update from starting a finished lesson again. The active flags stop
    /// it from restarting a lesson every frame while that lesson waits for its button.
    /// </summary>
    private bool m_jumpLessonCompleted = false;
    private bool m_boostLessonCompleted = false;

    private bool m_isJumpLessonActive = false;
    private bool m_isBoostLessonActive = false;

	private RaceTutorialXML m_raceTutorialXml;

    public bool IsCompleted
    {
        // False until Awake has loaded the XML; after that it mirrors the persisted flag.
        get { return (m_raceTutorialXml != null && m_raceTutorialXml.Progress.IsCompleted); }
    }

    public bool IsTutorialActive
    {
        get { return m_isTutorialActive; }
    }

    #region State Machine

    /// <summary>
    /// Called on the Countdown or WarmUp stage, so it can run more than once per race. It re-shows
    /// the start lesson each time.
    /// </summary>
    private void TutorialStateCountdown()
    {
        m_view.gameObject.SetActive(true);

        m_view.TutorialTitle = TutorialMessageSwipeAndHold;
        m_view.ShowLesson(LessonType.Start);

        // enable playerRubberSteerController at the start of the tutorial. 
        // It will be disabled on player rubber successfully launched.
        m_racingGameControler.m_playerRubberSteerController.gameObject.SetActive(true);
		m_racingGameControler.m_cpuRubberSteerController.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when the player starts pulling. StopHandAnimation poses the hand on a fixed frame and
    /// leaves it there.
    /// </summary>
    private  void TutorialStateRubberHalfStretched()
    {
        m_view.TutorialTitle = TutorialHoldMessage;
        m_view.StopHandAnimation();

        AnalyticsProvider.TrackEvent(new SwipeAndHold());
    }

    private  void TutorialStateGoAppear()
    {
        m_view.TutorialTitle = TutorialReleaseMessage;
        m_view.ShowRubberArrow(false);
        m_view.ShowRubberHand(false);
    }

    /// <summary>
    /// Pauses the race with the jump lesson shown and the HUD hidden. Only HandleJumpButtonPressed
    /// resumes the race.
    /// </summary>
    private  void TutorialStateBeforeFirstJump()
    {
        AnalyticsProvider.TrackEvent(new TapToJump());

        // show the jumping instruction:
        m_view.ShowLesson(LessonType.Jump);
        m_racingGameControler.FreezeRace(true);
        m_racingGameControler.ShowHud(false);
    }

	/// <summary>
	/// Same freeze pattern as the jump lesson. Only HandleBoostButtonPressed resumes the race.
	/// </summary>
	private void TutorialStateOptimalBoostDistance()
	{
        AnalyticsProvider.TrackEvent(new TapToBoost());

		m_view.ShowLesson (LessonType.Boost);
		m_racingGameControler.FreezeRace (true);
		m_racingGameControler.ShowHud (false);
	}


    private  void TutorialStateRubberReleased()
    {
        m_view.DisableAllLessons();
    }

    #endregion


    /// <summary>
    /// Load runs here so IsCompleted is valid early. The view is shown here, but Start hides it
    /// again, so it stays hidden until TutorialStateCountdown.
    /// </summary>
    private void Awake()
    {
		Load();

        m_view.gameObject.SetActive(true);
        m_view.m_jumpButton.Pressed += HandleJumpButtonPressed;
        m_view.m_boostButton.Pressed += HandleBoostButtonPressed;

        m_racingGameControler.StageChanged += HandleStageChanged;
        m_racingGameControler.GoMoment += HandleGoMoment;
		m_racingGameControler.RubberStartedPulling += HandleRubberStartedPulling;            
        m_racingGameControler.RubberReleased += HandleRubberReleased;
    }

    private void HandleJumpButtonPressed(object sender)
    {
        m_view.DisableAllLessons();
        m_racingGameControler.FreezeRace(false);
        m_racingGameControler.ShowHud(true);

        // The tutorial button performs the jump itself, and ShowJumpButton(true) then brings back
        // the regular button.
        m_racingGameControler.m_playerRacingAnimalController.Jump();
        m_racingGameControler.ShowJumpButton(true);
        m_jumpLessonCompleted = true;
        m_isJumpLessonActive = false;
    }

    private void HandleBoostButtonPressed(object sender)
    {
        m_view.DisableAllLessons();
        m_racingGameControler.FreezeRace(false);
        m_racingGameControler.ShowHud(true);

        m_racingGameControler.m_playerRacingAnimalController.UseBoost();
        m_racingGameControler.ShowBoostButton(true);
        m_boostLessonCompleted = true;
        m_isBoostLessonActive = false;

        // Boost is the last lesson, so completion is persisted here; finishing the jump lesson
        // saves nothing.
        OnTutorialCompleted();
    }

    private void HandleRubberStartedPulling(object sender)
    {
        Debug.Log("rubber started pulling");

        if(!m_isTutorialActive)
        {
            return;
        }
        TutorialStateRubberHalfStretched();
        // In the tutorial, the countdown stage begins only once the player starts pulling.
        m_racingGameControler.InitCountdownStage();
    }
    
    private void HandleRubberReleased(object sender, float startQuality) 
    {
        if(!m_isTutorialActive)
        {
            return;
        }

        AnalyticsProvider.TrackEvent(new OnboardingSlingResult(startQuality));
        TutorialStateRubberReleased();
    }

    private void HandleStageChanged(object sender) 
    {
        if(!m_isTutorialActive)
        {
            return;
        } 

        // Warm-up and countdown both show the start lesson.
        if(m_racingGameControler.Stage == RacingGameController.RaceStage.Countdown
		   || m_racingGameControler.Stage == RacingGameController.RaceStage.WarmUp)
        {
            TutorialStateCountdown();
        }
    }

    /// <summary>
    /// This is not gated on m_isTutorialActive, so the release text and hidden rubber hints are
    /// applied on every GO moment.
    /// </summary>
    private void HandleGoMoment(object sender)
    {
        TutorialStateGoAppear();
    }

	// Use this for initialization
	private void Start()
    {
        m_view.gameObject.SetActive(false);
	}

    private void Update()
    {
        if(!m_isTutorialActive)
        {
            return;
        }

        // @Debug:
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            TutorialStateCountdown();
        }

        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            TutorialStateRubberHalfStretched();
        }

        if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            TutorialStateGoAppear();
        }

        if(Input.GetKeyDown(KeyCode.Q))
        {
            TutorialStateBeforeFirstJump();
        }
        if(Input.GetKeyDown(KeyCode.A))
        {
            TutorialStateOptimalBoostDistance();
        }

        if(!IsTutorialActive)
        {
            return;
        }

        if(!m_jumpLessonCompleted)
        {
            // A null distance means there is no obstacle ahead. For example, an obstacle 4 units
            // away with LengthToMaxHeight 5 starts the lesson once.
            float? distanceToObstacle = m_racingGameControler.m_playerRacingAnimalController.DistanceToNextObstacle;
            if(distanceToObstacle.HasValue)
            {
                    if(distanceToObstacle.Value <= m_racingGameControler.m_playerRacingAnimalController.LengthToMaxHeight() && !m_isJumpLessonActive)
                    {
                        m_isJumpLessonActive = true;
                        TutorialStateBeforeFirstJump();
                    }				
            }
        }

        if(!m_boostLessonCompleted)
        {
			// Slightly different check, as trigger may be missed if lesson is complete (jump) while trigger passes
			if( m_racingGameControler.m_playerRacingAnimalController.Distance >= BoostLocation )
			{
				// Without this flag, a player frozen at distance 96.0 or beyond would re-trigger
				// the lesson on every frame.
				if ( !m_isBoostLessonActive )
				{
                    m_isBoostLessonActive = true;
                    TutorialStateOptimalBoostDistance();
				}
			}
        }	
    }

    /// <summary>
    /// Nothing happens until this is called. It only raises the flag and logs analytics.
    /// </summary>
    public void StartTutorial()
    {
        AnalyticsProvider.TrackEvent(new RunAway());
        m_isTutorialActive = true;
    }

    public void StopTutorial()
    {
    }

	/// <summary>
	/// Relies on Load in Awake having assigned m_raceTutorialXml.
	/// </summary>
	private void OnTutorialCompleted()
	{
		m_raceTutorialXml.Progress.IsCompleted = true;
		Save ();
	}

	private void Load()
	{
		string path = GetTutorialFilename();
		
		m_raceTutorialXml = RaceTutorialXML.Load(path);
	}
	
	private void Save()
	{
		string path = GetTutorialFilename();
		
        m_raceTutorialXml.Save(path);
	}

	private string GetTutorialFilename()
	{
		// Stored under persistentDataPath so the flag survives app restarts.
		return Path.Combine(Application.persistentDataPath, TutorialFilename);
	}
}
