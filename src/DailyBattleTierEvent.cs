/*
 * Runs a once-a-day battle event. It builds a single opponent from a random animal, seeded by the
 * day of year and the races done, and scales that opponent's engine by the daily multiplier.
 * OnStartRace stamps the start time in ticks, and that stamp drives both the cooldown check and
 * the days-since-last-race count. CompleteRace adds one to the streak and stamps the win time,
 * which IsWonToday and IsCompleted compare against today. ResetRacesCompleted clears the streak
 * once more than one calendar day has passed since the last start. TrackType reads the tier index
 * stored by the last GetCurrentOpponent call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyBattleTierEvent : TierEvent
{
    /// <summary>
    /// Used by CooldownMinutes whenever the configured cooldown is 0.
    /// </summary>
    const int DEFAULT_DAILY_COOLDOWN_MINUTES = 60;

    /// <summary>
    /// Holds the ticks of DateTime.Now at the last race start. A value of 0 means no start is
    /// recorded: GetDaysSinceLastRace then returns 0, and CheckAvailability applies no time-based
    /// cooldown.
    /// </summary>
    long m_rideStartedTimestamp;
    long m_rideWonTimestamp;
    int m_daysInARow;

    /// <summary>
    /// Stays 0 until GetCurrentOpponent runs, and TrackType maps 0 to Desert.
    /// </summary>
    int m_lastRandomAnimalTierIndex;


    public DailyBattleTierEvent(PlayerProgress playerProgress, string tierType, string tierEventType, int racesCompleted, List<GlobalSettingsData.Obstacle> obstacles, long rideStartedTimestamp, long rideWonTimestamp, int daysInARow)
        : base(playerProgress, tierType, tierEventType, racesCompleted, obstacles)
    {
        m_rideStartedTimestamp = rideStartedTimestamp;
        m_rideWonTimestamp = rideWonTimestamp;
        m_daysInARow = daysInARow;
    }

    public int DaysInARow { get { return m_daysInARow; } }

    public long LastRideStartedTimestamp { get { return m_rideStartedTimestamp; } }

    public long LastRideWonTimestamp { get { return m_rideWonTimestamp; } }   

    /// <summary>
    /// A daily battle always counts as a single race.
    /// </summary>
    public override int RacesCount
    {
        get { return 1; }
    }

    public bool IsWonToday()
    {
        // The win time is cut to midnight, so a win at any hour today equals DateTime.Today. A
        // zero timestamp becomes the minimum DateTime and never matches.
        DateTime rideDay = new DateTime(LastRideWonTimestamp);
        rideDay = new DateTime(rideDay.Year, rideDay.Month, rideDay.Day);  // one day = 00:00:00 ticks
        DateTime today = DateTime.Today;
        return rideDay == today;
    }

    public override bool IsCompleted()
    {
        return IsWonToday();
    }

    public override void OnStartRace()
    {
        // The start is stamped before base.OnStartRace, so the cooldown in CheckAvailability
        // counts from this start.
        m_rideStartedTimestamp = (DateTime.Now).Ticks;
        base.OnStartRace();
    }

    public override void CompleteRace()
    {        
        // The streak grows with each win and only drops back to 0 in ResetRacesCompleted.
        ++m_daysInARow;
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.DailyProgression(m_daysInARow));
        m_rideWonTimestamp = (DateTime.Now).Ticks;
        base.CompleteRace();
    }

    public override TrackType TrackType
    {
        get
        {            
            // Tier indexes 1 to 3 choose a track, and any other value, including the unset 0,
            // gives Desert.
            switch (m_lastRandomAnimalTierIndex)
            {
                case 1:
                    return global::TrackType.Desert;
                case 2:
                    return global::TrackType.Jungle;
                case 3:
                    return global::TrackType.Ice;
                default:
                    return global::TrackType.Desert;
            }
        }
    }

    public override GlobalSettingsData.Opponent GetCurrentOpponent(object data)
    {
        Debug.Log("=================== Daily Battle Multiplier: " + m_gsTierEvent.DailySettings.OpponentEngineMultiplier);

        // Generate consistent animal using current day number and number of daily battles have been done since reset time
        UnityEngine.Random.seed = (DateTime.Now.DayOfYear + (m_racesCompleted * 10));
        // The seed set just above makes every call on the same day with the same race count pick
        // the same animal. For example, day 45 with 2 races done seeds 65.
        GlobalSettingsData.Animal animal = GameUtils.GetRandomAnimal();
        // Reseeding from the clock keeps later random calls, including the colour choice below,
        // from repeating the daily seed.
        UnityEngine.Random.seed = (int)(DateTime.Now.Ticks);

        GlobalSettingsDataXML.Opponent opponent = new GlobalSettingsDataXML.Opponent();
        opponent.AnimalName = animal.Name;
        opponent.AnimalType = animal.Type;
        opponent.ColorOptionIndex = GameUtils.GetRandomColoOptionIndex(animal);
        opponent.RandomColorOptionIndex = false;

        opponent.EngineParamsXml = new GlobalSettingsDataXML.EngineParams();
        opponent.EngineParamsXml.NerfFactor = 1f;
        // Each engine value is the animal's base value times OpponentEngineMultiplier. For
        // example, a base SpeedParam of 10 with a multiplier of 1.2 gives 12.
        opponent.EngineParamsXml.AccParam = animal.EngineParams.AccParam * m_gsTierEvent.DailySettings.OpponentEngineMultiplier;
        opponent.EngineParamsXml.SpeedParam = animal.EngineParams.SpeedParam * m_gsTierEvent.DailySettings.OpponentEngineMultiplier;
        opponent.EngineParamsXml.BoostAccBonus = animal.EngineParams.BoostAccBonus * m_gsTierEvent.DailySettings.OpponentEngineMultiplier;
        opponent.EngineParamsXml.BoostSpeedBonus = animal.EngineParams.BoostSpeedBonus * m_gsTierEvent.DailySettings.OpponentEngineMultiplier;
        opponent.EngineParamsXml.BoostTime = animal.EngineParams.BoostTime * m_gsTierEvent.DailySettings.OpponentEngineMultiplier;

        opponent.Experience = m_gsTierEvent.DailySettings.Experience;
        opponent.ExperienceDefeat = m_gsTierEvent.DailySettings.ExperienceDefeat;
        opponent.EnergyCost = m_gsTierEvent.DailySettings.Energy;
        // The reward uses the current streak with no day offset.
        opponent.Reward = GetReward(null);

        opponent.AiXml = new GlobalSettingsDataXML.Ai();
        opponent.Ai.GearProbability = m_gsTierEvent.DailySettings.OpponentJumpProbability;

        // Stored so that TrackType matches the animal that was just picked.
        m_lastRandomAnimalTierIndex = animal.TierIndex;

        return opponent;
    }

    public void RefreshRacesCompleted()
    {
        // The check and the reset both belong to PlayerProgress; this method only passes the call
        // on when a reset is due.
        if (m_playerProgress.ShouldResetDaily())
        {
            Debug.Log("Resetting daily races");
            m_playerProgress.ResetDailyRaces();
        }
    }

    public void ResetRacesCompleted()
    {
        // A gap of exactly one day keeps the streak. If the last start was on day 10 and today is
        // day 12, GetDaysSinceLastRace returns 2 and the streak becomes 0.
        m_racesCompleted = 0;
        // If player was not an active user, set his "days in a row" to 0
        if ((m_daysInARow > 0) && (GetDaysSinceLastRace()) > 1)
        {
            Debug.Log("Daily battle - \'days in a row\' reseted");
            m_daysInARow = 0;
        }
    }

    public int GetDaysSinceLastRace(long nowTicks = 0)
    {
        // Passing 0 means "now", while callers may pass other tick values.
        if (nowTicks == 0)
        {
            nowTicks = (DateTime.Now).Ticks;
        }

        // When no start is recorded, the result is 0 days.
        if (m_rideStartedTimestamp == 0)
        {
            return 0;
        }

        // Both ends are cut to midnight, so the result counts calendar-day boundaries and not
        // 24-hour spans. A start at 23:50 with now at 00:10 the next day gives 1.
        DateTime lastRide = new DateTime(m_rideStartedTimestamp);
        lastRide = new DateTime(lastRide.Year, lastRide.Month, lastRide.Day);  // one day = 00:00:00 ticks
        DateTime now = new DateTime(nowTicks);
        now = new DateTime(now.Year, now.Month, now.Day);  // one day = 00:00:00 ticks
        return (int)((now - lastRide).TotalDays);
    }
        
    public override PlayerData.TierEvent GetDataToSave()
    {
        PlayerData.TierEvent data = base.GetDataToSave();        
        // The timestamps are saved as tick strings alongside the base class's parameters.
        data.AddParam("ride_timestamp", m_rideStartedTimestamp.ToString());
        data.AddParam("ride_won_timestamp", m_rideWonTimestamp.ToString());
        data.AddParam("days_in_a_row", m_daysInARow.ToString());
        return data;
    }

    public override int GetReward(object data)
    {
        return GetReward(data, 0);
    }

    public int GetReward(object data, int day_offset)
    {
        // A missing or empty reward table gives a reward of 0 instead of throwing.
        if (m_gsTierEvent.DailySettings == null || m_gsTierEvent.DailySettings.DailyRewards == null || m_gsTierEvent.DailySettings.DailyRewards.Count == 0) 
        {
            Debug.LogWarning("DailyRewards list is null or size zero");
            return 0;
        }

        int daysBonus = 0;
        // One is added when the last start was yesterday and that start was never won, which shows
        // as the win stamp being older than the start stamp.
        if (GetDaysSinceLastRace() == 1 && m_rideWonTimestamp < m_rideStartedTimestamp)
        {
            ++daysBonus;
        }

        // The index is clamped to the last entry. With 5 rewards, a streak of 3, a bonus of 1 and
        // an offset of 2, the index 6 becomes 4.
        int rewardId = Mathf.Min(m_daysInARow + daysBonus + day_offset, m_gsTierEvent.DailySettings.DailyRewards.Count - 1);
        return m_gsTierEvent.DailySettings.DailyRewards[rewardId].Soft;
    }

    int CooldownMinutes
    { 
        get
        {
            // A configured value of 0 means the default cooldown is used.
            int cooldown = m_gsTierEvent.DailySettings.CooldownMinutes;
            if (cooldown == 0)
            {
                cooldown = DEFAULT_DAILY_COOLDOWN_MINUTES;
            }
            return cooldown;
        }
    }

    public DateTime DailyCooldownTime
    {
        get
        {
            // A completed battle unlocks at the next midnight. Otherwise the unlock time is the
            // start plus the cooldown plus one second, so a 10:00 start with a 60-minute cooldown
            // gives 11:00:01.
            if (IsCompleted())
            {
                // Return tomorrow morning
                DateTime t = DateTime.Now.AddDays(1).AddSeconds(1);
                return new DateTime(t.Year, t.Month, t.Day);
            }
            else
            {
                return new DateTime(m_rideStartedTimestamp).AddMinutes(CooldownMinutes).AddSeconds(1);
            }            
        }
    }

    public override TierEvent.Availability CheckAvailability(Animal animal)
    {
        Availability available = base.CheckAvailability(animal);
        // Any base result other than Available or AlreadyCompleted is passed through unchanged.
        if (available != TierEvent.Availability.Available && available != TierEvent.Availability.AlreadyCompleted)
        {
            return available;
        }

        if (available == TierEvent.Availability.AlreadyCompleted)
        {
            available = TierEvent.Availability.DailyCooldown;  // A completed daily battle will always lead to a cooldown
        }
        else if (m_rideStartedTimestamp != 0)
        {
            // The cooldown applies only while the elapsed minutes are at least 0 and below the
            // cooldown. A start stamp in the future gives a negative value, which leaves the event
            // available.
            TimeSpan t = (DateTime.Now) - (new DateTime(m_rideStartedTimestamp));
            double minutes = t.TotalMinutes;
            if (minutes < CooldownMinutes && minutes >= 0)
            {
                Debug.Log("Daily Cooldown, left minutes: " + (CooldownMinutes - t.Minutes));
                available = Availability.DailyCooldown;
            }
        }
        return available;
    }
}
