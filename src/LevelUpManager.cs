/*
 * Singleton that queues every player level change and raises LevelUnlocked with the old and new
 * level and the hard-cash reward read from the level table. ForceLevelUpNotificationIfAny raises
 * the event again for the oldest pending change. ApplyLevelUp removes that change from the queue.
 * The queue is created in Start, so the public methods require Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpManager : MonoBehaviour 
{
    public class LevelUpListenerParams
    {
        public int OldLevel {get; set;}
        public int NewLevel {get; set;}
        public int Reward {get; set;}
    }
    
	public event EventHandler<LevelUpListenerParams>    LevelUnlocked;
	public event EventHandler                           LevelUpCollected;

    private static LevelUpManager m_instance = null;
    public static LevelUpManager   Instance
    {
        get
        {
            return m_instance;
        }
    }
    
    private Queue<ValueChangedEventParams<int>> m_levelChanges;
    
    void Awake()
    {
        // Runs before the duplicate check; a second instance is destroyed and throws, so only the
        // first becomes Instance.
        DontDestroyOnLoad(this);
        
        if (m_instance != null)
		{
			Destroy(gameObject);
			throw new UnityException("UpgradeManager.Awake() is called second time");
		}
		
        m_instance = this;
    }
    
	void Start () 
	{
        m_levelChanges = new Queue<ValueChangedEventParams<int>>();
        
		Player.Instance.PlayerLevelChanged += OnPlayerLevelChanged;
	}
	
	void OnPlayerLevelChanged(object sender, ValueChangedEventParams<int> args)
	{
        m_levelChanges.Enqueue(args);
                
        // Level numbers are 1-based: level 3 reads table entry 2.
        GlobalSettingsData.PlayerLevel pData = GlobalSettings.Instance.GetPlayerLevels()[args.After - 1];
        
		LevelUpListenerParams param = new LevelUpListenerParams();
        param.Reward = pData.HardCashReward;
        param.NewLevel = args.After;
        param.OldLevel = args.Before;
        
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.LevelUp(Player.Instance.ActiveAnimal.AnimalType, param.NewLevel));
		
        if(LevelUnlocked != null)
        {
		  LevelUnlocked(this, param);
        }
	}
    
    public bool ForceLevelUpNotificationIfAny()
    {
        if(m_levelChanges.Count > 0)
        {
            // Peek leaves the entry queued, so repeated calls raise the same level-up until
            // ApplyLevelUp dequeues it.
            ValueChangedEventParams<int> args = m_levelChanges.Peek();
            GlobalSettingsData.PlayerLevel pData = GlobalSettings.Instance.GetPlayerLevels()[args.After - 1];
            
            LevelUpListenerParams param = new LevelUpListenerParams();
            param.Reward = pData.HardCashReward;
            param.NewLevel = args.After;
            param.OldLevel = args.Before;
            
            if(LevelUnlocked != null)
		    {
		        LevelUnlocked(this, param);
		    }

            return true;
        }

        return false;
    }

    public void ApplyLevelUp()
    {
        if(m_levelChanges.Count > 0)
        {
            m_levelChanges.Dequeue();
        }
    }

    public void NotifyLevelUpCollected()
    {
        if(LevelUpCollected != null)
		{
	        LevelUpCollected(this);
		}
    }

    void Update()
    {
        // Pressing E adds one experience point.
        if (Input.GetKeyDown(KeyCode.E))
        {
            Player.Instance.Experience++;
        }
    }
}
