/*
 * Runs a start countdown: StartCountdown launches two coroutines, one lowering CountdownSeconds by
 * frame time and one showing m_sprite3, m_sprite2, m_sprite1 and then the go sprite for one second
 * each. Stop halts both and hides all four sprites, as Start does at launch. OnCountdownFinished
 * is raised from the go sprite's AnimationFinished event, not from the timer.
 */
using UnityEngine;
using System;
using System.Collections;


public class CountdownBehaviour : MonoBehaviour
{
    public CountDownAnimation m_sprite1;
    public CountDownAnimation m_sprite2;
    public CountDownAnimation m_sprite3;
    public CountDownAnimation m_spriteGo;
    public GameObject m_countPanel;
        
    public event EventHandler<object> OnCountdownFinished;

    /// <summary>
    /// Overwritten by StartCountdown and then lowered every frame with no floor, so it goes
    /// negative and keeps falling until Stop is called.
    /// </summary>
    private float m_countdownSeconds = 3.0f;
    /// <summary>
    /// Keeps the go sprite at one handler across repeated countdowns, so each finish raises
    /// OnCountdownFinished once.
    /// </summary>
    private bool m_goHandlerAdded = false;

    public float CountdownSeconds
    {
        get { return m_countdownSeconds; }
    }

    void Start ()
    {
        m_sprite1.gameObject.SetActive (false);
        m_sprite2.gameObject.SetActive (false);
        m_sprite3.gameObject.SetActive (false);
        m_spriteGo.gameObject.SetActive (false);
    }

    /// <summary>
    /// Starts the countdown.
    /// </summary>
    /// <param name="countdownSeconds">Countdown seconds.</param>
    public void StartCountdown (float countdownSeconds)
    {
        // Example: 3 seconds plus a 1.5-second CountDown clip stores 4.5, which TimeCoroutine then
        // counts down.
        m_countdownSeconds = countdownSeconds + m_spriteGo.animation["CountDown"].length;
        // Started by name because StopCoroutine with a string, as Stop uses, only stops coroutines
        // started that way.
        StartCoroutine ("TimeCoroutine");
        StartCoroutine ("CountdownCoroutine");
    }

    public void Stop()
    {
        StopCoroutine ("TimeCoroutine");
        StopCoroutine ("CountdownCoroutine");
        
        m_sprite1.gameObject.SetActive (false);
        m_sprite2.gameObject.SetActive (false);
        m_sprite3.gameObject.SetActive (false);
        m_spriteGo.gameObject.SetActive (false);
    }

    private IEnumerator TimeCoroutine ()
    {
        while (true)
        {
            m_countdownSeconds -= Time.deltaTime;
            yield return null;
        }
    }
    
    private IEnumerator CountdownCoroutine ()
    {
        // CountDown.
        m_sprite3.gameObject.SetActive (true);
        yield return new WaitForSeconds (1.0f);

        m_sprite3.gameObject.SetActive (false);
        m_sprite2.gameObject.SetActive (true);
        yield return new WaitForSeconds (1.0f);

        m_sprite2.gameObject.SetActive (false);
        m_sprite1.gameObject.SetActive (true);
        yield return new WaitForSeconds (1.0f);

        m_sprite1.gameObject.SetActive (false);

        // Reassigned on each run so the go sprite plays the go sound rather than its default
        // countdown sound.
        m_spriteGo.soundOnAnimationFinished = AudioManager.Sounds.CountdownGo;
        m_spriteGo.gameObject.SetActive (true);
        if (!m_goHandlerAdded)
        {
            m_goHandlerAdded = true;
            m_spriteGo.AnimationFinished += (sender) => 
            {     
                if (OnCountdownFinished != null)
                {
                    OnCountdownFinished.Invoke(this, null);
                }
            };
        }

        yield return new WaitForSeconds (1.0f);
        m_spriteGo.gameObject.SetActive (false);
    }
}
