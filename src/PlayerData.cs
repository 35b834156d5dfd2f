/*
 * XML save model for a player: the root class and its nested types are public fields and
 * properties mapped by XmlSerializer, which needs each parameterless constructor. Runtime objects
 * convert to and from it: Collectibles snapshots two RewardPartProgress objects, PetData stores a
 * Pet's DateTime as ticks, and PlayerProgress holds saved tier events whose extra values travel in
 * one params string. The full constructor builds a fresh save with empty sections.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

[XmlRoot("Player")]
public class PlayerData
{
    [XmlAttribute("version")]
    public int Version;

    [XmlElement]
    public string RemoteId;

    [XmlElement]
    public string FacebookId;

    [XmlElement]
    public bool IsFirstRaceCompleted;

    [XmlElement]
    public float Money;

    [XmlElement]
    public float Diamonds;

    [XmlElement]
    public bool FacebookLoginBonusAwarded;

    [XmlElement]
    public bool FacebookEnabled;

    [XmlElement("Energy")]
    public Energy Energy_;

    [XmlElement("CollectiblesProgress")]
    public Collectibles CollectiblesProgress;

    [XmlElement("PlayerProgress")]
    public PlayerProgress PlayerProgress_;

    [XmlElement("Cheats")]
    public Hax Cheats;

    [XmlElement]
    public string ActiveAnimalType;

    [XmlElement]
    public int Experience;

    [XmlElement]
    public PetData Pet;

    [XmlArray, XmlArrayItem("Animal")]
    public List<AnimalData> Animals;

    [XmlElement("Statistics")]
    public PlayerStatistics Statistics;

    public class AnimalData
    {
        [XmlElement]
        public string AnimalType;

        [XmlElement]
        public int ColorOption;

        [XmlElement]
        public string ActiveAttachment;

        [XmlArray]
        public List<Attachment> AvailableAttachments;

        [XmlArray]
        public List<Upgrade> Upgrades;

        [XmlElement]
        public long DeliveryTime;

        [XmlElement]
        public long TimeStamp;

        public AnimalData() { }

        public AnimalData(string animalType, string activeAttachment, int colorOption, long deliveryTime, long timeStamp)
        {
            AnimalType = animalType;
            ColorOption = colorOption;
            ActiveAttachment = activeAttachment;
            DeliveryTime = deliveryTime;
            TimeStamp = timeStamp;            
            // Both lists start empty, so a new animal can take attachments and upgrades at once.
            Upgrades = new List<Upgrade>();
            AvailableAttachments = new List<Attachment>();
        }
    }

    public class Upgrade
    {
        [XmlElement]
        public string UpgradeType;

        [XmlElement]
        public int Level;

        [XmlElement]
        public long NextLevelTime;
    }

    public class Attachment
    {
        [XmlAttribute("name")]
        public string Name;
    }

    public class Energy
    {
        [XmlElement]
        public int Value;
      
        [XmlElement]
        public long RestoreStartTime;
        
        [XmlElement]
        public long AdForEnergyUsedTime;
        
        /// <summary>
        /// The initializer runs in the parameterless constructor, so 5 stays the value when the
        /// saved XML has no such element.
        /// </summary>
        [XmlElement]
        public int AdsForEnergyLeft = 5;

        [XmlAttribute("free_refill_used")]
        public bool FreeRefillUsed = false;

        [XmlAttribute("hustled_to_login_for_food")]
        public bool HustledToLoginForFood = false;
    }
    
    public class Collectibles
    {
        /// <summary>
        /// Public fields without attributes still serialize as elements named after the field.
        /// </summary>
        public float NextAnimal;
        public int AnimalCount;
        public float NextAttachment;
        public int AttachmentCount;

        public Collectibles()
        {
            NextAnimal = 0;
            AnimalCount = 0;
            NextAttachment = 0;
            AttachmentCount = 0;
        }

        /// <summary>
        /// Copies the current progress fraction and completed count of the animal and attachment
        /// rewards.
        /// </summary>
        public Collectibles(RewardPartProgress animal, RewardPartProgress attachment)
        {
            NextAnimal = animal.progress;
            AnimalCount = animal.count;
            NextAttachment = attachment.progress;
            AttachmentCount = attachment.count;
        }
    }

    // ---------------------
    // Player Progress

    public class PlayerProgress
    {
        /// <summary>
        /// May be null, e.g. after the parameterless constructor; GetTierEvent checks for that.
        /// </summary>
        [XmlArray]
        public List<TierEvent> TierEvents;

        [XmlElement("OtherEvents")]
        public OtherEvents _OtherEvents;

        [XmlElement]
        public LastTierEvent LastEvent;

        [XmlElement]
        public LastBossFightData LastBossFight;

        [XmlElement]
        public _PersonalBest PersonalBest;

        [XmlElement]
        public int RacesPlayed = 0;

        [XmlElement]
        public int MPRacesPlayed = 0;

        public PlayerProgress()
        {
            // Flags start as false, and deserialization overwrites them when the element is
            // present.
            _OtherEvents = new OtherEvents();
        }

        /// <summary>
        /// Linear search returning the first event matching both type strings, or null.
        /// </summary>
        public TierEvent GetTierEvent(string tierType, string tierEventType)
        {
            if (TierEvents == null) return null;
            foreach (TierEvent te in TierEvents)
            {
                if (te.TierType == tierType && te.TierEventType == tierEventType)
                {
                    return te;
                }
            }
            return null;
        }
    }

    public class LastTierEvent
    {
        /// <summary>
        /// Despite the attribute name, this holds the tier's integer index.
        /// </summary>
        [XmlAttribute("tier_type")]
        public int TierIndex;

        [XmlAttribute("tier_event_type")]
        public string TierEventType;

        // last selected difficulty to aid on level load - bad
        // code design.
        [XmlAttribute("difficulty")]
        public int LastSelectedDifficulty;

        // timestamp used to display the last race
        [XmlAttribute("timestamp")]
        public long TimeStamp;

        public LastTierEvent() { }

        public LastTierEvent(int tierIndex, string tierEventType, int difficulty, long timestamp) 
        {
            TierIndex = tierIndex;
            TierEventType = tierEventType;
            LastSelectedDifficulty = difficulty;
            TimeStamp = timestamp;
        }
    }

    public class LastBossFightData
    {
        [XmlAttribute("tier_type")]
        public int TierIndex;

        [XmlAttribute("timestamp")]
        public long TimeStamp;

        public LastBossFightData() { }

        public LastBossFightData(int tierIndex, long timestamp) 
        {
            TierIndex = tierIndex;
            TimeStamp = timestamp;
        }
    }

    public class _PersonalBest
    {
        [XmlAttribute("value")]
        public float Value;

        public _PersonalBest() { }
        public _PersonalBest(float value)
        {
            Value = value;
        }
    }

    public class OtherEvents
    {
        /// <summary>
        /// Each flag is a BoolEvent so it serializes as an element carrying a value attribute.
        /// </summary>
        [XmlElement]
        public BoolEvent Difficulty1UnlockedPopup;

        [XmlElement]
        public BoolEvent Difficulty2UnlockedPopup;

        [XmlElement]
        public BoolEvent RewardBoxUsedOnce;

        [XmlElement]
        public BoolEvent LastTutorialRaceFinished;

        public OtherEvents()
        {
            Difficulty1UnlockedPopup = new BoolEvent(false);
            Difficulty2UnlockedPopup = new BoolEvent(false);
            RewardBoxUsedOnce = new BoolEvent(false);
            LastTutorialRaceFinished = new BoolEvent(false);
        }
    }

    public class BoolEvent
    {
        [XmlAttribute("value")]
        public bool Value;

        public BoolEvent() { }
        public BoolEvent(bool value)
        {
            Value = value;
        }
    }

    public class TierEvent 
    {
        [XmlAttribute("tier_type")]
        public string TierType;

        [XmlAttribute("tier_event_type")]
        public string TierEventType;
            
        [XmlAttribute("races_completed")]
        public int RacesFinished;

        /// <summary>
        /// Not serialized itself; the Params property carries it as text.
        /// </summary>
        [XmlIgnore]
        IDictionary<string, string> m_params;
        
        public TierEvent() { }

        /// <summary>
        /// Round-trips the dictionary as one "key=value;key=value" string, e.g. ride_timestamp 5
        /// and days_in_a_row 2 become "ride_timestamp=5;days_in_a_row=2", in dictionary enumeration
        /// order.
        /// </summary>
        [XmlAttribute("params")]
        public string Params 
        {
            get    
            {
                if (m_params == null) return string.Empty;

                string result = string.Empty;
                foreach (var pair in m_params)
                {
                    if (result.Length > 0) result += ";";
                    result += pair.Key + "=" + pair.Value;
                }

                return result;
            }
            set 
            {
                // Setting always replaces the whole dictionary; null or empty text leaves it empty
                // rather than null.
                m_params = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(value)) 
                {
                    var pairs = value.Trim().Split(';');
                    foreach (var pair in pairs)
                    {
                        var keyvalue = pair.Trim().Split('=');
                        // Entries without exactly one '=' are skipped, so "a=1;b;c=x=y" keeps only
                        // a; a repeated key makes Dictionary.Add throw ArgumentException.
                        if (keyvalue.Length != 2) continue;
                        m_params.Add(keyvalue[0], keyvalue[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null both when there are no params and when the key is missing.
        /// </summary>
        public string GetParam(string name) 
        {
            string value;
            if (m_params != null && m_params.TryGetValue(name, out value)) 
            {
                return value;
            }
            return null;
        }

        public void AddParam(string key, string value) 
        {
            // The dictionary is created on first use; adding an existing key throws
            // ArgumentException.
            if (m_params == null) m_params = new Dictionary<string, string>();
            m_params.Add(key, value);
        }
    }

    public class Hax
    {
        [XmlAttribute("unlock_all_tiers")]
        public bool UnlockAllTiers;

        public Hax() { }

        public Hax(bool unlockAllTiers)
        {
            UnlockAllTiers = unlockAllTiers;
        }
    }

    // ---------------------
    // Player Pet

    public class PetData
    {
        public long LastHappy;

        public void FromPet(Pet pet)
        {
            // Only the ticks are kept, so the DateTime rebuilt in ToPet has Kind Unspecified.
            LastHappy = pet.LastHappy.Ticks;
        }

        public Pet ToPet()
        {
            Pet pet = new Pet(new DateTime(LastHappy));
            return pet;
        }
    }

    public PlayerData()
    { 
    }

    // Better to use when you create player data
    // So all data is consistent
    public PlayerData(int version, float money, float diamonds, string activeAnimalType, int experience
        , string remoteId, string facebookId
        , bool isFirstRaceCompleted)
    {
        Version = version;
        Money = money;
        Diamonds = diamonds;
        ActiveAnimalType = activeAnimalType;
        // Sections a new save needs are created empty here, and the Facebook flags start false.
        Energy_ = new Energy();
        Animals = new List<AnimalData>();
        PlayerProgress_ = new PlayerProgress();
        Cheats = new Hax();
        Experience = experience;
        Pet = new PetData();
        FacebookLoginBonusAwarded = false;
        FacebookEnabled = false;
        
        RemoteId = remoteId;
        FacebookId = facebookId;
        IsFirstRaceCompleted = isFirstRaceCompleted;
        
        Statistics = new PlayerStatistics();
    }
}
