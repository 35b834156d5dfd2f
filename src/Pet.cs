/*
 * Tracks a pet's mood: the pet turns Sad once the current time reaches m_goSadNext, which GoHappy
 * resets to PettingWaitTime seconds after the last happy moment. Update must be called regularly
 * for the change to be noticed.
 */
using System;
using UnityEngine;

public class Pet
{
	public enum State
	{
		Sad = 0,
		Happy = 1,
		Normal = 2,
		Special = 3,
	}

	public event Action GoneSad;
	public event Action GoneHappy;

	State m_state;
	DateTime m_lastHappyTime;
	DateTime m_goSadNext;

	public Pet()
	{
		m_state = State.Normal;
		// m_goSadNext keeps its default DateTime.MinValue, so the first CheckSad turns this pet
		// sad at once.
		m_lastHappyTime = System.DateTime.Now;
	}

	public Pet(DateTime last_happy)
	{
		m_state = State.Normal;
		m_lastHappyTime = last_happy;
		m_goSadNext = m_lastHappyTime.AddSeconds(GlobalSettings.Instance.PettingWaitTime);
	}

	public DateTime LastHappy
	{
		get { return m_lastHappyTime; }
	}

	public DateTime GoSadTime
	{
		get { return m_goSadNext; }
	}

	public State CurrentState
	{
		get { return m_state; }
		set 
		{ 
			// Happy and Normal go through their methods; Sad and Special are stored directly,
			// without raising GoneSad.
			if(value == State.Happy)
			{
				GoHappy();
			}
			else if(value ==State.Normal)
			{
				GoNormal();
			}
			else
			{
				m_state = value;
			}
		}
	}

	public void GoHappy()
	{
		m_state = State.Happy;
		
		m_lastHappyTime = System.DateTime.Now;
		m_goSadNext = m_lastHappyTime.AddSeconds(GlobalSettings.Instance.PettingWaitTime);

		// Petting also cancels every scheduled and queued notification.
		NotificationsManager.Instance.ClearNotifications();

		// Happy lasts only inside this call: the state is Normal again before GoneHappy is raised.
		GoNormal();

		if(GoneHappy != null)
		{
			GoneHappy();
		}
	}

	public void GoNormal()
	{
		m_state = State.Normal;
	}

	public void GoSad()
	{
		Debug.Log("Pet went sad");
		m_state = State.Sad;

		if(GoneSad != null)
		{
			GoneSad();
		}
	}

	public void Update()
	{
		CheckSad();
	}

	public void CheckSad()
	{
		// GoSad fires at most once per sad spell, because a pet that is already Sad is skipped.
		if(m_state != State.Sad && System.DateTime.Now >= m_goSadNext)
		{
			GoSad();

			return;
		}
	}

	public bool IsSad()
	{
		return m_state == State.Sad;
	}

	public bool CanGoHappy()
	{
		// Only a sad pet can be cheered; otherwise nothing changes and false is returned.
		if(m_state == State.Sad)
		{
			GoHappy();

			return true;
		}
		return false;
	}
}
