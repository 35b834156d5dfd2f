/*
 * Models one player animal: its type, display name, fart colors, color option, attachments,
 * upgrades, delivery timing and a cached rating. Type-level data comes from GlobalSettings.
 * Instances come from the CreateNew factories or from saved PlayerData via CreateFronData, and
 * both paths end in InitializeUpgrades so that every upgrade type listed in settings exists. Stats
 * flow from upgrade levels through GetStatValue into GetEngineParameters, and CalculateRating
 * feeds those into an all-perfect race simulation whose finish time GlobalSettings maps to a skill
 * value. Delivery is tracked as a target time in DateTime ticks, with zero meaning delivered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Animal
{
    private string m_animalType;
    private string m_animalName;
    private ColorOption m_colorOption;
    private Attachment m_activeAttachment;
    /// <summary>
    /// Target time in DateTime ticks when delivery ends; zero means the animal is delivered, which
    /// IsDelivered and DeliverNow rely on.
    /// </summary>
    private long m_deliveryTime;
    private long m_timeStamp;
    /// <summary>
    /// Cached result of CalculateRating; zero means not yet computed, so OverallRating recomputes
    /// it on the next read.
    /// </summary>
    private int m_overallRating;

    private Color[] m_fartColor;

    private IList<Upgrade> m_upgrades;
    private IList<Attachment> m_attachments;

    /// <summary>
    /// Fills in only the type-derived data and empty lists; color option, attachment, upgrades and
    /// delivery state are set afterwards by the factories or a subclass constructor.
    /// </summary>
    protected Animal(string animalType)
    {
        m_animalType = animalType;

        GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(animalType);
        m_animalName = animal.Name;
        // Uses the animal's own fart colors when settings define them, otherwise the shared
        // default array from GlobalSettings.
        if (animal.HasFartColor)
        {
            m_fartColor = animal.FartColor;
        }
        else
        {
            m_fartColor = GlobalSettings.Instance.DefaultFartColor;
        }
        
        m_attachments = new List<Attachment>();
        m_upgrades = new List<Upgrade>();
    }

    #region Events
    /// <summary>
    /// Raised by the ColorOption and ActiveAttachment setters only when the stored reference
    /// actually changes.
    /// </summary>
    public event EventHandler ColorOptionChanged;
    public event EventHandler AttachmentChanged;
    #endregion
    #region Getters
    public string AnimalType
    {
        get
        {
            return m_animalType;
        }
    }

    public string AnimalName
    {
        get
        {
            return m_animalName;
        }
    }

    public Color[] FartColor
    {
        get
        {
            return m_fartColor;
        }
    }
    public IList<Upgrade> Upgrades
    {
        get
        {
            return m_upgrades;
        }
    }

    public IList<Attachment> AvailableAttachments
    {
        get
        {
            return m_attachments;
        }
    }

    public ColorOption ColorOption
    {
        get
        {
            return m_colorOption;
        }
        set
        {
            // Compares references, since ColorOption defines no equality, so assigning any new
            // instance raises ColorOptionChanged even when its index is the same.
            if (m_colorOption != value)
            {
                m_colorOption = value;
                if (ColorOptionChanged != null)
                {
                    ColorOptionChanged(this);
                }
            }
        }
    }

    public Attachment ActiveAttachment
    {
        get
        {
            return m_activeAttachment;
        }
        set
        {
            // Reference comparison here as well: a new Attachment with the same name still counts
            // as a change and fires AttachmentChanged.
            if (m_activeAttachment != value)
            {
                m_activeAttachment = value;
                if (AttachmentChanged != null)
                {
                    AttachmentChanged(this);
                }
            }
        }
    }
    public long DeliveryTime
    {
        get
        {
            return m_deliveryTime;
        }
        set
        {
            m_deliveryTime = value;
        }
    }
    public long TimeStamp
    {
        get
        {
            return m_timeStamp;
        }
        set
        {
            m_timeStamp = value;
        }
    }


    public int OverallRating
    {
        get
        {
            // Lazy cache: computed on first read and kept until ClearOverallRating resets it to
            // zero, so after upgrade levels change the stale value is returned until it is
            // cleared.
            if (m_overallRating == 0)
            {
                m_overallRating = CalculateRating();
            }

            return m_overallRating;
        }
    }

    public void ClearOverallRating()
    {
        m_overallRating = 0;
    }

    public bool IsDelivered
    {
        get
        {
            // CreateNew and DeliverNow set the delivery time to zero, while StartDelivery sets a
            // future tick count.
            return DeliveryTime == 0;
        }
    }

    public int TierIndex
    {
        get
        {
            // Looked up on every read rather than stored; an unknown type raises
            // NullReferenceException naming the type.
            GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(AnimalType);
            if (animal == null)
            {
                throw new NullReferenceException("No such animal: " + AnimalType);
            }
            return animal.TierIndex;
        }
    }

    public TimeSpan TimeLeftToDelivery
    {
        get
        {
            long currentTime = DateTime.Now.Ticks;
            // Once the target tick is reached, or when it is zero after delivery, the result is
            // TimeSpan.Zero rather than negative. Example: a target 600,000,000 ticks ahead of now
            // gives 60 seconds left.
            if (currentTime >= m_deliveryTime)
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromTicks(m_deliveryTime - currentTime);
        }
    }
    #endregion

    public static Animal CreateNew(string animalType)
    {
        Animal animal = new Animal(animalType);
        // Color index 0 is the default option for a fresh animal.
        animal.ColorOption = new ColorOption(animalType, 0);
        // Zero marks a newly created animal as already delivered.
        animal.m_deliveryTime = 0;

        animal.InitializeUpgrades();
        return animal;
    }

    public static Animal CreateNew(string animalType, bool withAttachment)
    {
        Animal animal = CreateNew(animalType);
        if (withAttachment)
        {
            // Adds the "v1" attachment first so the lookup on the next line finds it and makes it
            // active.
            animal.AvailableAttachments.Add(new Attachment(animalType, "v1"));
            animal.ActiveAttachment = animal.GetAttachmentByName("v1");
        }
        return animal;
    }

    /// <summary>
    /// Rebuilds an animal from saved PlayerData by copying in the saved color index, active
    /// attachment name, delivery time, time stamp, attachments and upgrades. InitializeUpgrades
    /// then adds any upgrade type that settings list but the save lacks.
    /// </summary>
    public static Animal CreateFronData(PlayerData.AnimalData animalData)
    {
        Animal animal = new Animal(animalData.AnimalType);
        animal.ColorOption = new ColorOption(animalData.AnimalType, animalData.ColorOption);
        // A fresh Attachment object rather than one taken from AvailableAttachments, so it is not
        // the same reference as the matching list entry.
        animal.ActiveAttachment = new Attachment(animalData.AnimalType,
                                                 animalData.ActiveAttachment);
        animal.DeliveryTime = animalData.DeliveryTime;
        animal.TimeStamp = animalData.TimeStamp;

        foreach (PlayerData.Attachment attachment in animalData.AvailableAttachments)
        {
            animal.AvailableAttachments.Add(new Attachment(animal.AnimalType, attachment.Name));
        }

        foreach (PlayerData.Upgrade upgradeData in animalData.Upgrades)
        {
            // Saved upgrades are added before InitializeUpgrades, so their levels are kept instead
            // of the level-0 defaults it would create.
            animal.Upgrades.Add(new Upgrade(animal.AnimalType, upgradeData));
        }
        animal.InitializeUpgrades();

        return animal;
    }

    /// <summary>
    /// Adds one level-0 Upgrade for each upgrade type in the animal's settings that
    /// GetUpgradeByType cannot already find. Existing entries, including any duplicates from saved
    /// data, are left unchanged.
    /// </summary>
    protected virtual void InitializeUpgrades()
    {
        GlobalSettingsData.Animal animalData = GlobalSettings.Instance.FindAnimal(m_animalType);
        foreach (GlobalSettingsData.Upgrade upgradeType in animalData.Upgrades)
        {
            Upgrade upgrade = GetUpgradeByType(upgradeType.Type);
            if (upgrade == null)
            {
                upgrade = new Upgrade(upgradeType.Type, m_animalType, 0);
                m_upgrades.Add(upgrade);
            }
        }
    }

    protected int CalculateRating()
    {
        // Uses this instance's engine parameters, so an override of GetEngineParameters also
        // changes the rating.
        return CalculateRating(AnimalType, GetEngineParameters());
    }

    /// <summary>
    /// Rates hypothetical upgrade levels without an Animal instance; GlobalSettings builds the
    /// engine parameters from the five levels.
    /// </summary>
    public static int CalculateRating(string animalType, int musclesLevel, int lungsLevel, int heartLevel, int bellyLevel, int buttocksLevel)
    {
        EngineParameters engineParameters = GlobalSettings.Instance.CreateEngineParameters(animalType,
            musclesLevel, lungsLevel, heartLevel, bellyLevel, buttocksLevel);
        return CalculateRating(animalType, engineParameters);
    }

    public static int CalculateRating(string animalType, EngineParameters engineParameters)
    {
        // Simulates an all-perfect race on the default track with the default boost point, and
        // GlobalSettings turns that finish time into the returned skill value.
        float simulatedLapTime = RaceSimulator.Simulator.GetTimeOnFinishAllPerfect(
            RaceSimulator.Simulator.DefaultTrackLength,
            engineParameters,
            RaceSimulator.Simulator.DefaultNormalizedBoostLocation);

        return GlobalSettings.GetOverallSkill(simulatedLapTime);
    }

    /// <summary>
    /// Picks a difficulty by comparing the two all-perfect simulated finish times, with the
    /// thresholds shifted by the opponent's jump probabilities.
    /// </summary>
    public static Difficulty CalculateDifficulty(EngineParameters player1, EngineParameters player2, float player2Jump1Probability, float player2Jump2Probability)
    {
        float playerTime = RaceSimulator.Simulator.GetTimeOnFinishAllPerfect(
            RaceSimulator.Simulator.DefaultTrackLength,
            player1,
            RaceSimulator.Simulator.DefaultNormalizedBoostLocation
        );

        float opponentTime = RaceSimulator.Simulator.GetTimeOnFinishAllPerfect(
           RaceSimulator.Simulator.DefaultTrackLength,
           player2,
           RaceSimulator.Simulator.DefaultNormalizedBoostLocation
        );

        // errorOffset raises every threshold: probabilities of 0.5 and 0.25 give 0.5*12 + 0.25*4 =
        // 7.
        float errorOffset = 0;
        errorOffset += player2Jump1Probability * 12.0f;
        errorOffset += player2Jump2Probability * 4.0f;

        // Rounds the time gap down to tenths: a 0.25 s gap becomes 2.5, floors to 2, then 0.2,
        // while -0.25 s becomes -0.3. A negative gap means the player finishes first.
        float timeDifference = 10 * (playerTime - opponentTime);
        timeDifference = Mathf.Floor(timeDifference) * 0.1f;

        Debug.Log(string.Format("Difficulty calculations: timeDifference = {0}, errorOffset = {1}", timeDifference, errorOffset));

        // The thresholds are -4.7, -2.4 and 0, each plus errorOffset. With zero probabilities, a
        // gap of -1.7 fails the first two tests and passes the third, giving Hard; with
        // errorOffset 7 the same gap is below 2.3 and gives Easy.
        if (timeDifference < -4.7 + errorOffset)
        {
            return Difficulty.Easy;
        }
        else if (timeDifference < -2.4f + errorOffset)
        {
            return Difficulty.Medium;
        }
        else if (timeDifference < errorOffset)
        {
            return Difficulty.Hard;
        }
        else
        {
            return Difficulty.Impossible;
        }
    }

    /// <summary>
    /// Passes the levels of the muscles, lung, reflex, boost and boost2 upgrades to GlobalSettings.
    /// Each lookup result is dereferenced, so all five upgrade types must be present in m_upgrades.
    /// </summary>
    public virtual float GetStatValue(EnginePropertyType enginePropertyType)
    {
        return GlobalSettings.Instance.GetEnginePropertyValue(m_animalType,
                                                              enginePropertyType,
                                                              GetUpgradeByType("muscles").Level,
                                                              GetUpgradeByType("lung").Level,
                                                              GetUpgradeByType("reflex").Level,
                                                              GetUpgradeByType("boost").Level,
                                                              GetUpgradeByType("boost2").Level);
    }

    public Attachment GetAttachmentByName(string attachmentName)
    {
        // An empty list returns null at once, without trying the "v1" fallback.
        if (m_attachments.Count == 0)
        {
            Debug.LogError("attachment list empty for " + m_animalType);
            return null;
        }
        foreach (Attachment attachment in m_attachments)
        {
            if (attachment.AttachmentName == attachmentName)
            {
                return attachment;
            }
        }
        Debug.LogError(string.Format("Attachment {0} for {1} not found", attachmentName, m_animalType));

        // An unknown name falls back once to "v1". If "v1" is also missing, the nested call logs
        // again and returns null because its own name is "v1", so the recursion stops there.
        if (attachmentName != "v1")
        {
            return GetAttachmentByName("v1");
        }

        return null;
    }

    public Upgrade GetUpgradeByType(string upgradeType)
    {
        // The first match wins; returns null when no upgrade of that type exists.
        foreach (Upgrade upgrade in m_upgrades)
        {
            if (upgrade.UpgradeType == upgradeType)
            {
                return upgrade;
            }
        }
        return null;
    }

    public void StartDelivery()
    {
        float waitingTime = GlobalSettings.Instance.FindAnimal(m_animalType).DeliveryWaitingTime;

        // Stores the end moment as ticks; a 60-second waiting time puts it 600,000,000 ticks after
        // now. The time stamp records the start.
        m_deliveryTime = (DateTime.Now + TimeSpan.FromSeconds(waitingTime)).Ticks;
        m_timeStamp = DateTime.Now.Ticks;
        Debug.Log(string.Format("Delivering of animal {0} started. It will take {1} seconds.", m_animalType, waitingTime));
    }

    public void DeliverNow()
    {
        // An already delivered animal returns early, so Player is notified at most once per
        // delivery.
        if (IsDelivered)
        {
            return;
        }

        m_deliveryTime = 0;
        Debug.Log(string.Format("Delivery of animal {0} completed", m_animalType));
        // Called after the delivery time is cleared, so IsDelivered is already true for the
        // listener.
        Player.Instance.NotifyAnimalDelivered(this);
    }

    /// <summary>
    /// Builds the simulator's parameter set from six GetStatValue calls, so it reflects the current
    /// upgrade levels.
    /// </summary>
    public virtual EngineParameters GetEngineParameters()
    {
        return new EngineParameters
        {
            NerfFactor = GetStatValue(EnginePropertyType.NerfFactor),
            AParam = GetStatValue(EnginePropertyType.Acc),
            VParam = GetStatValue(EnginePropertyType.Speed),
            BoostTime = GetStatValue(EnginePropertyType.BoostTime),
            BoostAccBonus = GetStatValue(EnginePropertyType.BoostAccBonus),
            BoostSpeedBonus = GetStatValue(EnginePropertyType.BoostSpeedBonus)
        };
    }
}
