/*
 * Runtime player progress: Initialize builds one Tier per configured tier and one event per
 * configured event, restoring each event's state from the matching saved entry, and GetDataToSave
 * turns the same objects back into the save model. Daily battle events are also kept in a separate
 * list so they can be checked and reset together. The last event, boss fight, personal best and
 * flag objects are held by reference, so changes made through these properties show up in the next
 * save.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PlayerProgress
{
    private PlayerData.LastTierEvent m_lastEvent;
    private PlayerData.LastBossFightData m_lastLoosedBossFight;
    private PlayerData._PersonalBest m_personalBest;
    private PlayerData.OtherEvents m_otherEvents;
    private int m_racesPlayed;
    private int m_mpRacesPlayed;

    private IList<Tier> m_tiers = new List<Tier>();
    private IList<DailyBattleTierEvent> m_dailyBattles = new List<DailyBattleTierEvent>();
    
    public PlayerData.LastTierEvent lastEvent
    {
        get 
        {
            return m_lastEvent;
        }
        set 
        {
            m_lastEvent = value;
        }
    }

    public PlayerData.LastBossFightData lastLoosedBossFight
    {
        get 
        {
            return m_lastLoosedBossFight;
        }

        set 
        {
            m_lastLoosedBossFight = value;
        }
    }

    public float personalBest
    {
        get 
        {
            // Reads through the held object, so Initialize must have left a non-null value first.
            return m_personalBest.Value;
        }

        set 
        {
            m_personalBest.Value = value;
        }
    }

    public PlayerData.OtherEvents otherEvents
    {
        get 
        {
            return m_otherEvents;
        }

        set 
        {
            m_otherEvents = value;
        }
    }

    public int racesPlayed
    {
        get 
        {
            return m_racesPlayed;
        }

        set 
        {
            m_racesPlayed = value;
        }
    }

    public int mpRacesPlayed
    {
        get 
        {
            return m_mpRacesPlayed;
        }

        set 
        {
            m_mpRacesPlayed = value;
        }
    }
    
    public void Initialize(PlayerData.PlayerProgress pdPlayerProgress)
    {
        // Each call appends, so a second Initialize would add every tier again.
        foreach (var gsTier in GlobalSettings.Instance.Tiers)
        {
            Tier tier = new Tier(gsTier.Type);
            foreach (var gsTierEvent in gsTier.Events)
            {
                PlayerData.TierEvent pdTierEvent = null;
                if (pdPlayerProgress != null)
                { 
                    pdTierEvent = pdPlayerProgress.GetTierEvent(gsTier.Type, gsTierEvent.Type);
                }
            
                var tierEvent = CreateTierEvent(gsTier, gsTierEvent, pdTierEvent, gsTierEvent.Obstacles);
                // The cast relies on CreateTierEvent returning a DailyBattleTierEvent for the
                // "daily" type.
                if (tierEvent.TierEventType == "daily")
                {
                    m_dailyBattles.Add(tierEvent as DailyBattleTierEvent);
                }
                tier.AddTierEvent(tierEvent);
            }
            m_tiers.Add(tier);
        }

        if (pdPlayerProgress != null)
        {
            m_lastEvent = pdPlayerProgress.LastEvent;
            m_lastLoosedBossFight = pdPlayerProgress.LastBossFight;
            m_personalBest = pdPlayerProgress.PersonalBest;
            m_otherEvents = pdPlayerProgress._OtherEvents;
            m_racesPlayed = pdPlayerProgress.RacesPlayed;
            m_mpRacesPlayed = pdPlayerProgress.MPRacesPlayed;
        }
        else 
        {
            // Defaults for a fresh player: tier index 0, the "regullar" event, zero timestamps and
            // a personal best of 10000.
            m_lastEvent = new PlayerData.LastTierEvent(0, "regullar", 0, 0);
            m_lastLoosedBossFight = new PlayerData.LastBossFightData(0, 0);
            m_personalBest = new PlayerData._PersonalBest(10000f);
            m_otherEvents = new PlayerData.OtherEvents();
            m_racesPlayed = 0;
            m_mpRacesPlayed = 0;
        }
    }
    
    public PlayerData.PlayerProgress GetDataToSave()
    {
        // Every event of every tier is written, whether or not it has progress.
        PlayerData.PlayerProgress result = new PlayerData.PlayerProgress();
        result.TierEvents = new List<PlayerData.TierEvent>();
        
        foreach (var tier in m_tiers) foreach (var tierEvent in tier.TierEvents) 
        {
            var tEvent = tierEvent.GetDataToSave();
            result.TierEvents.Add(tEvent);
        }

        // The same objects, not copies, go into the save.
        result.LastEvent = m_lastEvent;
        result.LastBossFight = m_lastLoosedBossFight;
        result.PersonalBest = m_personalBest;
        result._OtherEvents = m_otherEvents;
        result.RacesPlayed = m_racesPlayed;
        result.MPRacesPlayed = m_mpRacesPlayed;
        
        return result;
    }

    public TierEvent CreateTierEvent(
            GlobalSettingsData.Tier gsTier
        ,   GlobalSettingsData.Event gsTierEvent
        ,   PlayerData.TierEvent pdTierEvent
        ,   List<GlobalSettingsData.Obstacle> obstacles)
    {
        // An event with no saved entry starts with zero races.
        int racesCompleted = 0;
        if (pdTierEvent != null)
        {
            racesCompleted = pdTierEvent.RacesFinished;
        }

        if (gsTierEvent.Type == "daily")
        {
            long timestamp = 0;
            long timestampWon = 0;
            int inRow = 0;
            if (pdTierEvent != null)
            {
                string tsStr = pdTierEvent.GetParam("ride_timestamp");
                // A missing or unparsable value leaves 0, since TryParse writes 0 on failure.
                if (tsStr != null) long.TryParse(tsStr, out timestamp);

                string tswStr = pdTierEvent.GetParam("ride_won_timestamp");
                if (tswStr != null) long.TryParse(tswStr, out timestampWon);

                string inRowStr = pdTierEvent.GetParam("days_in_a_row");
                if (inRowStr != null) int.TryParse(inRowStr, out inRow);
            } 
            return new DailyBattleTierEvent(this, gsTier.Type, gsTierEvent.Type, racesCompleted, obstacles, timestamp, timestampWon, inRow);
        }
        else if (gsTierEvent.Type == "ladder")
        {
            return new LadderTierEvent(this, gsTier.Type, gsTierEvent.Type, racesCompleted, obstacles);
        }
        else if (gsTierEvent.Type == "boss")
        {
            return new BossTierEvent(this, gsTier.Type, gsTierEvent.Type, racesCompleted, obstacles);
        }
        else if (gsTierEvent.Type == "regullar")
        {
            return new RegullarTierEvent(this, gsTier.Type, gsTierEvent.Type, racesCompleted, obstacles);
        }
        // Any event type outside the four handled strings stops initialization with an exception.
        throw new System.Exception(string.Format("Unknow tier event info {0}/{1}"
            , gsTier.Type
            , gsTierEvent.Type)
        );
    }

    public Tier GetTier(string tierType)
    {
        foreach (Tier tier in m_tiers)
        {
            if (tier.TierType == tierType)
            {
                return tier;
            }
        }
        return null;
    }

    public TierEvent GetTierEvent(string tierType, string tierEventType)
    {
        Tier tier = GetTier(tierType);
        // An unknown tier type gives a null tier, so this call throws NullReferenceException.
        return tier.GetTierEvent(tierEventType);
    }

    public TierEvent GetTierEvent(int tierIndex, string tierEventType)
    {
        // Only the upper bound is checked here; a negative index reaches the list indexer, which
        // throws ArgumentOutOfRangeException.
        if (tierIndex >= m_tiers.Count)
        {
            throw new System.IndexOutOfRangeException();
        }

        Tier tier = m_tiers[tierIndex];
        return tier.GetTierEvent(tierEventType);
    }

    /// <summary>
    /// Sums RacesCompleted over events the predicate accepts, e.g. a ladder with 4 and a boss with
    /// 1 give 5 for an always-true predicate.
    /// </summary>
    public int GetRacesCompleted(Predicate<TierEvent> predicate)
    {
        int result = 0;
        foreach (Tier tier in m_tiers)
        {
            foreach (TierEvent te in tier.TierEvents)
            {
                if (predicate(te))
                {
                    result += te.RacesCompleted;
                }
            }
        }
        return result;
    }

    public int GetRacesStarted(Predicate<TierEvent> predicate)
    {
        int result = 0;
        foreach (Tier tier in m_tiers)
        {
            foreach (TierEvent te in tier.TierEvents)
            {
                if (predicate(te))
                {
                    result += te.RacesStarted;
                }
            }
        }
        return result;
    }
    
    public int GetTotalRacesCompleted()
    {
        return GetRacesCompleted(t => { return true; });
    }

    public int GetDailyRacesCount()
    {
        // Counts races started, not completed, across daily events.
        return GetRacesStarted(t => { return t.TierEventType == "daily"; });
    }

    // daily battle race dates

    public bool ShouldResetDaily()
    {
        foreach (var db in m_dailyBattles)
        {
            // One daily event reporting more than zero days since its last race is enough to reset
            // all of them.
            if (db.GetDaysSinceLastRace(0) > 0) 
            { 
                return true;
            }
        }

        return false;
    }

    public void ResetDailyRaces()
    {
        foreach (var db in m_dailyBattles)
        {
            db.ResetRacesCompleted();
        }
    }

    public void NotifyTierEventProgress(TierEvent tierEvent)
    {
    }
}
