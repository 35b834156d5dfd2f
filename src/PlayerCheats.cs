using UnityEngine;

/// <summary>
/// Test switches stored with the player's saved data. For example, this class holds the switch that
/// unlocks all race tiers, so the whole game flow can be tested without winning the races first.
/// </summary>
public class PlayerCheats
{
    private bool m_unlockAllTiers;

    public PlayerCheats()
    {
    }

    public PlayerCheats(bool unlockAllTiers)
    {
        m_unlockAllTiers = unlockAllTiers;
    }

    public bool UnlockAllTiers
    {
        get { return m_unlockAllTiers; }
        set
        {
            m_unlockAllTiers = value;

            if (value)
            {
                Debug.Log("Unlock all tiers cheat turned on");
            }
        }
    }

    public void Reset()
    {
        m_unlockAllTiers = false;
    }
}
