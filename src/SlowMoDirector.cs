/*
 * Decides when to trigger slow motion in a race. Scored events add their configured score plus
 * weighted conditional bonuses to a running score, which decays by 3 per second in Update. When
 * the score reaches 1 it requests a slowmo, resets and counts it. After one slowmo, only the
 * lastJump event can still add score. Both lookup tables are loaded from GlobalSettings in Start,
 * so notifications must not arrive before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowMoDirector : MonoBehaviour
{
    private const float m_scoreThreshold = 1;

    public SlowmoManager m_slowMoManager;

    private float m_score = 0;
    private int m_amountOfSlowMos = 0;

    /// <summary>
    /// Weight per condition; a condition missing from the table contributes nothing.
    /// </summary>
    private Dictionary<SlowMoConditionalBonus, float> m_bonuses;
    /// <summary>
    /// Score per event; every event passed to NotifySlowMoScoredEvent needs an entry, or the lookup
    /// throws.
    /// </summary>
    private Dictionary<SlowMoScoredEvent, float> m_scores;
    private float m_coolDown = 3f;
    private int m_maxSlowMoCount = 1;
    private SlowMoConditionalBonuses m_conditionalBonuses = new SlowMoConditionalBonuses();

    public SlowMoConditionalBonuses conditionalBonuses
    {
        get
        {
            return m_conditionalBonuses;
        }
    }

    public enum SlowMoScoredEvent
    {
        lastJump = 0,
        regularJump,
        overtakenOpponent
    }

    public enum SlowMoConditionalBonus
    {
        playerToOpponentDistance = 0,
        playerSpeed,
        playerUsingBoost
    }

    /// <summary>
    /// Holds the current strength of each condition, every value clamped to 0..1 by its setter.
    /// </summary>
    public class SlowMoConditionalBonuses
    {
        private float m_playerToOpponentDistance = 0;
        private float m_playerSpeed = 0;
        private float m_playerUsingBosst = 0;
        
        public float playerToOpponentDistance
        {
            get
            {
                return m_playerToOpponentDistance;
            }
            set
            {
                m_playerToOpponentDistance = Mathf.Clamp(value, 0, 1);
            }
        }

        public float playerSpeed
        {
            get
            {
                return m_playerSpeed;
            }
            set
            {
                m_playerSpeed = Mathf.Clamp(value, 0, 1);
            }
        }

        public float playerUsingBoost
        {
            get
            {
                return m_playerUsingBosst;
            }
            set
            {
                m_playerUsingBosst = Mathf.Clamp(value, 0, 1);
            }
        }

        /// <summary>
        /// Weighted sum over the conditions present in the table, e.g. a playerSpeed weight of 0.5
        /// at speed 0.8 adds 0.4.
        /// </summary>
        public float GetFullBonuses(Dictionary<SlowMoConditionalBonus, float> bonuses)
        {
            float retVal = bonuses.ContainsKey(SlowMoConditionalBonus.playerSpeed) ? bonuses[SlowMoConditionalBonus.playerSpeed] * m_playerSpeed : 0f;
            retVal += bonuses.ContainsKey(SlowMoConditionalBonus.playerToOpponentDistance) ? bonuses[SlowMoConditionalBonus.playerToOpponentDistance] * m_playerToOpponentDistance : 0f;
            retVal += bonuses.ContainsKey(SlowMoConditionalBonus.playerUsingBoost) ? bonuses[SlowMoConditionalBonus.playerUsingBoost] * m_playerUsingBosst : 0f;
            return retVal;
        }
    }

    public void NotifySlowMoScoredEvent(SlowMoScoredEvent eventName)
    {
        NotifySlowMoScoredEvent(eventName, 1);
    }

    public void NotifySlowMoScoredEvent(SlowMoScoredEvent eventName, float multiplier)
    {
        // lastJump bypasses the slowmo limit; every other event counts only while fewer than
        // m_maxSlowMoCount slowmos have fired.
        IncreaseScore(m_scores[eventName] * multiplier, eventName == SlowMoScoredEvent.lastJump);
    }

    private void IncreaseScore(float value, bool ignoreSlowMoCount)
    {
        if (ignoreSlowMoCount)
        {
            IncreaseScore(value);
        }
        else if(m_amountOfSlowMos < m_maxSlowMoCount)
        {
            IncreaseScore(value);
        }
    }

    private void IncreaseScore(float value)
    {
        // Bonuses are added on every event, e.g. an event score of 0.6 plus 0.4 in bonuses reaches
        // the threshold of 1 at once.
        float calculatedValue = value + m_conditionalBonuses.GetFullBonuses(m_bonuses);

        m_score += calculatedValue;
        if (m_score >= m_scoreThreshold)
        {
            m_slowMoManager.RequestSlowmo(1, 3, 0.3f);
            // The score restarts at zero after each triggered slowmo, so any surplus over the
            // threshold is dropped.
            m_score = 0;
            m_amountOfSlowMos++;
        }
    }

    private void Start()
    {
        m_bonuses = GlobalSettings.Instance.GetSlowMoBonuses();
        m_scores = GlobalSettings.Instance.GetSlowMoScores();
    }

    private void Update()
    {
        // The upper bound is the current score, so decay never raises it; e.g. 0.5 with a 0.1 s
        // frame falls to 0.2, and it stops at 0.
        m_score = Mathf.Clamp(m_score - Time.deltaTime * m_coolDown, 0, m_score);
    }
}
