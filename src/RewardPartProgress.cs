/*
 * Accumulates progress toward reward parts; subclasses decide what each completed part grants.
 */
using UnityEngine;

public abstract class RewardPartProgress
{
    protected float m_progress;
    protected int m_count;

    protected abstract void ApplyReward();

    public RewardPartProgress(float progress, int count)
    {
        m_progress = progress;
        m_count = count;
    }

    public float progress
    {
        get
        {
            return m_progress;
        }
    }

    public void IncreaseProgress(float inc)
    {
        m_progress += inc;
        // At 1 or more, the reward for the current count is applied before the count increments,
        // and any excess is dropped: 0.8 plus 0.5 grants one part and leaves 0. Every call saves
        // the player.
        if (m_progress >= 1f)
        {
            ApplyReward();
            m_progress = 0f;
            m_count++;
        }
        Player.Instance.Save();
    }

    public int count
    {
        get
        {
            return m_count;
        }
    }
}
