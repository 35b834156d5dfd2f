/*
 * Runs an open-ended event that never reaches a completed state. Its opponent is picked at random
 * from one of three equal difficulty bands of the opponent list, and RandomizeOpponent sets that
 * pick before GetCurrentOpponent reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RegullarTierEvent : TierEvent
{
    private int m_currentOpponentIndex;

    public RegullarTierEvent(PlayerProgress playerProgress, string tierType, string tierEventType, int racesCompleted, List<GlobalSettingsData.Obstacle> obstacles)
        : base(playerProgress, tierType, tierEventType, racesCompleted, obstacles)
    {

    }

    public override bool IsCompleted()
    {
        return false; // regullar has no "completed" state
    }

    public override GlobalSettingsData.Opponent GetCurrentOpponent(object data)
    {
        // data has to be a boxed int, but its value is not used; the opponent comes from the index
        // stored by RandomizeOpponent.
        if (!(data is int?))
        {
            throw new Exception("no difficulty");
        }

        return m_gsTierEvent.Opponents[m_currentOpponentIndex];
    }

    public void RandomizeOpponent(int difficulty)
    {
        int iOpponentsCount = m_gsTierEvent.Opponents.Count;
        // With 10 opponents, each band holds 3, so difficulty 2 picks index 6, 7 or 8 and the
        // tenth opponent is never chosen.
        int iOpponentsInGradeCount = iOpponentsCount / 3;

        m_currentOpponentIndex = iOpponentsInGradeCount * difficulty + UnityEngine.Random.Range(0, iOpponentsInGradeCount);
    }
}
