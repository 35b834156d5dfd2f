/*
 * Reacts to level-ups by playing a sound, hiding tagged objects and showing the level-up popup.
 * Confirming the popup spawns the diamond reward and shows the objects again. When the coins
 * finish moving, it tells the manager that the level-up was collected. The listener is subscribed
 * only while enabled.
 */
using UnityEngine;

public class LevelUpListener : MonoBehaviour 
{  
    public CoinSpawner m_spawner = null;
    public Transform m_levelUpPopupParent = null;
    
    public bool checkForEnqueuedOnStart;
    
    /// <summary>
    /// OnEnable runs before Start, so this flag keeps the first enable from forcing a pending
    /// notification; Start does that once instead.
    /// </summary>
    private bool m_started = false;
    
    //coins are at 1st level, spawners are at second - we don't want to scroll coins so we move just the second
    private GameObject[] m_objectsOverLevelUp;
    
	void Start() 
	{		
		m_started = true;
		if(checkForEnqueuedOnStart)
        {
            LevelUpManager.Instance.ForceLevelUpNotificationIfAny();
        }
	}

    void OnEnable()
    {     
        if(LevelUpManager.Instance != null)
		{
            LevelUpManager.Instance.LevelUnlocked += OnLevelUnlocked;
        }
        
        if(checkForEnqueuedOnStart && m_started)
        {
            LevelUpManager.Instance.ForceLevelUpNotificationIfAny();
        }
    }
    
    void OnDisable()
    {        
        if(LevelUpManager.Instance != null)
		{
            LevelUpManager.Instance.LevelUnlocked -= OnLevelUnlocked;
		}
    }
    
    void OnLevelUnlocked(object sender, LevelUpManager.LevelUpListenerParams args)
	{

		AudioManager.Sounds.LevelUp.Play();


		// Only active objects are found, and the array is kept so that the same objects can be
		// re-enabled after the claim.
		m_objectsOverLevelUp = GameObject.FindGameObjectsWithTag("DisableOnLevelUp");
        ToggleObjectsOverLevelUpActive(false);
        
		LevelUpPopup popup = (LevelUpPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.LevelUp, false);
        popup.NewLevel = args.NewLevel;
        popup.PreviousLevel = args.OldLevel;
        popup.Reward = args.Reward;
        
		// The lambda captures this level-up's reward.
		popup.Confirmed += s => OnRewardClaim(args.Reward);
	}
    
	void OnRewardClaim(int reward)
	{
        m_spawner.FinishedMovingCoins += HandleFinishedMovingCoins;
        m_spawner.SpawnCoins(reward, CoinSpawner.CoinType.Diamond, UnityEngine.Random.Range(0.15f, 0.25f), reward, 1);
        ToggleObjectsOverLevelUpActive(true);
 	}
    
    void HandleFinishedMovingCoins (object sender)
    {
        LevelUpManager.Instance.NotifyLevelUpCollected();
        // Unsubscribing after one completion keeps later coin runs from repeating the collected
        // notification.
        m_spawner.FinishedMovingCoins -= HandleFinishedMovingCoins;
    }
    
    void ToggleObjectsOverLevelUpActive(bool value)
    {
        foreach(GameObject o in m_objectsOverLevelUp)
        {
            o.SetActive(value);
        }
    }
}
