/*
 * Boss tier event whose opponents are fought in order, indexed by races completed, and which
 * admits only animals from the boss's tier.
 */
using System;
using System.Collections.Generic;

// boss fight tier
public class BossTierEvent : TierEvent 
{
    public BossTierEvent(PlayerProgress playerProgress, string tierType, string tierEventType, int racesCompleted, List<GlobalSettingsData.Obstacle> obstacles)
        : base(playerProgress, tierType, tierEventType, racesCompleted, obstacles) 
    {
    }

    public override GlobalSettingsData.Opponent GetCurrentOpponent(object data) 
    {
        // Once every listed opponent is beaten, e.g. 3 races completed with 3 opponents, asking
        // for the next one throws.
        if (m_racesCompleted >= m_gsTierEvent.Opponents.Count)
        {
            throw new System.Exception("Out of bounds");
        }
        return m_gsTierEvent.Opponents[m_racesCompleted];
    }

    public override Availability CheckAvailability(Animal animal)
    {
        // Only a base result of Available is narrowed by the tier check; any other base result is
        // returned as it is.
        if (base.CheckAvailability(animal) == Availability.Available)
        {
            return animal.TierIndex == m_gsTier.Level ? 
                Availability.Available 
                : 
                Availability.AnimalFromDifferentTier;
        }
        return base.CheckAvailability(animal);
    }
}
