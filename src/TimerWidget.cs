/*
 * Counts down to a target time (local DateTime.Now, as the daily event's times are). While running
 * it raises OnProgressUpdated every frame; at the target it stops and raises OnTargetTimeReached
 * once. Driven from Update, so stopping it also works while its panel is inactive.
 */
using System;
using UnityEngine;

public class TimerWidget : MonoBehaviour
{
    public event EventHandler OnProgressUpdated;
    public event EventHandler OnTargetTimeReached;

    private DateTime m_targetTime;
    private bool m_isRunning;

    public bool IsRunning
    {
        get { return m_isRunning; }
    }

    public TimeSpan Left
    {
        get { return m_targetTime - DateTime.Now; }
    }

    public void StartTimer(DateTime to)
    {
        StartTimer(to, DateTime.Now);
    }

    /// <summary>
    /// The start time only marks where the countdown began; the widget shows the time left.
    /// </summary>
    public void StartTimer(DateTime to, DateTime from)
    {
        m_targetTime = to;
        m_isRunning = true;
    }

    public void StopTimer()
    {
        m_isRunning = false;
    }

    private void Update()
    {
        if (!m_isRunning)
        {
            return;
        }

        if (DateTime.Now >= m_targetTime)
        {
            m_isRunning = false;
            if (OnTargetTimeReached != null)
            {
                OnTargetTimeReached(this);
            }
            return;
        }

        if (OnProgressUpdated != null)
        {
            OnProgressUpdated(this);
        }
    }
}
