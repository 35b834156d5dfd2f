/*
 * Keeps the player's whole saved state in one persistent singleton: money, diamonds, experience
 * and level, energy, owned animals, the pet, race progress and collectible progress. Initialize
 * loads it from XML storage, or rebuilds it from global settings when nothing loads. It then
 * starts a coroutine that finishes animal deliveries and upgrades once their timers reach zero.
 * Money and diamonds each have a stored value and a displayed value, and only the displayed
 * setters raise events or feed achievements. Most changes call Save, which writes a fresh
 * snapshot. Each time notifications are cleared, local pushes are rebuilt from the current timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using BellaTro;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Raised only by the DisplayedMoney setter, with the old and new displayed amounts; assigning
    /// Money alone raises nothing.
    /// </summary>
    public event EventHandler<ValueChangedEventParams<float>> MoneyChanged;
    /// <summary>
    /// The first value is the new experience total and the second is the fraction of the current
    /// level already earned, not an old/new pair.
    /// </summary>
    public event EventHandler<ValueChangedEventParams<float>> ExperienceChanged;
    /// <summary>
    /// Carries 1-based levels (internal index plus one), and is raised once for each threshold
    /// crossed in a single experience change.
    /// </summary>
    public event EventHandler<ValueChangedEventParams<int>> PlayerLevelChanged;
    public event EventHandler<ValueChangedEventParams<float>> DiamondsChanged;
    public event EventHandler<ValueChangedEventParams<int>> EnergyChanged;
    public event EventHandler ActiveAnimalChanged;
    public event EventHandler<Upgrade> UpgradeFinished;
    public event EventHandler<Upgrade> UpgradeStarted;
    public event EventHandler<Animal> AnimalDelivered;
    public event EventHandler<int> FacebookLoginBonusAwarded;
    public event EventHandler<bool> FacebookLoginStateChanged;
    public event EventHandler FacebookUserInfoArrived;

    /// <summary>
    /// Set in Awake; stays null until the component has woken, so Instance is unusable before then.
    /// </summary>
    private static Player m_instance = null;

    private bool m_isInitialized = false;

    /// <summary>
    /// Stored amounts; the matching displayed fields lag behind them until
    /// DisplayedMoney/DisplayedDiamonds or RefreshMoneyView copies them over.
    /// </summary>
    private float m_money = 0;
    private float m_displayedMoney = 0;
    private float m_diamonds = 0;
    private float m_displayedDiamonds = 0;
    private int m_experience = 0;
    private bool m_facebookLoginBonusAwarded = false;
    private bool m_facebookEnabled = false;

    private Energy m_energy;
    private Animal m_activeAnimal = null;
    private PlayerProgress m_playerProgress = null;
    private PlayerCheats m_playerCheats = null;
    /// <summary>
    /// Zero-based index equal to the number of leading thresholds in m_playerLevels already
    /// reached; GetPlayerLevel adds one for display.
    /// </summary>
    private int m_currentPlayerLevel = 0;
    private List<GlobalSettingsData.PlayerLevel> m_playerLevels;
    private float m_petHappiness;
    private bool m_isFirstRaceComplete;

    private RewardPartProgress m_animalProgress;
    private RewardPartProgress m_attachmentProgress;
    private string m_remoteId;
    private string m_facebookId;

    private IList<Animal> m_animals = new List<Animal>();

    private Pet m_pet;
    /// <summary>
    /// Set by AddAnimal and cleared at the start of each coroutine pass, so a pass stops early once
    /// the list changes beneath it.
    /// </summary>
    private bool m_animalsListUpdated;
    private bool m_wasAskedForRating;

    /// <summary>
    /// Written into every save through the PlayerData constructor.
    /// </summary>
    private static readonly int PlayerDataVersion = 7;

    /// <summary>
    /// ShowRaceRewardBox turns false once RaceRewardSkips reaches this count; OnApplicationPause
    /// resets the counter to zero.
    /// </summary>
    private static readonly int RaceRewardSkipsMax = 1000;

    public int RaceRewardSkips { get; private set; }

    private Texture2D m_animalTexture = null;
    
    private PlayerStatistics m_stats;

    public PlayerStatistics Statistics
    {
        get { return m_stats; }
    }

    public Texture2D FacebookProfilePicture
    {
        get;
        set;
    }

    public string FacebookName
    {
        get;
        set;
    }

    public string FacebookLastName
    {
        get;
        set;
    }

    public static Player Instance
    {
        get { return m_instance; }
    }

    public bool IsInitialized
    {
        get { return m_isInitialized; }
    }

    /// <summary>
    /// The setter does not save; the value reaches storage on the next Save call.
    /// </summary>
    public bool IsFistRaceCompleted
    {
        get
        {
            return m_isFirstRaceComplete;
        }
        set
        {
            m_isFirstRaceComplete = value;
        }
    }

    public string RemoteId
    {
        get
        {
            return m_remoteId;
        }

        set
        {
            m_remoteId = value;
        }
    }

    public string FacebookId
    {
        get
        {
            return m_facebookId;
        }

        set
        {
            // Acts only on a real change: stores the id, raises FacebookUserInfoArrived, then
            // saves, so repeated assignment of the same id costs nothing.
            if (m_facebookId != value)
            {
                m_facebookId = value;

                if (FacebookUserInfoArrived != null)
                {
                    FacebookUserInfoArrived(this);
                }

                Save();
            }
        }
    }

    public bool HasRemoteId
    {
        get
        {
            // A null id and an empty id both count as no remote id.
            return !string.IsNullOrEmpty(m_remoteId);
        }
    }

    public Texture2D AnimalTexture
    {
        get { return m_animalTexture; }
        set { m_animalTexture = value; }
    }

    public bool WasFacebookLoginBonusAwarded
    {
        get
        {
            return m_facebookLoginBonusAwarded;
        }
    }

    public Pet CurrentPet
    {
        get
        {
            return m_pet;
        }
    }

    /// <summary>
    /// A second Player throws instead of replacing the first, and DontDestroyOnLoad keeps the
    /// single instance alive across scene loads.
    /// </summary>
    void Awake()
    {
        if (m_instance != null)
        {
            throw new UnityException("BellaTro, player is initialized second time");
        }

        m_instance = this;

        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Every time notifications are cleared, HandleNotificationsCleared schedules them again
        // from the current state.
        NotificationsManager.Instance.NotificationsCleared += HandleNotificationsCleared;
    }

    /// <summary>
    /// This method is called for every newly-loaded level. The displayed currency values are
    /// refreshed so that UI elements showing them receive the current amounts.
    /// </summary>
    /// <param name="level">Level number.</param>
    void OnLevelWasLoaded(int level)
    {
        RefreshMoneyView();
    }

    public void RefreshMoneyView()
    {
        // Going through the setters means events, achievement increments and the leaderboard
        // update happen only for values that differ from what is shown.
        DisplayedMoney = Money;
        DisplayedDiamonds = Diamonds;
    }

    public void Initialize()
    {
        // When Load returns false, Reset supplies the default state, so every field used below is
        // set either way.
        if (!Load())
        {
            Reset();
        }

        RefreshMoneyView();

        // After Load the list is sorted newest first, so the fallback active animal is the one
        // with the latest TimeStamp.
        if (m_activeAnimal == null && m_animals.Count > 0)
        {
            m_activeAnimal = m_animals[0];
        }

        StartCoroutine(UpdateDeliveres());

		// Clearing notifications raises NotificationsCleared, and the handler subscribed in Start
		// then reschedules the pushes from the state just loaded.
		NotificationsManager.Instance.ClearNotifications();

        // Set last, so IsInitialized reports true only after loading, the coroutine start and
        // notification setup.
        m_isInitialized = true;
    }

    public float Money
    {
        get { return m_money; }
        // Changes only the stored amount: no event, no save; the UI sees it after DisplayedMoney
        // is assigned or RefreshMoneyView runs.
        set
        {
            m_money = value;
        }
    }

    public float DisplayedMoney
    {
        get { return m_displayedMoney; }
        set
        {
            if (value != m_displayedMoney)
            {
                float alreadyOwnedMoneyValue = m_displayedMoney;
                m_displayedMoney = value;

                if (!SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Croesus))
                {
                    // Only spending counts toward the achievement. For example, a display going
                    // from 500 to 320 gives a delta of -180 and adds 180; a gain adds nothing. The
                    // cast truncates, so a drop of 12.7 adds 12.
                    float deltaGold = m_displayedMoney - alreadyOwnedMoneyValue;

                    if(deltaGold < 0)
                    {
                        SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Croesus, (int)Mathf.Abs(deltaGold));
                    }
                }

                // The leaderboard receives the displayed amount truncated to an int on every
                // change, whether up or down.
                SocialManager.Instance.SetLeaderboardsScore(SocialManager.ELeaderboardType.RICHEST_TRAINER, (int)m_displayedMoney);

                if (MoneyChanged != null)
                {
                    MoneyChanged(this, new ValueChangedEventParams<float>(alreadyOwnedMoneyValue, m_displayedMoney));
                }
            }
        }
    }

    public int Experience
    {
        get
        {
            return m_experience;
        }
        set
        {
            // The leaderboard score is sent on every assignment, even when the value is unchanged;
            // UpdateExperience then returns early in that case.
            SocialManager.Instance.SetLeaderboardsScore(SocialManager.ELeaderboardType.MOST_EXPERIENCED_TRAINER, value);

            UpdateExperience(m_experience, value);
        }
    }

    public float Diamonds
    {
        get { return m_diamonds; }
        set
        {
            m_diamonds = value;
        }
    }

    public float DisplayedDiamonds
    {
        get { return m_displayedDiamonds; }
        set
        {
            if (value != m_displayedDiamonds)
            {
                float alreadyOwnedDiamondsValue = m_displayedDiamonds;
                m_displayedDiamonds = value;

                if (!SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Solomon))
                {
                    // Same rule as money: only decreases count toward the achievement, truncated
                    // to whole diamonds, and there is no leaderboard update here.
                    float deltaDiamonds = m_displayedDiamonds - alreadyOwnedDiamondsValue;

                    if(deltaDiamonds < 0)
                    {
                        SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Solomon, (int)Mathf.Abs(deltaDiamonds));
                    }
                }

                if (DiamondsChanged != null)
                {
                    DiamondsChanged(this, new ValueChangedEventParams<float>(alreadyOwnedDiamondsValue, m_displayedDiamonds));
                }
            }
        }
    }

    public Energy Energy
    {
        get { return m_energy; }
    }

    public RewardPartProgress AnimalPartProgress
    {
        get
        {
            return m_animalProgress;
        }
    }

    public RewardPartProgress AttachmentPartProgress
    {
        get
        {
            return m_attachmentProgress;
        }
    }

    public PlayerProgress PlayerProgress
    {
        get
        {
            return m_playerProgress;
        }
    }

    public PlayerCheats Cheats
    {
        get
        {
            return m_playerCheats;
        }
    }

    public Animal ActiveAnimal
    {
        get
        {
            return m_activeAnimal;
        }
    }

    public IList<Animal> Animals
    {
        get
        {
            return m_animals;
        }
    }

    public int UnlockedTiers
    {
        get
        {
            // Both boss events must show exactly 5 completed races. For example, tier1 boss at 5
            // and tier2 boss at 3 gives 2 tiers; the cheat gives 3 whatever the progress.
            if (m_playerCheats.UnlockAllTiers || m_playerProgress.GetTierEvent("tier2", "boss").RacesCompleted == 5)
            {
                return 3;
            }
            else if (m_playerProgress.GetTierEvent("tier1", "boss").RacesCompleted == 5)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

    }

	public bool AskForRating
	{
		get
		{
			// True only while the prompt has not been shown yet, the tutorial is fully completed
			// and at least 17 races have been played.
			return !m_wasAskedForRating && TutorialManager.Instance.IsTutorialFullyCompleted() && m_playerProgress.racesPlayed >= 17;
		}
	}

    public bool WasAskedForRating
    {
        get
        {
            return m_wasAskedForRating;
        }
        set
        {
            m_wasAskedForRating = value;
        }
    }

    public bool ShowRaceRewardBox
    {
        get
        {
            // Both a rewarded ad being ready and the skip count staying below RaceRewardSkipsMax
            // are needed for the box to show.
            bool adReady = RewardedAdsService.Instance.IsAdReady();

            return RaceRewardSkips < RaceRewardSkipsMax && adReady;
        }
    }

    public void Reset()
    {
        // Rebuilds the game state from GlobalSettings without saving. The Facebook flags, the
        // Facebook id and the remote id keep their current values.
        m_animals = new List<Animal>();
        m_money = GlobalSettings.Instance.InitialMoney;
        m_diamonds = GlobalSettings.Instance.InitialDiamonds;
        m_energy = new Energy(GlobalSettings.Instance.InitialEnergy);
        m_playerProgress = new PlayerProgress();
        m_playerProgress.Initialize(null);
        m_playerCheats = new PlayerCheats(false);
        m_activeAnimal = null;
        m_experience = 0;
        // The level table must be loaded before CalculatePlayerLevel, which reads it.
        m_playerLevels = GlobalSettings.Instance.GetPlayerLevels();
        m_pet = new Pet();
        m_stats = new PlayerStatistics();
        m_animalProgress = new AnimalPartProgress(0, 0);
        m_attachmentProgress = new AttachmentPartProgress(0, 0);
        CalculatePlayerLevel();
    }

    public bool Load()
    {
        // Returns false and leaves the current state untouched when storage yields no data.
        // Sections absent from the saved data fall back to defaults.
        Debug.Log("Loading Player progress");

        XmlPlayerDataStorage storage = new XmlPlayerDataStorage();

        PlayerData data = storage.Load();

        if (data == null)
        {
            return false;
        }

        m_facebookLoginBonusAwarded = data.FacebookLoginBonusAwarded;
        m_facebookEnabled = data.FacebookEnabled;

        m_money = data.Money;
        m_diamonds = data.Diamonds;
        m_energy = new Energy(data.Energy_);
        m_remoteId = data.RemoteId;

        m_isFirstRaceComplete = data.IsFirstRaceCompleted;

        m_facebookId = data.FacebookId;

        m_animals.Clear();
        m_experience = data.Experience;
        // The level table is fetched before CalculatePlayerLevel, which needs both it and
        // m_experience set.
        m_playerLevels = GlobalSettings.Instance.GetPlayerLevels();
        CalculatePlayerLevel();
        m_playerProgress = new PlayerProgress();
        m_playerProgress.Initialize(data.PlayerProgress_);
        // Data saved without a cheats section gets a default PlayerCheats.
        if (data.Cheats == null)
        {
            m_playerCheats = new PlayerCheats();
        }
        else
        {
            m_playerCheats = new PlayerCheats(data.Cheats.UnlockAllTiers);
        }

        m_stats = new PlayerStatistics(data.Statistics);

        // Without a collectibles section, both animal and attachment progress restart at zero.
        if (data.CollectiblesProgress != null)
        {
            m_animalProgress = new AnimalPartProgress(data.CollectiblesProgress.NextAnimal, data.CollectiblesProgress.AnimalCount);
            m_attachmentProgress = new AttachmentPartProgress(data.CollectiblesProgress.NextAttachment, data.CollectiblesProgress.AttachmentCount);
        }
        else
        {
            m_animalProgress = new AnimalPartProgress(0, 0);
            m_attachmentProgress = new AttachmentPartProgress(0, 0);
        }

        if (data.Pet == null)
        {
            m_pet = new Pet();
        }
        else
        {
            m_pet = data.Pet.ToPet();
        }

        var animals = new List<Animal>();
        if(data.Animals != null)
        {
            foreach (var animalData in data.Animals)
            {
                var animal = Animal.CreateFronData(animalData);
                animals.Add(animal);
            }
        }

        // Newest first by TimeStamp, the same order AddAnimal keeps by inserting at index 0.
        m_animals = animals.OrderByDescending(a => a.TimeStamp).ToList();

        if (!string.IsNullOrEmpty(data.ActiveAnimalType))
        {
            // SetActiveAnimal throws if the saved type is not in the loaded list, and it also
            // calls Save, so a load with an active animal writes the file back.
            SetActiveAnimal(data.ActiveAnimalType);
        }


        // Runs the count and combination achievement checks against the animals just loaded.
        AchievementLogic();

        return true;
    }

    public void AwardUserForFacebookLogin()
    {
        int diamondsFreeAmount = 3;

        Debug.Log("AwardUserForFacebookLogin()");

        Debug.Log("WasFacebookLoginBonusAwarded = " + WasFacebookLoginBonusAwarded);
        

        // The persisted flag makes the 3-diamond bonus one-time per save, no matter how often
        // Facebook is enabled.
        if (WasFacebookLoginBonusAwarded)
        {
            return;
        }

        // Adds to the stored Diamonds only; the display catches up at the next DisplayedDiamonds
        // assignment or RefreshMoneyView.
        Diamonds += diamondsFreeAmount;
        m_facebookLoginBonusAwarded = true;

        ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(diamondsFreeAmount, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "loginToFacebook"));

        Save();

        if (FacebookLoginBonusAwarded != null)
        {
            FacebookLoginBonusAwarded(this, diamondsFreeAmount);
        }
    }

    public bool FacebookEnabled
    {
        get
        {
            return m_facebookEnabled;
        }
        set
        {
            // Assigning the current value does nothing. Enabling triggers the bonus, which saves
            // on its own, and then this setter saves again before raising the event. Disabling
            // leaves the bonus flag set.
            if (value == m_facebookEnabled)
            {
                return;
            }

            m_facebookEnabled = value;

            if (m_facebookEnabled)
            {
                AwardUserForFacebookLogin();
            }

            Save();

            if (FacebookLoginStateChanged != null)
            {
                FacebookLoginStateChanged(this, m_facebookEnabled);
            }
        }
    }

    private void CalculatePlayerLevel()
    {
        // With thresholds [100, 250, 500], experience 260 passes the first two and stops at 500,
        // giving index 2 (level 3). Experience 600 passes all three, giving index 3, which equals
        // Count.
        m_currentPlayerLevel = 0;

        while(m_currentPlayerLevel < m_playerLevels.Count && m_experience >= m_playerLevels[m_currentPlayerLevel].ExperienceTreshold)
        {
            m_currentPlayerLevel++;
        }
    }

    public bool Save()
    {
        Debug.Log("Saving player progress");

        // An empty type is saved when no animal is active, and Load skips SetActiveAnimal for an
        // empty value.
        string currentAnimalType = string.Empty;

        if (m_activeAnimal != null)
        {
            currentAnimalType = m_activeAnimal.AnimalType;
        }

        // Builds a complete snapshot from current fields and returns whatever the XML storage
        // reports for writing it.
        PlayerData data = new PlayerData(PlayerDataVersion, m_money, m_diamonds, currentAnimalType, m_experience, RemoteId, FacebookId, IsFistRaceCompleted);

        data.Energy_ = new PlayerData.Energy();
        data.Energy_.FreeRefillUsed = Energy.FreeRefillUsed;
        data.Energy_.HustledToLoginForFood = Energy.HustledToLoginForFood;
        data.Energy_.Value = Energy.Value;
        data.Energy_.RestoreStartTime = Energy.RestoreStartTime;
        data.Energy_.AdForEnergyUsedTime = Energy.AdsForEnergyUsedTime;
        data.Energy_.AdsForEnergyLeft = Energy.AdsForEnergyLeft;
        data.PlayerProgress_ = m_playerProgress.GetDataToSave();
        data.FacebookEnabled = m_facebookEnabled;
        data.FacebookLoginBonusAwarded = m_facebookLoginBonusAwarded;
        data.Statistics = Statistics;
        data.CollectiblesProgress = new PlayerData.Collectibles(m_animalProgress, m_attachmentProgress);
        // A null cheats object is written as cheats off.
        if (m_playerCheats != null)
        {
            data.Cheats = new PlayerData.Hax(m_playerCheats.UnlockAllTiers);
        }
        else
        {
            data.Cheats = new PlayerData.Hax(false);
        }

        // Pet and Animals are filled in place on the object the PlayerData constructor created,
        // not assigned here.
        data.Pet.FromPet(m_pet);

        foreach (var animal in Animals)
        {
            // Each animal is stored with its type, active attachment name, colour index, delivery
            // time and timestamp. Attachments are stored by name only, and upgrades by level,
            // next-level time and type.
            var animalData = new PlayerData.AnimalData(animal.AnimalType, animal.ActiveAttachment.AttachmentName, animal.ColorOption.ColorOptionIndex, animal.DeliveryTime, animal.TimeStamp);

            animalData.AvailableAttachments = new List<PlayerData.Attachment>();
            foreach (var attachment in animal.AvailableAttachments)
            {
                var attachmentData = new PlayerData.Attachment();
                attachmentData.Name = attachment.AttachmentName;
                animalData.AvailableAttachments.Add(attachmentData);
            }

            animalData.Upgrades = new List<PlayerData.Upgrade>();
            foreach (var upgrade in animal.Upgrades)
            {
                var upgradeData = new PlayerData.Upgrade();
                upgradeData.Level = upgrade.Level;
                upgradeData.NextLevelTime = upgrade.NextLevelTime;
                upgradeData.UpgradeType = upgrade.UpgradeType;

                animalData.Upgrades.Add(upgradeData);
            }

            data.Animals.Add(animalData);
        }


        XmlPlayerDataStorage storage = new XmlPlayerDataStorage();

        return storage.Save(data);
    }

    public Animal GetAnimal(string animalType)
    {
        // Linear search that returns the first animal of the given type, or null when none
        // matches.
        foreach (Animal animal in m_animals)
        {
            if (animal.AnimalType == animalType)
            {
                return animal;
            }
        }

        return null;
    }

    public List<Animal> GetAnimalsByTier(int tier)
    {
        // Always returns a new list, possibly empty, in the order of m_animals (newest first after
        // a load).
        List<Animal> tierAnimals = new List<Animal>();

		foreach(Animal animal in m_animals)
		{
			if(animal.TierIndex == tier)
			{
				tierAnimals.Add(animal);
			}
		}

        return tierAnimals;
    }

    public int GetAttachmentsUpgradesAndAnimalsCount()
    {
        int animalCount = 0;
        foreach (var animal in m_animals)
        {
            // Each animal adds one, plus the sum of its upgrade levels, plus its attachments minus
            // one. For example, upgrades at levels 2 and 1 with 3 attachments give 1 + 3 + 2 = 6.
            animalCount += 1; //animal
            foreach (var upgrade in animal.Upgrades)
            {
                animalCount += upgrade.Level;
            }
            animalCount += animal.AvailableAttachments.Count - 1;
        }
        return animalCount;
    }

    public bool HasAnimal(string animalType)
    {
        return GetAnimal(animalType) != null;
    }

    public void AddAnimal(Animal animal)
    {
        // Insertion at index 0 keeps the newest-first order. The flag set afterwards tells a
        // running UpdateDeliveres pass to stop iterating its old copy.
        AddAttachmentIfNeeded(animal);
        m_animals.Insert(0, animal);
        Save();
        AchievementLogic();
        m_animalsListUpdated = true;
        if (!animal.IsDelivered)
        {
            // Clearing notifications reschedules them, so an animal still awaiting delivery gets
            // its delivery push.
            NotificationsManager.Instance.ClearNotifications();
        }
    }

    private void AddAttachmentIfNeeded(Animal animal)
    {
        var rewardAnimals = GlobalSettings.Instance.RewardAttachmentParts;
        // Adds a "v2" attachment for every RewardAttachmentParts entry whose id matches the animal
        // type; a type listed twice gets two.
        foreach (var item in rewardAnimals)
        {
            if (animal.AnimalType == item.id)
            {
                animal.AvailableAttachments.Add(new Attachment(animal.AnimalType, "v2"));
            }
        }
    }

    private void AchievementLogic()
    {
        int animalsCount = m_animals.Count;

        // The count checks use equality, so each fires only when the list holds exactly 1, 5 or 6
        // animals at the time of the call.
        if (animalsCount == 1)
        {
            SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Animal_Trainer);
        }
        if (animalsCount == 5)
        {
            SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Semi_Serious_Collector);
        }
        if (animalsCount == 6)
        {
            SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Serious_Collector);
        }

        // Each combination check is skipped once SocialManager reports its achievement complete,
        // which avoids scanning the list again.
        if (!SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Reptilian))
        {
            bool hasCroko = false;
            bool hasTurtle = false;

            foreach (var animal in m_animals)
            {
                if (animal.AnimalType == "turtle")
                    hasTurtle = true;
                if (animal.AnimalType == "croko")
                    hasCroko = true;
            }

            if (hasTurtle && hasCroko)
                SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Reptilian);
        }
        if (!SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Magician))
        {
            bool hasUnicorn = false;
            bool hasDragon = false;

            foreach (var animal in m_animals)
            {
                if (animal.AnimalType == "unicorn")
                    hasUnicorn = true;
                if (animal.AnimalType == "dragon")
                    hasDragon = true;
            }

            if (hasUnicorn && hasDragon)
                SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Magician);
        }
        if (!SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Run_With_The_Wolves))
        {
            bool hasTiger = false;
            bool hasWolf = false;
            bool hasCroko = false;
            bool hasDog = false;

            foreach (var animal in m_animals)
            {
                if (animal.AnimalType == "tiger")
                    hasTiger = true;
                if (animal.AnimalType == "wolf")
                    hasWolf = true;
                if (animal.AnimalType == "croko")
                    hasCroko = true;
                if (animal.AnimalType == "dog")
                    hasDog = true;
            }

            if (hasTiger && hasWolf && hasCroko && hasDog)
                SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Run_With_The_Wolves);
        }
    }

    public void SetActiveAnimal(string animalType)
    {
        Animal animal = GetAnimal(animalType);

        if (animal == null)
        {
            // Throws for a type that is not on the list. Otherwise it saves before raising
            // ActiveAnimalChanged, so listeners see the choice already stored.
            throw new UnityException("BellaTro: No such animal type on the player's list: '" + animalType + "'");
        }

        m_activeAnimal = animal;

        Save();

        if (ActiveAnimalChanged != null)
        {
            ActiveAnimalChanged(this);
        }
    }

    void _PrintCurrentLevel()
    {
        Debug.Log("Player.Update(): m_currentPlayerLevel = " + m_currentPlayerLevel.ToString());
    }

    IEnumerator UpdateDeliveres()
    {
        // Runs for the life of the object. Each pass refreshes energy, then walks a copy of
        // m_animals, so AddAnimal can insert mid-pass without breaking the enumeration.
        while (true)
        {
            m_energy.UpdateAdsRestore();
            // Energy restore is measured against the current local clock in ticks.
            m_energy.UpdateRestore(System.DateTime.Now.Ticks);

            var animals = new List<Animal>(m_animals);

            m_animalsListUpdated = false;

            foreach (var animal in animals)
            {
                if (!animal.IsDelivered)
                {
                    // Delivery happens only when the remaining time equals TimeSpan.Zero, and the
                    // state is saved at once after each delivery.
                    if (animal.TimeLeftToDelivery == System.TimeSpan.Zero)
                    {
                        animal.DeliverNow();
                        Save();
                    }

                }
                else
                {
                    foreach (var upgrade in animal.Upgrades)
                    {
                        if (upgrade.IsUpgrading)
                        {
                            if (upgrade.TimeLeftToNextLevel == System.TimeSpan.Zero)
                            {
                                // Each upgrade that finishes is applied and saved on its own.
                                upgrade.ApplyNextLevel();
                                Save();
                            }
                        }
                        // Yields one frame per upgrade and one per animal below, so a pass over
                        // many animals spreads across many frames.
                        yield return null;
                    }
                }

                // When AddAnimal ran during this pass, the rest of the stale copy is skipped and
                // the next pass after the one-second wait uses the new list.
                if (m_animalsListUpdated) break;

                yield return null;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    public void NotifyUpgradeStarted(Upgrade upgrade)
    {
        // Only forwards the event; unlike NotifyUpgradeFinished, it does not clear notifications.
        if (UpgradeStarted != null)
        {
            UpgradeStarted(this, upgrade);
        }
    }

    public void NotifyRaceRewardSkipped()
    {
        RaceRewardSkips++;
    }

    public void NotifyRaceRewardAdWatched()
    {
        // Sets the persistent flag in progress; it reaches storage on the next Save.
        m_playerProgress.otherEvents.RewardBoxUsedOnce.Value = true;
    }

    public bool RewardBoxUsed
    {
        get
        {
            return m_playerProgress.otherEvents.RewardBoxUsedOnce.Value;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this on both pausing and resuming, so either one resets the skip counter.
        RaceRewardSkips = 0;
    }

    public void NotifyUpgradeFinished(Upgrade upgrade)
    {
        if (UpgradeFinished != null)
        {
            UpgradeFinished(this, upgrade);
        }

        // Clearing notifications reschedules all pushes, which drops the finished upgrade's push
        // because it is no longer upgrading.
        NotificationsManager.Instance.ClearNotifications();

    }

    public void NotifyAnimalDelivered(Animal animal)
    {
        if (AnimalDelivered != null)
        {
            AnimalDelivered(this, animal);
        }

		NotificationsManager.Instance.ClearNotifications();
    }

    public void NotifyEnergyChanged(int before, int after)
    {
        // Clears notifications so the full-energy push is scheduled again, sends an analytics
        // event when energy hits zero, and saves before raising EnergyChanged.
        NotificationsManager.Instance.ClearNotifications();

        if(after == 0)
        {
            GameAnalytics.NewDesignEvent("EnergyEmpty");
        }

        Save();

        Debug.Log(string.Format("Energy changed (before {0}, after {1})", before, after));
        
        if (EnergyChanged != null)
        {
            EnergyChanged(this, new ValueChangedEventParams<int>(before, after));
        }
    }

    private void UpdateExperience(int oldExpValue, int newExpValue)
    {
        // Identical values return without raising events.
        if (oldExpValue == newExpValue)
        {
            return;
        }

        m_experience = newExpValue;

        // The level can only rise here; lowering experience keeps the current level. With
        // thresholds [100, 250, 500], going from 90 to 600 raises three events: 1→2, 2→3 and 3→4.
        while (m_currentPlayerLevel < m_playerLevels.Count && newExpValue >= m_playerLevels[m_currentPlayerLevel].ExperienceTreshold)
        {
            int oldLevel = m_currentPlayerLevel;
            m_currentPlayerLevel++;

            if (PlayerLevelChanged != null)
            {
                PlayerLevelChanged(this, new ValueChangedEventParams<int>(oldLevel + 1, m_currentPlayerLevel + 1));
            }
        }

        if (ExperienceChanged != null)
        {
            ExperienceChanged(this, new ValueChangedEventParams<float>(m_experience, GetLevelProgress()));
        }
    }

    private float GetPointsInLevel(int level)
    {
        float rst = 0;
        // Width of the current level's band, indexed by m_currentPlayerLevel: with [100, 250,
        // 500], index 1 gives 150 and index 0 gives 100. At or past the last threshold it returns
        // int.MaxValue.
        if (level > 0 && level < m_playerLevels.Count)
            rst = m_playerLevels[m_currentPlayerLevel].ExperienceTreshold - m_playerLevels[m_currentPlayerLevel - 1].ExperienceTreshold;
        else if (level == 0)
            rst = m_playerLevels[m_currentPlayerLevel].ExperienceTreshold - 0;
        else
            rst = int.MaxValue;

        return rst;
    }

    public float GetLevelProgress()
    {
        float pointsInLevel = GetPointsInLevel(m_currentPlayerLevel);

        float currentPoints = 0;
        // With [100, 250, 500] and experience 260 (index 2), the band is 500 − 250 = 250 and the
        // points are 260 − 250 = 10, giving 0.04. Past the last threshold the points are 0, so the
        // result is 0. It returns 1 only when the band width is zero or less.
        if (m_currentPlayerLevel > 0 && m_currentPlayerLevel < m_playerLevels.Count)
            currentPoints = m_experience - m_playerLevels[m_currentPlayerLevel - 1].ExperienceTreshold;
        else if (m_currentPlayerLevel == 0)
            currentPoints = m_experience;
        else
        {
            currentPoints = 0;
        }

        if (pointsInLevel > 0)
            return currentPoints / pointsInLevel;

        return 1;
    }

    public int GetPlayerLevel()
    {
        // Converts the zero-based index to the 1-based level shown to players.
        return m_currentPlayerLevel + 1;
    }

    private void HandleNotificationsCleared(object sender)
    {
        SetupLocalNotifications();
    }

    private void SetupLocalNotifications()
    {
        // Inactivity reminders are scheduled only once the player has an active animal.
        if (Player.Instance.ActiveAnimal != null)
        {
            NotificationsManager.Instance.SchedulePush(new InactiveFor1DayNotification());
            NotificationsManager.Instance.SchedulePush(new InactiveFor5DayNotification());
        }
        if (m_energy != null)
        {
            System.TimeSpan timeUntilFullRestore = m_energy.TimeUntilFullRestore();
            // A full-energy push is scheduled only while restoring is still in progress.
            if (timeUntilFullRestore != System.TimeSpan.Zero)
            {
                NotificationsManager.Instance.SchedulePush(new FullMeatPush(System.DateTime.Now.Add(timeUntilFullRestore)));
            }
        }

        RestoreBossLocalNotification();
        RestorePettingAnimalNotification();
        RestoreDailyNotification();

        foreach (var animal in m_animals)
        {
            // Undelivered animals with time left get a delivery push. Every other animal,
            // including an undelivered one at zero, falls to the else branch and has its running
            // upgrades checked.
            if (!animal.IsDelivered && animal.TimeLeftToDelivery != System.TimeSpan.Zero)
            {
                NotificationsManager.Instance.SchedulePush(new AnimalDeliveryPush(System.DateTime.Now.Add(animal.TimeLeftToDelivery), animal.AnimalType));
            }
            else
            {
                foreach (var upgrade in animal.Upgrades)
                {
                    if (upgrade.IsUpgrading && upgrade.TimeLeftToNextLevel != System.TimeSpan.Zero)
                        NotificationsManager.Instance.SchedulePush(new UpgradeDeliveryPush(System.DateTime.Now.Add(upgrade.TimeLeftToNextLevel), upgrade.AnimalType, upgrade.UpgradeType));
                }
            }
        }

    }

    void RestoreBossLocalNotification()
    {
        // Returns early when there is no progress, no recorded lost boss fight, or a zero
        // timestamp.
        if (m_playerProgress == null || m_playerProgress.lastLoosedBossFight == null || m_playerProgress.lastLoosedBossFight.TimeStamp == 0)
        {
            return;
        }

        // The boss push fires 4 hours after the lost fight. For example, a fight lost 1.5 hours
        // ago schedules a push 2.5 hours from now; after 4 hours nothing is scheduled.
        System.TimeSpan elapsedTimeSinceBossFight = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks - m_playerProgress.lastLoosedBossFight.TimeStamp);

        System.TimeSpan delay = System.TimeSpan.FromHours(4);  

        if (elapsedTimeSinceBossFight < delay)
        {
            string name = GameUtils.GetBossNameByTierIndex(m_playerProgress.lastLoosedBossFight.TierIndex);

            NotificationsManager.Instance.SchedulePush(new BossFightNotification(System.DateTime.Now.Add(delay - elapsedTimeSinceBossFight), name));
        }
    }

    void RestoreDailyNotification()
    {
        if (m_playerProgress == null || ActiveAnimal == null) return;

        // Looks up the daily event for the active animal's TierIndex minus one; a missing event, a
        // non-daily type or no recorded ride start all mean no push.
        var tierEvent = m_playerProgress.GetTierEvent(ActiveAnimal.TierIndex - 1, "daily");
        if (tierEvent == null) return;

        var dailyTierEvent = tierEvent as DailyBattleTierEvent;
        if (dailyTierEvent == null) return;

        if (dailyTierEvent.LastRideStartedTimestamp == 0L) return;

        var daysSinceLastRace = dailyTierEvent.GetDaysSinceLastRace();
        // More than one day since the last race means no push at all.
        if (daysSinceLastRace > 1) return;

        if (daysSinceLastRace == 0)
        {
            // Raced today: the push is set for 20:00 tomorrow.
            var dailyRaceLocalNotif = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, +20, 0, 0);
            dailyRaceLocalNotif = dailyRaceLocalNotif.AddDays(1);
            NotificationsManager.Instance.SchedulePush(new DailyRacingExpirationNotification(dailyRaceLocalNotif));

        }
        else if (daysSinceLastRace == 1)
        {
            // Raced yesterday: the push is set for 20:00 today, but only while the local time is
            // still before 20:00.
            if (System.DateTime.Now.Hour < 20)
            {
                var dailyRaceLocalNotif = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, +20, 0, 0);
                NotificationsManager.Instance.SchedulePush(new DailyRacingExpirationNotification(dailyRaceLocalNotif));
            }
        }
    }

    void RestorePettingAnimalNotification()
    {
        // Schedules a push at the pet's GoSadTime, only when there is an active animal and the pet
        // exists, is not already sad and has that time still ahead.
        if (ActiveAnimal == null || m_pet == null || m_pet.IsSad() || m_pet.GoSadTime <= System.DateTime.Now) return;
        NotificationsManager.Instance.SchedulePush(new AnimalWentSleepPush(m_pet.GoSadTime, ActiveAnimal.AnimalType));
    }
}
