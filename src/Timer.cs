/*
 * Lazily created, scene-persistent helper that calls a callback with user data after a delay.
 * Instance makes the Timer object on first use. Each StartTimer call runs its own coroutine, so
 * several timers can overlap, and a null callback just lets the wait end.
 */
using UnityEngine;
using System;
using System.Collections;

public class Timer : MonoBehaviour 
{
    static Timer m_instance;

    public static Timer Instance()
    {
        if (m_instance == null)
        {
            GameObject timerObject = new GameObject("Timer", typeof(Timer));
            DontDestroyOnLoad(timerObject);
            m_instance = timerObject.GetComponent<Timer>();
        }
        
        return m_instance;
    }
    
    #region Public Methods
    
    public void StartTimer(float seconds, Action<object> callback, object userData)
    {   
        StartCoroutine(TimerCoroutine(seconds, callback, userData));
    }

    private IEnumerator TimerCoroutine(float seconds, Action<object> callback, object userData)
    {
        yield return new WaitForSeconds(seconds);   
        if (callback != null) callback(userData);
    }

    #endregion
}
