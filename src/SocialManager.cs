/*
 * Single persistent hub between game code and the Android social provider. It creates the provider
 * in Awake, subscribes to its events and re-raises them as its own, so screens only listen here.
 * Most calls are silently dropped unless the provider reports a signed-in user. The sign-in
 * outcome is stored in PlayerPrefs under "dontAskAgain", so a failed login stops the automatic
 * sign-in on later starts. Counted achievements go through ValueLockedAchievements, which calls
 * back into Instance.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;


using SocialPlatforms;

public class SocialManager : MonoBehaviour
{
    private static SocialManager _instance;

    public event System.Action<PlayerScore> PlayerScoreRequestFinished;
    public event System.Action<RequestScoresResult> RequestScoresFinished;
    public event System.Action<bool, ELeaderboardType> SetLeaderboardScoreFinished;
    public event System.Action<bool> PlayerAuthenticationFinished;
    public event System.Action<string, Texture2D> PlayerPictureLoaded;

    private ValueLockedAchievements valueLockedAchievements;

    /// <summary>
    /// Player totals per leaderboard, indexed by the enum's integer value and sized from its member
    /// count; each entry stays 0 until a non-empty page of scores for that board arrives.
    /// </summary>
    private long[] m_leaderboardsPlayersCount = new long[Enum.GetNames(typeof(ELeaderboardType)).Length];

	private bool dontAskAgain = false;
	/// <summary>
	/// True from SignIn until the provider reports back; it blocks overlapping sign-in requests.
	/// </summary>
	private bool isAuthenticating = false;
	
	public enum EAchievementType
    {
        License_To_Win,
        Animal_Trainer,
        Winner,
        Oh_Joy,
        Rise_And_Shine,
        Tame_Your_Friends,
        Badass,
        Born_To_Win,
        Glutton,
        Long_Nose,
        To_Heart_Through_Stomach,
        Kangaroo,
        Supersonic,
        Grasshopper,
        Feline_Agility,
        Trophy_Hunter,
        Croesus,
        Solomon,
        Semi_Serious_Collector,
        Reptilian,
        Serious_Collector,
        Magician,
        Run_With_The_Wolves
    }
	
    public enum ELeaderboardType
    {
        FASTEST_CREATURE,
        RICHEST_TRAINER,
        MOST_EXPERIENCED_TRAINER,
        MULTIPLAYER,
    }

    /// <summary>
    /// Does nothing while signed out; the result arrives later through PlayerScoreRequestFinished.
    /// </summary>
    public void RequestPlayerScore(string playerId, ELeaderboardType leaderboardType)
    {
        Debug.Log("[SocialGaming] RequestPlayerScore()");
        if (!Provider.IsUserAuthenticated())
            return;
        Provider.RequestPlayerScore(playerId, leaderboardType);
    }

    /// <summary>
    /// startFrom is a 1-based rank, so values below 1 are ignored, as are all requests while signed
    /// out; results arrive through RequestScoresFinished.
    /// </summary>
    public void RequestScores(int startFrom, ELeaderboardType leaderboardType)
    {
        if (startFrom < 1) return;

        Debug.Log("[SocialGaming] RequestScores()");
        if (!Provider.IsUserAuthenticated())
            return;
        Provider.RequestScores(startFrom, leaderboardType);
    }

    /// <summary>
    /// Returns 0 for a board whose scores have not been fetched yet.
    /// </summary>
    public long GetTotalLeaderboardPlayers(ELeaderboardType leaderboardType)
    {
        return m_leaderboardsPlayersCount[(int)leaderboardType];
    }

    public static SocialManager Instance
    {
        get
        {
            // Covers access before this object's Awake has run; if the scene has no SocialManager,
            // the error is logged and null is returned.
            if (_instance == null)
                _instance = FindObjectOfType<SocialManager>();

            if (_instance == null)
                Debug.LogError("This seriously shouldn't happened : There is no valid SocialManager Object");

            return _instance;
        }
    }

    public string LocalPlayerId { get { return Provider.LocalPlayerId; } }

    public string LocalPlayerName { get { return Provider.LocalPlayerName; } }

    public Texture2D LocalPlayerCachedPicture { get { return Provider.LocalPlayerCachedPicture; } }

    private SocialBase Provider { get; set; }

    public bool IsAuthenticating { get { return isAuthenticating; } }

    void Awake()
    {
        // The object survives scene loads, so subscriptions made here and by listeners stay valid.
        _instance = this;		
		DontDestroyOnLoad(gameObject);

        // Provider must exist before OnEnable, which Unity calls right after Awake and which
        // forwards to Provider.
        Provider = new Social_Android();

        // Builds the progress table; counted-achievement calls need it.
        valueLockedAchievements = new ValueLockedAchievements();
        valueLockedAchievements.Initialize();

        Provider.onServiceAuthenticated += OnServiceLogin;
        Provider.PlayerScoreRequestFinished += HandlePlayerScoreRequestFinished;
        Provider.RequestScoresFinished += HandleRequestScoresFinished;
        Provider.PlayerPictureLoaded += HandlePlayerPictureLoaded;
        Provider.SetLeaderboardScoreFinished += HandleSetLeaderboardScoreFinished;
    }

	// Use this for initialization
	void Start () 
	{
		InitializeGameProvider();
	}
	
	void OnDestroy () 
	{
        Provider.onServiceAuthenticated -= OnServiceLogin;
        Provider.PlayerScoreRequestFinished -= HandlePlayerScoreRequestFinished;
        Provider.RequestScoresFinished -= HandleRequestScoresFinished;
        Provider.PlayerPictureLoaded -= HandlePlayerPictureLoaded;
        Provider.SetLeaderboardScoreFinished -= HandleSetLeaderboardScoreFinished;
	}

	void OnEnable()
	{
		Provider.OnEnable();
	}
	
	void OnDisable()
	{
		Provider.OnDisable();
	}

	void OnServiceLogin(bool result)
	{
        // Clears the guard set in SignIn, whichever way the login went.
        isAuthenticating = false;

		// A failed login stores 1, so InitializeGameProvider skips the automatic sign-in on the
		// next launch; a success stores 0 and turns it back on. An explicit SignIn call is never
		// blocked by this flag.
		if (!result)
		{
			PlayerPrefs.SetInt("dontAskAgain",1);
			dontAskAgain = true;
		}
		else
		{
			PlayerPrefs.SetInt("dontAskAgain",0);
			dontAskAgain = false;
		}

        if (PlayerAuthenticationFinished != null)
        {
            PlayerAuthenticationFinished(result);
        }
	}

    #region Forward Events
    /// <summary>
    /// These handlers re-raise provider events on this long-lived object; each checks for
    /// subscribers because raising a null event would throw.
    /// </summary>
    private void HandlePlayerScoreRequestFinished(PlayerScore playerScore)
    {
        if (PlayerScoreRequestFinished != null)
            PlayerScoreRequestFinished(playerScore);
    }

    private void HandleRequestScoresFinished(RequestScoresResult scores)
    {
        // Only a non-empty page with a positive total updates the count, and the board comes from
        // the first entry. For example, a RICHEST_TRAINER page with PlayersCount 1500 stores 1500
        // at index 1. Listeners are notified even for null or empty results.
        if (scores != null && scores.Count > 0 && scores.PlayersCount > 0)
        {
            m_leaderboardsPlayersCount[(int)scores[0].LeaderboardType] = scores.PlayersCount;
        }

        if (RequestScoresFinished != null)
            RequestScoresFinished(scores);
    }

    private void HandlePlayerPictureLoaded(string playerId, Texture2D picture)
    {
        if (PlayerPictureLoaded != null)
            PlayerPictureLoaded(playerId, picture);
    }

    private void HandleSetLeaderboardScoreFinished(bool success, ELeaderboardType leaderboardType)
    {
        if (SetLeaderboardScoreFinished != null)
            SetLeaderboardScoreFinished(success, leaderboardType);
    }
    #endregion

	#region Provider Management
    public void InitializeGameProvider()
	{
        Provider.Initialize();

        // Signs in automatically on first run (no key) or when the last login succeeded; this path
        // does not set isAuthenticating.
        if (!PlayerPrefs.HasKey("dontAskAgain") || PlayerPrefs.GetInt("dontAskAgain") == 0)
            Provider.SignIn();
    }

    #endregion

	#region Multiplatform API
	// Totally opaque to the SocialManager.
	public bool IsServiceAuthenticated()
	{
        return Provider.IsUserAuthenticated();
	}

	public void SignIn()
	{
        // Repeated taps while a login is pending are ignored until OnServiceLogin clears the flag.
        if (isAuthenticating)
            return;

        isAuthenticating = true;

        Provider.SignIn();
	}
	
	public void SignOut()
	{
        Provider.SignOut();
	}
	#endregion

	#region UI Calls
	/////////////////////////////////////////////////////////////
	////// UI Calls
	/////////////////////////////////////////////////////////////
	public void ShowAchievementUI()
	{
	    Provider.ShowAchievementUI();
	}
	
	public void ShowLeaderboardsUI()
	{
        Provider.ShowLeaderboardUI();
	}
	#endregion

	#region Achievements
	public void MarkAchievementComplete(EAchievementType achievementType)
	{
		if (!Provider.IsUserAuthenticated())
            return;

				
		// Skips the provider call for an achievement that is already complete; progress 1.0 means
		// fully unlocked.
		if (Provider.IsAchievementComplete(achievementType))
			return;
        Provider.SetAchievementProgressInternal(achievementType, 1.0f);		
	}
	
	public bool IsAchievementComplete(EAchievementType achievementType)
	{
		if (!Provider.IsUserAuthenticated())
			return false;
		
		return Provider.IsAchievementComplete(achievementType);
	}
	
	/// <summary>
	/// Returns false while signed out, and true without touching the stored counter when the
	/// achievement is already complete; otherwise it advances the counter and reports whether the
	/// achievement is now unlocked.
	/// </summary>
	public bool IncrementAchievementValue(EAchievementType achievementType, int value)
	{
		if (!Provider.IsUserAuthenticated())
			return false;
		
		if (Provider.IsAchievementComplete(achievementType))
			return true;
		
		return valueLockedAchievements.IncrementAchievement(achievementType, value);
	}
	
	public bool ResetAchievement(EAchievementType achievementType)
	{
		if (!Provider.IsUserAuthenticated())
			return false;
		
		// A completed achievement is never reset, and true is returned as though the reset
		// happened.
		if (Provider.IsAchievementComplete(achievementType))
			return true;
		
		return valueLockedAchievements.ResetAchievement(achievementType);
	}
	
	private void ResetAchievements()
	{
		Provider.ResetAchievements();
	}
	#endregion

	#region Leaderboards
    /// <summary>
    /// Scores are dropped silently while signed out; the outcome for the board arrives through
    /// SetLeaderboardScoreFinished.
    /// </summary>
    public void SetLeaderboardsScore(ELeaderboardType leaderboardType, int score, ulong context = 0)
	{		
		if (!Provider.IsUserAuthenticated())
			return;

        Provider.SetLeaderboardScoreInternal(leaderboardType, score, context);
	}
	#endregion

	#region Player Info
    public void LoadPlayerPicture(string playerId)
	{
        // Not gated on authentication; the texture arrives through PlayerPictureLoaded, keyed by
        // player id.
        Provider.LoadPlayerPicture(playerId);
	}
	#endregion
}
