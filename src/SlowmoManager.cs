using System.Collections;
using UnityEngine;

public class SlowmoManager : MonoBehaviour {
	const float DefaultSlowingSpeed = 3f;
	const float DefaultSlowmoSeconds = 1f;
	const float DefaultLowerTimescale = 0.3f;
	
	public AudioSource m_slowmoSound;

	bool m_isSlowed = false;
	bool m_isGamePaused = false;

	float m_defaultFixedDelta;
	
	/// <summary>
	/// Start a slowmo, does nothing if a slowmo is already running
	/// </summary>
	/// <param name="slowed_time">How long does slowmo last</param>
	/// <param name="slowing_speed">has impact on the smoothness</param>
	/// <param name="lower_timescale">how slow it will be</param>
	public void RequestSlowmo (float slowed_time = DefaultSlowmoSeconds, float slowing_speed = DefaultSlowingSpeed, float lower_timescale = DefaultLowerTimescale) {
		if (!m_isSlowed) {
			Debug.Log("Playing slowmo sound");
			AudioManager.Instance.MuteMusicForSeconds(m_slowmoSound.clip.length, 0.1f * Options.Instance.MusicVolume);
			m_slowmoSound.Play();
			StartCoroutine(Slowmo(slowed_time, slowing_speed, lower_timescale));
		}	
	}

	/// <summary>
	/// In the case the user domn't wait for the end of the slowmo, we should returns to normal TimeScale
	/// </summary>
	void OnDisable(){
		if(m_isSlowed){
			m_isSlowed = false;
			Time.timeScale = 1;
			Time.fixedDeltaTime = m_defaultFixedDelta;
		}
	}

	public bool isGamePaused {
		set{
			m_isGamePaused = value;
		}
	}

	IEnumerator Slowmo(float slowed_time, float slowing_speed, float lower_timescale){
		m_isSlowed = true;
		m_defaultFixedDelta = Time.fixedDeltaTime;
		float starting_timescale = Time.timeScale;

		yield return StartCoroutine(TweenGameSpeed(lower_timescale, slowing_speed));

		//When we exit from here, it means we need to returns to normal speed.
		float end_wait = RealTime.time + slowed_time;

		while(RealTime.time < end_wait){
			//while slowmo are activated, its possible the game is paused, we need to wait to resume slowmo
			if(m_isGamePaused){
				float difference = end_wait - RealTime.time;
				while(m_isGamePaused)
					yield return null;

				end_wait = RealTime.time + difference;
			}

			//if is slowed got false in the middle, we stop the coroutine
			if(!m_isSlowed)
				yield break;

			yield return null;
		}//we finish real time

		yield return StartCoroutine(TweenGameSpeed(starting_timescale, slowing_speed));

		m_isSlowed = false;
	}

	IEnumerator TweenGameSpeed(float to, float slowing_speed){
		while(Time.timeScale != to){
			//if is slowed false, exit
			if(!m_isSlowed)
				yield break;
			
			while(m_isGamePaused)
				yield return null;

			//lowing or getting faster?
			if(Time.timeScale > to){
				Time.timeScale -= slowing_speed * m_defaultFixedDelta;
				Time.timeScale = Mathf.Max(Time.timeScale, to);
			}else{
				Time.timeScale += slowing_speed * m_defaultFixedDelta;
				Time.timeScale = Mathf.Min(Time.timeScale, to);
			}

			Time.fixedDeltaTime = m_defaultFixedDelta * Time.timeScale;

			//wait one step of the collider movement
			float end_wait = RealTime.time + m_defaultFixedDelta;
			
			while(RealTime.time < end_wait){
				//check the game has not been put on pause
				if(m_isGamePaused){
					float difference = end_wait - RealTime.time;
					while(m_isGamePaused)
						yield return null;
					
					end_wait = RealTime.time + difference;
				}

				yield return null;
			}//end wait real
		}//end while
	}


	void Update () {
        if (Input.GetKeyDown(KeyCode.S))
        {
			RequestSlowmo(DefaultSlowmoSeconds, DefaultSlowingSpeed, DefaultLowerTimescale);
		}		
	}
}
