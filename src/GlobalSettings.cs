/*
 * Holds the game's tunable settings in one long-lived singleton and answers questions about
 * animals, upgrades, races, rewards and the economy from a single loaded GlobalSettingsData.
 * Startup runs in a fixed order. Awake registers the instance. Initialize then refreshes the XML
 * file under Application.persistentDataPath from the bundled GlobalSettings resource when the
 * bundled version is newer, loads the cache storage and marks the object initialized. Only after
 * that does it try the online storage in the background, whose data replaces the in-memory copy
 * only when its version is strictly higher.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GlobalSettingsVersionType = System.Int32;

public class GlobalSettings : MonoBehaviour
{
    /// <summary>
    /// Set when the bundled-to-local copy or the cache load fails; callers should check it together
    /// with IsInitialized, because a failed cache load sets both to true.
    /// </summary>
    private bool m_isFaulted = false;
    public  bool IsFaulted { get { return m_isFaulted; } }
    private bool m_isInitialized = false;
    public  bool IsInitialized { get { return m_isInitialized; } }

    /// <summary>
    /// Both storages are dereferenced inside the initialization coroutines, so they must be
    /// assigned before Initialize is called.
    /// </summary>
    public IGlobalSettingsStorage m_cacheStorage;
    public IGlobalSettingsStorage m_onlineStorage;
    
    private static GlobalSettings m_instance;
    public static GlobalSettings Instance
    {
        get { return m_instance; }
    }
    
    /// <summary>
    /// Stays null until the cache load succeeds; every accessor below dereferences it, so reading
    /// any of them earlier throws a NullReferenceException.
    /// </summary>
    private GlobalSettingsData m_globalSettings;
    
    void Awake()
    {
        // A second GlobalSettings in any scene aborts with an exception, which keeps Instance
        // pointing at the first one for the whole session.
        if (m_instance != null)
        {
            throw new UnityException("Brarolio-Games");
        }
        m_instance = this;
        // Keeps the settings alive across scene loads so Instance stays valid after the first
        // scene is unloaded.
        GameObject.DontDestroyOnLoad(this);
    }
    
    public void Initialize()
    {
        // Both flags are cleared so that a repeated Initialize reports progress from scratch while
        // the coroutine is still running.
        m_isInitialized = false;
        m_isFaulted = false;
        // Runs synchronously before the cache load so that the cache storage reads the refreshed
        // file. A failed copy sets IsFaulted but does not stop the coroutine from starting.
        CopyGlobalSettingsIfNeeded();
        StartCoroutine(InitializeCoroutine());
    }
    
    private IEnumerator InitializeCoroutine()
    {
        //load local gs first
        yield return StartCoroutine(m_cacheStorage.Load());
        // On a cache failure IsInitialized is still set to true so pollers stop waiting.
        // m_globalSettings stays unset and the online sync is never started.
        if (m_cacheStorage.IsFaulted)
        {
            Debug.LogError("Couldn't load GlobalSettings from cache storage.");
            m_isFaulted = true;
            m_isInitialized = true;
            yield break;
        }
        Debug.Log("Successfully loaded GlobalSettings from cache storage");
        // From here the accessors work; the online sync may later swap this reference for newer
        // data.
        m_globalSettings = m_cacheStorage.GlobalSettingsData;
        
        //now lets load it into use
        m_isInitialized = true;
        
        //remote gs thread starts, after main gs loading complete.
        StartCoroutine(SynchOnlineStorageCoroutine());
    }
    
    #region Functions used externally
    //Ilosci itemkow
    public float ObstacleSlowdownBad
    {
        get { return m_globalSettings.ObstacleSettings.SlowdownBad; }
    }

    public float ObstacleSlowdownGood
    {
        get { return m_globalSettings.ObstacleSettings.SlowdownGood; }
    }

    public float ObstacleSlowdownPerfect
    {
        get { return m_globalSettings.ObstacleSettings.SlowdownPerfect; }
    }

    public float BoostObstacleSlowdownBad
    {
        get { return m_globalSettings.ObstacleSettings.BoostSlowdownBad; }
    }

    public GlobalSettingsData.ObstacleData ObstacleData
    {
        get { return m_globalSettings.ObstacleSettings; }
    }

    public float BoostObstacleSlowdownGood
    {
        get { return m_globalSettings.ObstacleSettings.BoostSlowdownGood; }
    }

    public float BoostObstacleSlowdownPerfect
    {
        get { return m_globalSettings.ObstacleSettings.BoostSlowdownPerfect; }
    }

    //Wysokosci itemkow
    public float ObstacleHeightBad
    {
        get { return m_globalSettings.ObstacleSettings.HeightBad; }
    }

    public float ObstacleHeightGood
    {
        get { return m_globalSettings.ObstacleSettings.HeightGood; }
    }

    public float ObstacleHeightPerfect
    {
        get { return m_globalSettings.ObstacleSettings.HeightPerfect; }
    }

    // petting minigame
    public int MinimumCoinsDrop
    {
        get { return m_globalSettings.PetSettings.MinimumCoinsDrop; }
    }

    public int MaximumCoinsDrop
    {
        get { return m_globalSettings.PetSettings.MaximumCoinsDrop; }
    }

    public float PettingWaitTime
    {
        get { return m_globalSettings.PetSettings.PettingWaitTime; }
    }

    public float CoinTimeout
    {
        get { return m_globalSettings.PetSettings.CoinTimeout; }
    }

    public float MoneyPerCoin
    {
        get { return m_globalSettings.PetSettings.MoneyPerCoin; }
    }
    
    public Color[] DefaultFartColor
    {
        get { return m_globalSettings.DefaultFartColor; }
    }

    #region RewardBox

    public float RewardBoxTimeToThink
    {
        get { return m_globalSettings.RewardBoxTimeToThink; }
    }

    public float RewardBoxShowRate
    {
        get { return m_globalSettings.RewardBoxShowRate; }
    }

    public List<GlobalSettingsData.RewardBoxReward> RewardBoxRewards
    {
        get { return m_globalSettings.RewardBoxRewards; }
    }

    public List<GlobalSettingsData.RewardPart> RewardAnimalParts
    {
        get { return m_globalSettings.RewardAnimalParts; }
    }

    public List<GlobalSettingsData.RewardPart> RewardAttachmentParts
    {
        get { return m_globalSettings.RewardAttachmentParts; }
    }
    #endregion

    public GlobalSettingsData.StartRaceParametersData StartRaceParameters
    {
        get { return m_globalSettings.StartRaceParameters; }
    }
   
    public int Version
    {
        get { return m_globalSettings.Version; }
    }
    
    /// <summary>
    /// Returns the first bonus whose inclusive [FailMin, FailMax] range contains startTime, so with
    /// ranges [0, 0.1] and [0.1, 0.3] a startTime of 0.1 picks the first one. Order in
    /// StartRaceBonuses therefore matters where ranges touch.
    /// </summary>
    public GlobalSettingsData.StartRaceBonus GetStartRaceBonus(float startTime)
    {
        if (StartRaceParameters != null)
        {
            foreach (var startRaceBonus in StartRaceParameters.StartRaceBonuses)
            {
                if (startTime >= startRaceBonus.FailMin && startTime <= startRaceBonus.FailMax)
                {
                    return startRaceBonus;
                }
            }
        }
        // The fallback is built fresh on each call. Its FailMin and FailMax are both -100, so its
        // own range covers only -100.
        Debug.LogError("No StartRaceBonus defined for time = " + startTime + ". Using default start bonus parameters");
        GlobalSettingsData.StartRaceBonus defaultStartRaceBonus = new GlobalSettingsDataXML.StartRaceBonus();
        defaultStartRaceBonus.FailMin = -100.0f;
        defaultStartRaceBonus.FailMax = -100.0f;
        defaultStartRaceBonus.StartSpeed = 20;
        defaultStartRaceBonus.EndSpeed = 10;
        defaultStartRaceBonus.Distance = 10;
        defaultStartRaceBonus.Notification = "perfect";
        return defaultStartRaceBonus;
    }
    #endregion
    
    /// <summary>
    /// Runs after the cache data is already in use, so any failure here only logs and leaves the
    /// cached settings active.
    /// </summary>
    private IEnumerator SynchOnlineStorageCoroutine()
    {
        yield return StartCoroutine(m_onlineStorage.Load());
        if (m_onlineStorage.IsFaulted)
        {
            Debug.LogError("Couldn't load GlobalSettings from online storage.");
            yield break;
        }
        Debug.Log("Successfully loaded GlobalSettings from online storage");
        
        //we now have both cache and online GlobalSettingsData, now lets compare them
        //do nothing if cache version is >= than GlobalSettingsData from server
        Debug.Log(string.Format(
            "cache GlobalSettings version = {0}, online GlobalSettings version = {1}", 
            m_cacheStorage.Version, m_onlineStorage.Version
        ));
        
        // An equal or higher cache version keeps the cached data. For example, cache 7 against
        // online 7 does nothing, while cache 6 against online 7 goes on to the overwrite below.
        if (m_cacheStorage.Version >= m_onlineStorage.Version)
        {
            Debug.Log("No GlobalSettings synch required");
            yield break;
        }

        // A slot change is only logged here; it does not change whether the sync proceeds.
        if ( GlobalSettingsSlot.SlotChanged )
        {
        	Debug.Log("Zmieniony slot, przeladowuje");
        }
        

        //if cache is < than online GlobalSettingsData, download whole xml, save it to appdata and use it as current GlobalSettingsData
		
        Debug.Log("GlobalSettings online version mismatch, synch required");
        
        //overwrite gs in memory
        Debug.Log("Overwriting GlobalSettings in cache");
        
		// Swapping the reference makes every accessor return online values from now on, including
		// to callers that read values earlier and will read again.
		m_globalSettings = m_onlineStorage.GlobalSettingsData;

        m_onlineStorage.Save();
        
        if (m_cacheStorage.IsFaulted)
        {
            Debug.LogError("Couldn't save GlobalSettings to cache.");
            yield break;
        }
        Debug.Log("Successfully saved GlobalSettings to cache");
    }
    
    /// <summary>
    /// Decides through NeedToCopyGlobalSettings and then overwrites GlobalSettings.xml in
    /// persistent data with the bundled resource text. A false success flag from the check sets
    /// IsFaulted without writing.
    /// </summary>
    private void CopyGlobalSettingsIfNeeded()
    {
        bool success = false;
        if (NeedToCopyGlobalSettings(out success))
        {
            if (!success)
            {
                m_isFaulted = true;
                return;
            }
            // If this resource load yields null, reading txtAsset.text inside the try throws, and
            // the catch turns that into IsFaulted.
            TextAsset txtAsset = (TextAsset)Resources.Load("GlobalSettings");
            
            try
            {
                System.IO.File.WriteAllText(
                    System.IO.Path.Combine(Application.persistentDataPath, "GlobalSettings.xml"),
                    txtAsset.text
                    );
            }
            catch (System.Exception e)
            {
                m_isFaulted = true;
                Debug.LogError(e.ToString());
            }
        }
    }
    
    /// <summary>
    /// Returns true when no local XML exists or when the bundled version is strictly greater than
    /// the local one. The out flag is false only when a local file exists but the bundled resource
    /// is missing or empty.
    /// </summary>
    private bool NeedToCopyGlobalSettings(out bool success)
    {
        success = true;
        
        //check if there is no local gloal settings
        if (!System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "GlobalSettings.xml")))
        {
            Debug.Log("GlobalSettings doesn't exist, need to copy");
            return true;
        }
        
        //read local and internal gs data
        GlobalSettingsVersionType internalVersion;
        GlobalSettingsVersionType localVersion;
        string localGSData = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "GlobalSettings.xml"));
        // The local file is read and its version parsed before the bundled resource is checked, so
        // a local file that exists is always read even when the method later reports failure.
        localVersion = Utils.GetXmlVersion(localGSData);
        TextAsset txtAsset = (TextAsset)Resources.Load("GlobalSettings");
        if (txtAsset == null || string.IsNullOrEmpty(txtAsset.text))
        {
            success = false;
            Debug.LogError("file GlobalSettings.xml doesn't exist");
            return false;
        }
        internalVersion = Utils.GetXmlVersion(txtAsset.text);
        
        //copy if local gs is older than internal
        if (internalVersion > localVersion)
        {
            Debug.Log(string.Format("Local settings ver={0}, static settings ver={1}. Need to copy", localVersion, internalVersion));
            return true;
        }
        
        Debug.Log("No need to copy global settings");
        return false;
    }

    /// <summary>
    /// Returns the number of defined levels for the upgrade, or 0 when the upgrade has no level
    /// list.
    /// </summary>
    public int GetMaxUpgradeLevel(string animalType, string upgradeType)
    {
        GlobalSettingsData.Upgrade upgrade = FindUpgrade(animalType, upgradeType);
        if (upgrade.UpgradeLevels != null)
        {
            return upgrade.UpgradeLevels.Count;
        }
        return 0;
    }
    
    /// <summary>
    /// Matches on each entry's Level field rather than its list position and returns null when no
    /// entry has that level.
    /// </summary>
    public GlobalSettingsData.UpgradeLevel GetUpgradeLevel(string animalType, string upgradeType, int level)
    {
        GlobalSettingsData.Upgrade upgrade = FindUpgrade(animalType, upgradeType);
        foreach (GlobalSettingsData.UpgradeLevel upgradeLevel in upgrade.UpgradeLevels)
        {
            if (upgradeLevel.Level == level)
            {
                return upgradeLevel;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the per-level changes for levels 1 through upgradeLevel. For example, level changes of
    /// 0.5 at level 1 and 0.3 at level 2 give 0.8 for upgradeLevel 2. Zero or negative levels give
    /// 0.
    /// </summary>
    public float GetTotalUpgradeValue(string animalType, string upgradeType, EnginePropertyType enginePropertyType, int upgradeLevel)
    {
        if (upgradeLevel == 0) return 0.0f;
        float sumUpgradeValue = 0.0f;
        for (int i = 1; i <= upgradeLevel; i++)
        {
            sumUpgradeValue += Instance.GetUpgradeChangeValue(animalType, upgradeType, enginePropertyType, i);
        }
        return sumUpgradeValue;
    }

    /// <summary>
    /// Starts from the animal's base engine parameter for the requested property and adds the
    /// accumulated upgrade totals for the five body-part levels. A property with no case below
    /// starts from 0, and an unknown animal yields 0 after FindAnimal logs.
    /// </summary>
    public float GetEnginePropertyValue(string animalType,
        EnginePropertyType enginePropertyType,
        int musclesLevel, int lungsLevel, int heartLevel, int bellyLevel, int buttocksLevel)
    {
        GlobalSettingsData.Animal animal = FindAnimal(animalType);
        if (animal == null) return 0.0f;
        float enginePropertyValue = 0.0f;
        switch (enginePropertyType)
        {
            case EnginePropertyType.Acc:
                enginePropertyValue = animal.EngineParams.AccParam;
                break;
            case EnginePropertyType.Speed:
                enginePropertyValue = animal.EngineParams.SpeedParam;
                break;
            case EnginePropertyType.StartSpeed:
                enginePropertyValue = animal.EngineParams.StartSpeed;
                break;
            case EnginePropertyType.Gearbox:
                enginePropertyValue = animal.EngineParams.Gearbox;
                break;
            case EnginePropertyType.BoostTime:
                enginePropertyValue = animal.EngineParams.BoostTime;
                break;
            case EnginePropertyType.BoostAccBonus:
                enginePropertyValue = animal.EngineParams.BoostAccBonus;
                break;
            case EnginePropertyType.BoostSpeedBonus:
                enginePropertyValue = animal.EngineParams.BoostSpeedBonus;
                break;
            case EnginePropertyType.NerfFactor:
                enginePropertyValue = animal.EngineParams.NerfFactor;
                break;
            default:
                break;
        }
        // Parameter-to-upgrade mapping: belly uses "boost", buttocks "boost2", heart "reflex",
        // lungs "lung" and muscles "muscles". These strings must match the Upgrade.Type values in
        // the settings data.
        enginePropertyValue += GetTotalUpgradeValue(animalType, "boost", enginePropertyType, bellyLevel);
        enginePropertyValue += GetTotalUpgradeValue(animalType, "boost2", enginePropertyType, buttocksLevel);
        enginePropertyValue += GetTotalUpgradeValue(animalType, "reflex", enginePropertyType, heartLevel);
        enginePropertyValue += GetTotalUpgradeValue(animalType, "lung", enginePropertyType, lungsLevel);
        enginePropertyValue += GetTotalUpgradeValue(animalType, "muscles", enginePropertyType, musclesLevel);
        return enginePropertyValue;
    }

    /// <summary>
    /// Computes five properties through GetEnginePropertyValue. Each call repeats the animal and
    /// upgrade lookups.
    /// </summary>
    public EngineParameters CreateEngineParameters(string animalType,
        int musclesLevel, int lungsLevel, int heartLevel, int bellyLevel, int buttocksLevel)
    {
        // The order of this array fixes which index feeds which EngineParameters field below, so
        // reordering it would mix the values up.
        EnginePropertyType[] engineProperties = new EnginePropertyType[] 
        {
            EnginePropertyType.Acc,
            EnginePropertyType.Speed,
            EnginePropertyType.BoostAccBonus,
            EnginePropertyType.BoostSpeedBonus,
            EnginePropertyType.BoostTime,
        };
        float[] enginePropertiesValues = new float[engineProperties.Length];
        for (int i = 0; i < engineProperties.Length; i++)
        {
            enginePropertiesValues[i] = GetEnginePropertyValue(
                animalType, 
                engineProperties[i], 
                musclesLevel, 
                lungsLevel, 
                heartLevel, 
                bellyLevel, 
                buttocksLevel);
        }

        EngineParameters enginePars = new EngineParameters()
        {
            AParam = enginePropertiesValues[0],
            VParam = enginePropertiesValues[1],
            BoostAccBonus = enginePropertiesValues[2],
            BoostSpeedBonus = enginePropertiesValues[3],
            BoostTime = enginePropertiesValues[4],
            NerfFactor = 1.0f
        };
        return enginePars;
    }
    
    /// <summary>
    /// Returns the value of the first change in the given level whose Type matches the property. A
    /// missing level or a level without such a change contributes 0.
    /// </summary>
    public float GetUpgradeChangeValue(string animalType, string upgradeType, EnginePropertyType enginePropertyType, int level)
    {
        GlobalSettingsData.UpgradeLevel upgradeLevel = GetUpgradeLevel(animalType, upgradeType, level);
        if (upgradeLevel == null)
        {
            return 0.0f;
        }
        foreach (GlobalSettingsData.UpgradeChange upgradeChange in upgradeLevel.UpgradeChanges)
        {
            if (upgradeChange.Type == enginePropertyType)
            {
                return upgradeChange.Value;
            }
        }
        return 0.0f;
    }
    
    public GlobalSettingsData.ColorOption GetColorOption(string animalType, int colorOptionIndex)
    {
        GlobalSettingsData.Animal animal = FindAnimal(animalType);
        // Only the upper bound is checked here.
        if (colorOptionIndex >= animal.ColorOptions.Count)
        {
            throw new UnityException("Brarolio-Games, color option index out of bounds for animal " + animalType);
        }

        return animal.ColorOptions[colorOptionIndex];
    }
    
    public IList<GlobalSettingsData.Attachment> GetAttachmentsByAnimal(string animalType)
    {
        GlobalSettingsData.Animal animal = FindAnimal(animalType);
        return animal.Attachments;
    }
    
    /// <summary>
    /// Walks the animal's attachments by index until one matches by name. Indexing past the end
    /// throws ArgumentOutOfRangeException, which ends the search with null.
    /// </summary>
    public GlobalSettingsData.Attachment GetAttachmentByName(string attachmentName, string animalType)
    {
        GlobalSettingsData.Animal animal = FindAnimal(animalType);
        int index = 0;
        while (true)
        {
            try
            {
                if (attachmentName == animal.Attachments[index].Name)
                {
                    return animal.Attachments[index];
                }
                index++;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return null;
            }
        }
    }
    
    /// <summary>
    /// Searches gsAttachments when it is non-null and otherwise attachments, comparing Name or
    /// AttachmentName respectively. The search ends when indexing runs past the list's end and the
    /// out-of-range exception returns false.
    /// </summary>
    private bool FindAttachment(string attachmentName, IList<GlobalSettingsData.Attachment> gsAttachments, IList<Attachment> attachments)
    {
        if (gsAttachments == null && attachments == null)
        {
            Debug.LogError("FindAttachment: both lists are null");
            return false;
        }
        int index = 0;
        while (true)
        {
            try
            {
                if (gsAttachments != null)
                {
                    if (attachmentName == gsAttachments[index].Name)
                    {
                        return true;
                    }
                }
                else
                {
                    if (attachmentName == attachments[index].AttachmentName)
                    {
                        return true;
                    }
                }
                index++;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return false;
            }
        }
    }
    
    public bool IsAttachmentInList(string attachmentName, IList<Attachment> listOfAttachments)
    {
        return FindAttachment(attachmentName, null, listOfAttachments);
    }
    
    public bool IsAttachmentInList(string attachmentName, IList<GlobalSettingsData.Attachment> listOfAttachments)
    {
        return FindAttachment(attachmentName, listOfAttachments, null);
    }
    
    /// <summary>
    /// channelIndex is passed straight to the channel list's indexer. Detail levels other than Low
    /// and High log an error and return black.
    /// </summary>
    public Color GetColorOptionChannel(string animalType, int colorOptionIndex, GlobalSettingsData.DetailsType details, int channelIndex)
    {
        GlobalSettingsData.ColorOption colorOption = GetColorOption(animalType, colorOptionIndex);
        switch (details)
        {
            case GlobalSettingsData.DetailsType.Low:
                return colorOption.ColorChannelsLowDetails[channelIndex].Value;
            case GlobalSettingsData.DetailsType.High:
                return colorOption.ColorChannelsHighDetails[channelIndex].Value;
            default:
                Debug.LogError(string.Format("Animal {0} doesnt have channel ({1}/{2}) in color option {3}", animalType, channelIndex, EnumMap.DetailsType(details), colorOptionIndex));
                return Color.black;
        }
    }

    /// <summary>
    /// Counts the channels of the chosen detail list. Detail levels other than Low and High log an
    /// error and return 0.
    /// </summary>
    public int GetChannelsCount(string animalType, int colorOptionIndex, GlobalSettingsData.DetailsType details)
    {
        GlobalSettingsData.ColorOption colorOption = GetColorOption(animalType, colorOptionIndex);
        switch (details)
        {
            case GlobalSettingsData.DetailsType.Low:
                return colorOption.ColorChannelsLowDetails.Count;
            case GlobalSettingsData.DetailsType.High:
                return colorOption.ColorChannelsHighDetails.Count;
            default:
                Debug.LogError(string.Format("Animal {0} doesnt have any channels ({1}) in color option {2}", animalType, EnumMap.DetailsType(details), colorOptionIndex));
                return 0;
        }
    }

    /// <summary>
    /// Sorts the shared animal list in place, so later GetAnimals calls see the new order. The
    /// order is by TierIndex, then animals with Price of 0 or less before priced ones, then
    /// ascending Price when both are positive, then ascending Diamonds.
    /// </summary>
    public void SortAnimals() 
    {
        m_globalSettings.Animals.Sort((GlobalSettingsData.Animal a, GlobalSettingsData.Animal b) => 
		    {
		        if(a.TierIndex < b.TierIndex )
		        {
		        	return -1;
		        }
		        else if(a.TierIndex > b.TierIndex )
		        {
		        	return 1;
		        }
		        else if(a.TierIndex == b.TierIndex)
		        {
		        	// Example in one tier: an animal with price 0 and 5 diamonds sorts before one
		        	// priced 100, because only the second has a positive price.
		        	if((a.Price > 0) != (b.Price > 0))
		        	{
		        		return a.Price > 0 ? 1 : -1;
		        	}
		        	if(a.Price < b.Price && a.Price > 0 && b.Price > 0)
		        	{
		        		return -1;
		        	}
		        	else if(a.Price > b.Price && a.Price > 0 && b.Price > 0)
		        	{
		        		return 1;
		        	}
		        	else if(a.Diamonds < b.Diamonds )
			        {
			        	return -1;
			        }
			        else if(a.Diamonds > b.Diamonds )
			        {
			        	return 1;
			        }
						else
						{
							return 0;
						}
		        }
		        else
		        {
		        	return 0;
		        }
        });
    }


    /// <summary>
    /// Returns the live list rather than a copy, so changes made by the caller alter the loaded
    /// settings.
    /// </summary>
    public IList<GlobalSettingsData.Animal> GetAnimals()
    {
        return m_globalSettings.Animals;
    }

		/// <summary>
		/// Builds a new list on each call holding the animals whose TierIndex equals tier, in the
		/// current list order.
		/// </summary>
		public List<GlobalSettingsData.Animal> GetAnimals(int tier)
    {
    		List<GlobalSettingsData.Animal> animalList = new List<GlobalSettingsData.Animal>();
		    foreach (GlobalSettingsData.Animal animal in m_globalSettings.Animals)
		    {
		    	if(animal.TierIndex == tier)
		    	{
		    		animalList.Add(animal);
		    	}
    		}
        return animalList;
    }
    
    /// <summary>
    /// Builds a new dictionary on each call with one entry for each of the three conditional bonus
    /// kinds, taken from the slow-motion settings.
    /// </summary>
    public Dictionary<SlowMoDirector.SlowMoConditionalBonus, float> GetSlowMoBonuses()
    {
        Debug.Log(m_globalSettings.SlowMoSettings.Bonuses);
        Dictionary<SlowMoDirector.SlowMoConditionalBonus, float> slowmoBonusDict = new Dictionary<SlowMoDirector.SlowMoConditionalBonus,float>();
        slowmoBonusDict.Add(SlowMoDirector.SlowMoConditionalBonus.playerSpeed, m_globalSettings.SlowMoSettings.Bonuses.PlayerSpeed);
        slowmoBonusDict.Add(SlowMoDirector.SlowMoConditionalBonus.playerToOpponentDistance, m_globalSettings.SlowMoSettings.Bonuses.PlayerToOpponentDistance);
        slowmoBonusDict.Add(SlowMoDirector.SlowMoConditionalBonus.playerUsingBoost, m_globalSettings.SlowMoSettings.Bonuses.PlayerUsingBoost);
        return slowmoBonusDict;
    }
    
    /// <summary>
    /// Builds a new dictionary on each call with one entry for each of the three scored events.
    /// </summary>
    public Dictionary<SlowMoDirector.SlowMoScoredEvent, float> GetSlowMoScores()
    {
        Dictionary<SlowMoDirector.SlowMoScoredEvent, float> slowmoScoresDict = new Dictionary<SlowMoDirector.SlowMoScoredEvent, float>();
        slowmoScoresDict.Add(SlowMoDirector.SlowMoScoredEvent.lastJump, m_globalSettings.SlowMoSettings.Scores.LastJump);
        slowmoScoresDict.Add(SlowMoDirector.SlowMoScoredEvent.regularJump, m_globalSettings.SlowMoSettings.Scores.RegularJump);
        slowmoScoresDict.Add(SlowMoDirector.SlowMoScoredEvent.overtakenOpponent, m_globalSettings.SlowMoSettings.Scores.OvertakenOpponent);
        return slowmoScoresDict;
    }

    public IList<GlobalSettingsData.Tier> Tiers { get { return m_globalSettings.Tiers; } }
    
    public float InitialMoney { get { return m_globalSettings.InitialMoney; } }
    public float InitialDiamonds { get { return m_globalSettings.InitialDiamonds; } }
    public int InitialEnergy { get { return m_globalSettings.InitialEnergy; } }
    public float EnergyRestoreCooldown { get { return m_globalSettings.EnergyRestoreCooldown; } }
    public int EnergyUnitCost { get { return m_globalSettings.EnergyUnitCost; } }
    public float PerfectStartMultiplier { get { return m_globalSettings.PerfectStartMultiplier; } }
    public float PerfectGearMultiplier { get { return m_globalSettings.PerfectGearMultiplier; } }
    public float GoodGearMultiplier { get { return m_globalSettings.GoodGearMultiplier; } }
    public GlobalSettingsData.MultiplayerData Multiplayer { get { return m_globalSettings.Multiplayer; } }
    
    /// <summary>
    /// Returns the first animal whose Type matches. Otherwise it logs an error and returns null,
    /// and callers that use the result directly will then throw.
    /// </summary>
    public GlobalSettingsData.Animal FindAnimal(string animalType)
    {
        foreach (GlobalSettingsData.Animal animal in m_globalSettings.Animals)
        {
            if (animal.Type == animalType)
            {
                return animal;
            }
        }
        Debug.LogError("Brarolio-Games, animal doesn't exists: " + animalType);
        return null;
    }
    
    /// <summary>
    /// Looks the animal up first, then returns the first upgrade with a matching Type, or logs and
    /// returns null.
    /// </summary>
    public GlobalSettingsData.Upgrade FindUpgrade(string animalType, string upgradeType)
    {
        GlobalSettingsData.Animal animal = FindAnimal(animalType);
        foreach (GlobalSettingsData.Upgrade upgrade in animal.Upgrades)
        {
            if (upgrade.Type == upgradeType)
            {
                return upgrade;
            }
        }
        Debug.LogError(
            string.Format("Brarolio-Games, upgrade {0} doesn't exist in animal {1}", upgradeType, animalType)
        );
        return null;
    }
    
    /// <summary>
    /// Collects levels 1, 2, 3 and onward until the first number that is not found, then checks
    /// that every defined entry was collected.
    /// </summary>
    public List<GlobalSettingsData.PlayerLevel> GetPlayerLevels()
    {
        List<GlobalSettingsData.PlayerLevel> pLevels = new List<GlobalSettingsData.PlayerLevel>();
        int levelIndex = 0;
        GlobalSettingsData.PlayerLevel pLevel = null;
        while ((pLevel = m_globalSettings.PlayerLevels.Find(t => t.Level == levelIndex + 1)) != null)
        {
            pLevels.Add(pLevel);
            levelIndex++;
        }
        // Example: levels {1, 2, 4} collect 1 and 2, so levelIndex 2 is less than the count of 3
        // and this throws. Duplicates such as {1, 1, 2} also throw, because Find returns only the
        // first match.
        if (levelIndex < m_globalSettings.PlayerLevels.Count)
            throw new System.Exception("Error in PlayerLevels definition. There might be missing definitions around level " + levelIndex.ToString());
        // An empty PlayerLevels list passes the check above with 0 against 0 and is rejected here.
        if (pLevels.Count < 1)
            throw new System.Exception("No PlayerLevels defined or PlayerLevels not loaded yet");
        return pLevels;
    }
    
    /// <summary>
    /// Returns the first tier with a matching Type and throws instead of returning null when none
    /// matches.
    /// </summary>
    public GlobalSettingsData.Tier GetTierByType(string tierType)
    {
        foreach (GlobalSettingsData.Tier tier in  Tiers)
        {
            if(tier.Type == tierType)
            {
                return tier;
            }
        }
        throw new System.Exception("No such tier - " + tierType);
    }

    /// <summary>
    /// Over all animals, the max is the base value plus every positive change at every level of
    /// every upgrade, and the min is the base value plus every negative change. This gives the
    /// widest range the stat can reach.
    /// </summary>
    public void GetMinMaxStat(EnginePropertyType enginePropertyType, out float minStatVal, out float maxStatVal)
    {
        minStatVal = float.MaxValue;
        maxStatVal = float.MinValue;
        IList<GlobalSettingsData.Animal> animalsList = GetAnimals();
        foreach (GlobalSettingsData.Animal animal in animalsList)
        {
            float statVal = animal.GetBaseStatValue(enginePropertyType);
            float statValUpgraded = statVal;
            foreach (GlobalSettingsData.Upgrade upgrade in animal.Upgrades)
            {
                for (int upgradeLevel = 1; upgradeLevel <= upgrade.UpgradeLevels.Count; upgradeLevel++)
                {
                    float upgradeChangeValue = GetUpgradeChangeValue(animal.Type, upgrade.Type, enginePropertyType, upgradeLevel);
                    // Positive and negative changes go to separate totals, so an upgrade that
                    // raises one level and lowers another widens both ends of the range.
                    if (upgradeChangeValue > 0) statValUpgraded += upgradeChangeValue;
                    if (upgradeChangeValue < 0) statVal += upgradeChangeValue;
                }
            }
            if (statValUpgraded > maxStatVal) maxStatVal = statValUpgraded;
            if (statVal < minStatVal) minStatVal = statVal;
        }
        // A max of exactly 0 is replaced with 1. With no animals the values stay at float.MaxValue
        // and float.MinValue.
        if (maxStatVal == 0) maxStatVal = 1f;
    }

    /// <summary>
    /// Fills the element's min and max from the float overload.
    /// </summary>
    public void GetMinMaxStat(EnginePropertyType enginePropertyType, out GarageView.MinMaxElement minMaxVal)
    {
        GetMinMaxStat(enginePropertyType, out minMaxVal.min, out minMaxVal.max);
    }

    /// <summary>
    /// The loop does not stop at the first match, so if several tiers share the same Level the last
    /// one's events are used. When no tier matches, the empty list leads to the exception below.
    /// </summary>
    public List<GlobalSettingsData.Opponent> GetOpponentsByTierEvent(int tier, string tierEvent)
    {
        List<GlobalSettingsData.Event> tierEvents = new List<GlobalSettingsData.Event>();
        foreach (GlobalSettingsData.Tier tiersEvents in Tiers)
        {
            if (tiersEvents.Level == tier) tierEvents = tiersEvents.Events;
        }
        foreach (GlobalSettingsData.Event eventObject in tierEvents)
        {
            if (eventObject.Type == tierEvent) return eventObject.Opponents;
        }
        throw new UnityException(string.Format("No opponents found, args: {0}, {1}", tier, tierEvent));
    }

    /// <summary>
    /// Unlike FindAnimal, an unknown type returns an empty string and logs nothing.
    /// </summary>
    public string GetAnimalName(string animalType)
    {
        foreach (var anim in GetAnimals())
        {
            if (anim.Type == animalType)
            {
                return anim.Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Example: timeToFinish 10 gives 200*10-3508 = -1508, divided by 3 is about -502.67, rounds to
    /// -503 and is negated to 503. The upper bound of the clamp is that same value, so it only
    /// raises results below 80 to 80.
    /// </summary>
    public static int GetOverallSkill(float timeToFinish)
    {
        return Mathf.Clamp(-Mathf.RoundToInt((200.0f * timeToFinish - 3508.0f) / 3.0f), 80, -Mathf.RoundToInt((200.0f * timeToFinish - 3508.0f) / 3.0f));
    }
}
