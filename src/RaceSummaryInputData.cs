/*
 * Holds the results of the last race in static fields shared across the game: the reward parts,
 * opponent details, distances, and both racers' statistics and engines. The reward total is summed
 * on each read. The win check compares the two racers' times.
 */
using UnityEngine;

public class RaceSummaryInputData
{
    public static int m_racePrize = 0;
    public static int m_perfectStartReward;
    public static int m_perfectGearsReward;
    public static int m_goodGearReward;
    public static int m_attachmentBonus;
    /// <summary>
    /// Recomputed on every read from the five reward parts, so it always matches them. For example,
    /// a prize of 100 plus a perfect-start reward of 20 gives 120 when the other parts are zero.
    /// </summary>
    public static int m_totalReward
    {
        get
        {
            return m_racePrize + m_perfectGearsReward + m_perfectStartReward + m_goodGearReward + m_attachmentBonus;
        }
    }
    public static string m_opponentAnimalType;
    public static int m_opponentAnimalColorOption;
    public static float m_loserDistance;
    public static float m_trackLength;
    public static RaceStatistics m_playerStatistics;
    public static RaceStatistics m_opponentStatistics;
    public static MathAnimalEngine m_playerEngine;
    public static MathAnimalEngine m_opponentEngine;
    public static bool m_usedBoost;
    public static bool m_isNewPersonalBest;

    public static void ResetStatistics()
    {
        m_playerStatistics.Reset();
        m_opponentStatistics.Reset();
    }

    /// <summary>
    /// Clears both statistics objects, the five rewards and the boost flag. Opponent details,
    /// distances, engines and the personal-best flag keep their values.
    /// </summary>
    public static void ResetAll()
    {
        ResetStatistics();

        m_racePrize = 0;
        m_perfectGearsReward = 0;
        m_perfectStartReward = 0;
        m_goodGearReward = 0;
        m_attachmentBonus = 0;
        m_usedBoost = false;
    }

    public static bool ShowRewardBox
    {
        get { return PlayerWon; }
    }

    public static bool PlayerWon
    {
        // A tie in time counts as a win for the player.
        get { return m_playerStatistics.m_time <= m_opponentStatistics.m_time; }
    }
}
