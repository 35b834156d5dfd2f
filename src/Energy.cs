/*
 * Holds a player's energy count, capped at 10, with a tick timestamp from which timed restoration
 * is measured and a counter of ads that can be watched for energy. Decrease and Increase both go
 * through SetValue, which starts the restore timer when it is unset, clears it on reaching the cap
 * and reports the old and new value to the player. UpdateRestore takes a current tick time and
 * turns whole elapsed cooldown periods into energy. TimeUntilRestore and TimeUntilFullRestore read
 * the same timestamp to report remaining waits.
 */
using UnityEngine;
using System;

public class Energy
{
    /// <summary>
    /// Upper bound used by the clamp in Increase, by SetValue to clear the timer and by
    /// TimeUntilFullRestore.
    /// </summary>
    private static readonly int MaxEnergy = 10;

    private bool m_freeRefillUsed;
    public bool FreeRefillUsed
    {
        get { return m_freeRefillUsed; }
        set { m_freeRefillUsed = value; }
    }

    private bool m_hustledToLoginForFood;
    public bool HustledToLoginForFood
    {
        get { return m_hustledToLoginForFood; }
        set { m_hustledToLoginForFood = value; }
    }

    private int m_value;
    public int Value
    {
        get { return m_value; }
    }
    
    private long m_restoreStartTime;
    public long RestoreStartTime
    {
        get { return m_restoreStartTime; }
    }

    private long m_adForEnergyUsedTime;
    /// <summary>
    /// DateTime.MinValue.Ticks in the timestamp means no ad has been recorded since the last reset.
    /// </summary>
    private int m_adsForEnergyLeft;
    
    public int AdsForEnergyLeft
    {
        get { return m_adsForEnergyLeft; }
        // Stamps the time only if none is recorded yet, so the stamp keeps the first use after a
        // reset.
        set 
        {
            SetAdsRestoreTime();
            m_adsForEnergyLeft = value;
        }
    }

    public long AdsForEnergyUsedTime
    {
        get { return m_adForEnergyUsedTime; }
    }

    public Energy(int v)
    {
        // A restore start time of 0 means no timer is running; the first value change starts one.
        m_value = v;
        m_restoreStartTime = 0;
    }

    public Energy(PlayerData.Energy pdEnergy)
    {
        m_freeRefillUsed = pdEnergy.FreeRefillUsed;
        m_hustledToLoginForFood = pdEnergy.HustledToLoginForFood;
        m_value = pdEnergy.Value;
        m_restoreStartTime = pdEnergy.RestoreStartTime;
        m_adForEnergyUsedTime = pdEnergy.AdForEnergyUsedTime;
        m_adsForEnergyLeft = pdEnergy.AdsForEnergyLeft;
    }

    public void Decrease(int v)
    {
        // A request larger than the balance is dropped entirely and the caller is not told; value
        // 2, Decrease(3) leaves 2.
        if (m_value < v)
        {
            return;
        }
        SetValue(m_value - v);
    }

    public void Increase(int v)
    {
        if (m_value == MaxEnergy)
        {
            return;
        }
        // For example, value 8 plus 5 is clamped to 10.
        SetValue(Mathf.Clamp(m_value + v, 0, MaxEnergy));
    }

    private void SetValue(int v)
    {
        if (m_value == v)
        {
            return;
        }

        // The timer starts on the first change after it was cleared, and reaching the cap clears
        // it again; going from 9 to 10 therefore leaves it at 0.
        if (m_restoreStartTime == 0)
        {
            m_restoreStartTime = DateTime.Now.Ticks;
        }
        if (v == MaxEnergy)
        {
            m_restoreStartTime = 0;
        }

        int energy = m_value;
        m_value = v;
        Player.Instance.NotifyEnergyChanged(energy, m_value);
    }

    public TimeSpan TimeUntilRestore()
    {
        // With an unset timer (0) the elapsed time is huge and the result is zero; with a 300 s
        // cooldown and 120 s elapsed it is 180 s.
        TimeSpan timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - m_restoreStartTime);
        float secondsUntilNextRestore = GlobalSettings.Instance.EnergyRestoreCooldown - (float)timeSpan.TotalSeconds;
        if (secondsUntilNextRestore <= 0)
        {
            return TimeSpan.Zero;
        }
        return TimeSpan.FromSeconds(secondsUntilNextRestore);
    }

    public TimeSpan TimeUntilFullRestore()
    {
        TimeSpan timeUntilRestore = TimeUntilRestore();
        // At 9 or more energy, only the one pending restore remains.
        if (timeUntilRestore == TimeSpan.Zero || Value >= MaxEnergy - 1)
        {
            return timeUntilRestore;
        }

        // Adds one full cooldown per further missing point; at value 6 with 100 s pending and a
        // 300 s cooldown: 100 + 3 × 300 = 1000 s.
        timeUntilRestore = timeUntilRestore.Add(TimeSpan.FromSeconds((MaxEnergy - Value - 1) * GlobalSettings.Instance.EnergyRestoreCooldown));
        return timeUntilRestore;
    }

    private void SetAdsRestoreTime()
    {
        if (m_adForEnergyUsedTime == DateTime.MinValue.Ticks)
        {
            m_adForEnergyUsedTime = DateTime.Now.Ticks;
        }
    }

    public void UpdateAdsRestore()
    {
        // Reset is two-step: a change of calendar day clears the stamp, and a later call refills
        // the counter to 5.
        if (m_adForEnergyUsedTime > DateTime.MinValue.Ticks)
        {
            TimeSpan timeSpanNow = TimeSpan.FromTicks(DateTime.Now.Ticks);
            // TimeSpan.Days on raw ticks counts whole days since the epoch of DateTime, so it
            // differs whenever the day changes.
            if (TimeSpan.FromTicks(m_adForEnergyUsedTime).Days != timeSpanNow.Days)
            {
                m_adForEnergyUsedTime = DateTime.MinValue.Ticks;
            }
        }
        else
        {
            m_adsForEnergyLeft = 5;
        }
    }

    public void UpdateRestore(long time)
    {
        // At the cap with no timer there is nothing to restore; below the cap a missing timer
        // starts now.
        if (m_restoreStartTime == 0 && Value != MaxEnergy)
        {
            m_restoreStartTime = DateTime.Now.Ticks;
        }
        else if (m_restoreStartTime == 0)
        {
            return;
        }

        if (time < m_restoreStartTime)
        {
            //this might happen if the time setting is messed around
            return;
        }

        TimeSpan timeSpan = TimeSpan.FromTicks(time - m_restoreStartTime);
        if ((float)timeSpan.TotalSeconds >= GlobalSettings.Instance.EnergyRestoreCooldown)
        {
            // Clearing first lets SetValue, called through Increase, restart the timer from now.
            // The fractional leftover is dropped: with a 300 s cooldown and 750 s elapsed, 2.5
            // becomes 2 points.
            m_restoreStartTime = 0;
            float energyToRestore = (float)timeSpan.TotalSeconds / GlobalSettings.Instance.EnergyRestoreCooldown;
            int intEnergyToRestore = (int)energyToRestore;
            
            Increase(intEnergyToRestore);
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(intEnergyToRestore, AnalyticsEvent.ResourceEvent.ENERGY_CURRENCY, "restoreOverTime"));
        }
    }
}
