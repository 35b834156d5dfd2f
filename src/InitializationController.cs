/*
 * Boots the application. Awake starts the log, and Start resets race logs, caps the frame rate,
 * loads options and launches a coroutine. The coroutine initializes global settings, then the
 * player, notifications, remote save and multiplayer in that order, polling each asynchronous step
 * once per frame. When it finishes it sets the static done flag, raises ApplicationInitialized,
 * and loads the debug scene, the first-race intro or the main menu.
 */
using System;
using UnityEngine;
using System.Collections;

public class InitializationController : MonoBehaviour
{
	public static event Action ApplicationInitialized;
	/// <summary>
	/// Static, so it can be read without a reference to the controller; only the end of the
	/// coroutine sets it to true, and nothing here resets it.
	/// </summary>
	public static bool IsInitializationDone { get { return m_isInitializationDone; } }
	private static bool m_isInitializationDone;
	public RemotePlayerSaveLogic m_remotePlayerSaveLogic;
	private static readonly int FpsLimit = 50;
    /// <summary>
    /// When non-empty, this scene name replaces the normal choice between first race and main menu
    /// after initialization.
    /// </summary>
    public static string m_debugScene = string.Empty;
	private bool m_chartboostLoaded = false;

	void Awake()
	{
		Debug.Log("InitializationController.Awake()");
		InitializeLog();
	}

	void Start()
	{
		RaceLogHolder.m_playerLog = new RaceLog ();
		RaceLogHolder.m_opponentLog = new RaceLog ();

		Application.targetFrameRate = FpsLimit;
		// The coroutine runs up to its first yield inside this call, so Facebook and
		// GlobalSettings initialization begin before Options are loaded below.
		StartCoroutine(InitializeCoroutine());
		Options.Instance.Load();
		AudioManager.Instance.SoundVolume = Options.Instance.SoundVolume;
		AudioManager.Instance.MusicVolume = Options.Instance.MusicVolume;
	}

	private void InitializeLog()
	{
		Log.Instance().StartNewLog();
		Debug.Log(string.Format("Log started: {0}", DateTime.Now.ToString()));
		Debug.Log( string.Format( "Device Model: {0}", SystemInfo.deviceModel ) );
		Debug.Log( string.Format( "System Version: {0}", SystemInfo.operatingSystem ) );
		Debug.Log( string.Format( "App Version: {0}", BundleVersion.Value ) );
		Debug.Log(string.Empty);
	}

	IEnumerator InitializeCoroutine()
	{
		Prime31.FacebookCombo.init();

		Debug.Log("Initializing GlobalSettings");
		GlobalSettings.Instance.Initialize();
		// There is no timeout: if IsInitialized never becomes true, startup stays in this loop.
		while (!GlobalSettings.Instance.IsInitialized)
		{
			yield return null;
		}

		// IsFaulted is checked only after IsInitialized, so a failed settings load must still
		// report itself initialized before the application quits.
		if (GlobalSettings.Instance.IsFaulted)
		{
			Debug.LogError("Couldn't load GlobalSettings. Application will quit now");
			Application.Quit();
			yield break;
		}

		GlobalSettings.Instance.SortAnimals();

		Debug.Log("Initializing Player");
		Player.Instance.Initialize();
		while (!Player.Instance.IsInitialized)
		{
			yield return null;
		}

		NotificationsManager.Instance.Initialize();

        if (!Player.Instance.HasRemoteId)
        {
            Debug.Log("Player doesn't have remote id");
        }
        else
        {
            Debug.Log("Player already have remote id: " + Player.Instance.RemoteId);
        }

		// The animal texture is built only when the player has an active animal; otherwise
		// AnimalTexture is left as it was.
		if(Player.Instance.ActiveAnimal != null)
		{
			Player.Instance.AnimalTexture = AnimalFactory.Instance.CreateAnimalTexture(Player.Instance.ActiveAnimal.AnimalType, Player.Instance.ActiveAnimal.ColorOption);
		}

        m_remotePlayerSaveLogic.Initialize();

        MultiplayerInitializer.Initialize();

        Debug.Log("Initialization finished");

		// Set before the event is raised, so handlers already see IsInitializationDone as true.
		m_isInitializationDone = true;

		if (ApplicationInitialized != null)
        {
            ApplicationInitialized();
        }

        // A debug scene takes priority over the first-race check, so even a player who has not
        // finished the first race goes straight to that scene.
        if (string.IsNullOrEmpty(m_debugScene))
        {
            if (!Player.Instance.IsFistRaceCompleted)
            {
                StartFirstRace();
            }
            else
            {
                MainMenuInputData.MainMenuState = MainMenuState.Desktop;
                Application.LoadLevel("MainMenu");
            }
        }
        else
        {
            Application.LoadLevel(m_debugScene);
        }
	}

    /// <summary>
    /// Returns without tracking when Player or its Energy is null; otherwise both events carry the
    /// same current energy value.
    /// </summary>
    private void TrackApplicationStart()
    {
        if (Player.Instance == null)
            return;

        if (Player.Instance.Energy == null)
            return;

        AnalyticsProvider.TrackEvent(new ApplicationStart(Player.Instance.Energy.Value));
        AnalyticsProvider.TrackEvent(new ApplicationEnter(Player.Instance.Energy.Value));
    }

    private void StartFirstRace()
    {
        Application.LoadLevel("FirstRaceBossIntro");
    }


}
