/*
 * Runs a tournament ladder whose opponents are faced in a fixed order, indexed by the number of
 * races completed. Only animals from the tier's own level may enter. Completing a race reports
 * tournament progress to analytics before the base class records it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LadderTierEvent : TierEvent
{
    public LadderTierEvent(PlayerProgress playerProgress, string tierType, string tierEventType, int racesCompleted, List<GlobalSettingsData.Obstacle> obstacles)
        : base(playerProgress, tierType, tierEventType, racesCompleted, obstacles)
    {

    }

    public override GlobalSettingsData.Opponent GetCurrentOpponent(object data)
    {
        // Once every listed opponent has been beaten, asking for another one throws instead of
        // wrapping around.
        if (m_racesCompleted >= m_gsTierEvent.Opponents.Count)
        {
            throw new Exception("Out of bounds");
        }
        return m_gsTierEvent.Opponents[m_racesCompleted];
    }

    public override Availability CheckAvailability(Animal animal)
    {
        Availability available = base.CheckAvailability(animal);
        if (available != Availability.Available)
        {
            return available;
        }

        // The tier check runs only after the base result is Available.
        return animal.TierIndex != m_gsTier.Level ? Availability.AnimalFromDifferentTier : Availability.Available;
    }

    public List<GlobalSettingsData.Opponent> Opponents
    {
        get { return m_gsTierEvent.Opponents; }
    }

    public override void CompleteRace()
    {
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.TournamentProgression(TierEventType.ToString(), RacesCount));
        base.CompleteRace();
    }
}
