/*
 * Holds one race's time, its bad, ok and perfect obstacle counts and start bonus; Reset zeroes all
 * five.
 */
using UnityEngine;

public struct RaceStatistics
{
    public float m_time;
    public int m_badObstacles;
    public int m_okObstacles;
    public int m_perfectObstacles;
    public float m_startBonus;

    public void Reset()
    {
        m_time = 0.0f;
        m_badObstacles = 0;
        m_okObstacles = 0;
        m_perfectObstacles = 0;
        m_startBonus = 0.0f;
    }
}
