/*
 * Drives the boss screen as a state machine: Start enters creatingBosses, which runs a coroutine
 * that raises createBoss five times, then intro, introWait and, for the main boss, tutorial and
 * tutorialWait, until finished loads the next scene. Listeners on the public events show bosses
 * and dialogue, and they must move the state on from the wait states. The boss list, tier and
 * dialogue keys are all derived from the player's active animal and its boss-event progress.
 * BossInputData.m_state chooses between intro lines followed by a race, and lose lines followed by
 * the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossModel :  MonoBehaviour
{
	public BossDialoguesDataXML m_data;

	public float m_timePerBossCreation;
	public float m_bossAnimationTime;
	private List<string> m_bossMessages;
	private int m_tutorialIndex;


	private List<string> m_tutorialMessages = new List<string>();
	private int m_messageIndex;

	public string bossToCreate;

	private List<string> m_bosses;

	public enum State
	{
		creatingBosses,
		intro,
		introWait,
		tutorial,
		tutorialWait,
		finished
	}

	private State m_state;
	private int m_bossCreated;

	public int TutorialIndex
	{
		get
		{
			return m_tutorialIndex;
		}
	}
	
	public int MessageIndex
	{
		get
		{
			return m_messageIndex;
		}
	}
	
	public string TutorialMessage
	{
		get
		{
			// Update fires tutorialMessage before incrementing m_tutorialIndex, so handlers read
			// the line being shown.
			return m_tutorialMessages[m_tutorialIndex];
		}
	}
	
	/// <summary>
	/// Reading this has a side effect: each read advances m_messageIndex, and once the lines are
	/// used up it returns string.Empty.
	/// </summary>
	public string BossMessage
	{
		get
		{
			string message = m_messageIndex < m_bossMessages.Count ? m_bossMessages[m_messageIndex] : string.Empty;
			m_messageIndex++;
			return message;
		}
	}

	public event EventHandler startEvent;
	public event EventHandler tutorialMessage;
	public event EventHandler createBoss;

	public event EventHandler stateChanged;

	/// <summary>
	/// Tier index of the player's active animal, which selects the boss roster and the dialogue
	/// keys.
	/// </summary>
	public int CurrentTier
	{
		get
		{
			return GlobalSettings.Instance.FindAnimal(Player.Instance.ActiveAnimal.AnimalType).TierIndex;
		}
	}

	public List<string> GetBosses()
	{
		List<string> bosses = new List<string>();

		foreach (var opponent in GlobalSettings.Instance.GetOpponentsByTierEvent(CurrentTier, "boss"))
		{
			bosses.Add(opponent.AnimalType);
		}

		return bosses;
	}

	public string CurrentBossName
	{
		get
		{
			return m_bosses[GetRacesCompleted()];
		}
	}

	public string MainBossName
	{
		get
		{
			return m_bosses[m_bosses.Count - 1];
		}
	}

	public bool MainBoss
	{
		get
		{
			// True when the result is 4, the fifth boss, which also enables the tutorial lines.
			return (GetRacesCompleted() == 4);
		}
	}

	/// <summary>
	/// Progress is read from tier CurrentTier - 1. Outside the intro the count already includes the
	/// race just run, so one is subtracted; for example, 3 completed after a win gives 2, the boss
	/// just faced.
	/// </summary>
	public int GetRacesCompleted()
	{
		int RacesCompleted = Player.Instance.PlayerProgress.GetTierEvent(CurrentTier - 1, "boss").RacesCompleted;

		if (BossInputData.m_state != BossInputData.State.intro)
		{
			RacesCompleted--;
		}

		return RacesCompleted;
	}

	public State CurrentState
	{
		get
		{
			return m_state;
		}
		set
		{
			m_state = value;
			if (stateChanged != null)
			{
				stateChanged(this);
			}
		}
	}

	public int BossCreated
	{
		get
		{
			return m_bossCreated;
		}
	}

	/// <summary>
	/// True when bossToCreate is among the first RacesCompleted bosses, which are the ones already
	/// raced; this uses the raw count without the decrement.
	/// </summary>
	public bool NeedToCrossTheBoss()
	{
		int RacesCompleted = Player.Instance.PlayerProgress.GetTierEvent(CurrentTier - 1, "boss").RacesCompleted;

		for (int i = 0; i < RacesCompleted; i++)
		{
			if (GetBosses()[i] == bossToCreate)
			{
				return true;
			}
		}

		return false;
	}

	private List<List<string>> GetIntroMessages()
	{
		// For tier 2 with 1 race completed, the key part is "boss-2-1-intro", and each match is
		// one alternative set of lines.
		return GlobalStrings.Instance.GetStringsByKeyPart(string.Format("boss-{0}-{1}-intro", CurrentTier, GetRacesCompleted()));
	}

	private List<string> GetTutorialMessages()
	{
		return GlobalStrings.Instance.DictOfStrings[string.Format("boss-{0}-tutorial", CurrentTier)];
	}

	private void SetIntroMessage()
	{

		// Picks one intro variant at random.
		int random = Random.Range(0, GetIntroMessages().Count);
		m_bossMessages = GetIntroMessages()[random];

		if (MainBoss)
		{
			m_tutorialMessages = GetTutorialMessages();
		}

	}

	void Awake()
	{
		m_bosses = GetBosses();
		// Subscribing in Awake guarantees the handler exists before Start sets creatingBosses.
		stateChanged += HandleStateChanged;
	}

	void HandleStateChanged (object sender)
	{
		if (CurrentState == State.creatingBosses)
		{
			StartCoroutine(CreateBosses());
		}
	}

	/// <summary>
	/// Raises createBoss every m_timePerBossCreation seconds. If the boss list is shorter than
	/// five, bossToCreate keeps its last value. If the state is entered again after a full run,
	/// m_bossCreated is already past 5, so the loop is skipped and the state goes straight to
	/// intro.
	/// </summary>
	private IEnumerator CreateBosses()
	{
		while (m_bossCreated < 5)
		{
			if (m_bossCreated < GetBosses().Count)
			{
				bossToCreate = GetBosses()[m_bossCreated];
			}

			createBoss(this);
			yield return new WaitForSeconds(m_timePerBossCreation);
			m_bossCreated++;
		}
		m_bossCreated++;
		CurrentState = State.intro;
	}

	void OnDisable()
	{
		stateChanged -= HandleStateChanged;
	}

	void Start ()
	{
		CurrentState = State.creatingBosses;
		m_bossCreated = 0;

		if (startEvent != null)
		{
			startEvent(this);
		}

		if (BossInputData.m_state == BossInputData.State.intro)
		{
			SetIntroMessage();
		}
		else if (BossInputData.m_state == BossInputData.State.playerWon)
		{
			m_bossMessages = GlobalStrings.Instance.DictOfStrings[string.Format("boss-{0}-{1}-lose", CurrentTier, GetRacesCompleted())];
		}

	}
	
	void Update ()
	{
		switch (CurrentState)
		{
		// Each tutorial line is sent once, then the state waits for a listener to return it to
		// tutorial; after the last line the boss sequence runs again.
		case State.tutorial:

		if (m_tutorialIndex < m_tutorialMessages.Count)
		{
			if (tutorialMessage != null)
			{
				tutorialMessage(this);
			}
			m_tutorialIndex++;
			CurrentState = State.tutorialWait;
		}
		else
		{
			CurrentState = State.creatingBosses;
		}
		break;

		case State.intro:
		// Intro lasts a single frame; listeners react to the switch to introWait.
		CurrentState = State.introWait;
		break;

			case State.finished:

			// After a race, the screen returns to the main menu; before one, it fades into the
			// scene that matches RaceInputData.m_trackType.
			if (BossInputData.m_state != BossInputData.State.intro)
			{
				MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
				Fade.Instance().FadeIn(LoadLevelAfterFadeIn, "MainMenu");
			}
			else
			{
				if(RaceInputData.m_trackType == TrackType.Ice)
				{
					Fade.Instance().FadeIn(LoadLevelAfterFadeIn, "RaceWinter");
				}
				else if(RaceInputData.m_trackType == TrackType.Jungle)
				{
					Fade.Instance().FadeIn(LoadLevelAfterFadeIn, "RaceJungle");
				}
				else
				{
					Fade.Instance().FadeIn(LoadLevelAfterFadeIn, "Race");
				}
			}
			break;
		}
	}
	
/// <summary>
/// Frees animal textures before the scene switch, and stamps the load start time only for the three
/// race scenes.
/// </summary>
private void LoadLevelAfterFadeIn(object levelName)
{
	AnimalTextureFactory.Instance.UnloadAllTexturesForcefully();
	var levelNameStr = levelName as string;
	
	if(levelNameStr == "Race" ||
	   levelNameStr == "RaceJungle" ||
	   levelNameStr == "RaceWinter")
	{
		RaceInputData.m_loadingSceneBaseTime = Time.realtimeSinceStartup;
	}
	
	SceneLoader.Instance.Load(levelName as string);
}
}
