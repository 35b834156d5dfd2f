/*
 * NotifyAnimationStarted plays the stored sound, which is the countdown sound unless replaced
 * through soundOnAnimationFinished; NotifyAnimationFinished logs the object's name and raises
 * AnimationFinished if anything subscribed.
 */
using System;
using UnityEngine;

public class CountDownAnimation : MonoBehaviour
{
    public event EventHandler AnimationFinished;

    private Sound m_sound = AudioManager.Sounds.Countdown;

    public Sound soundOnAnimationFinished 
    {
	    get{ return m_sound;}
	    set{ m_sound = value;}
    }

    void NotifyAnimationStarted ()
    {
        m_sound.Play();
    }

    void NotifyAnimationFinished ()
    {
        Debug.Log (name);

        if (AnimationFinished != null)
        {
            AnimationFinished (this);
        }
    }
}
