/*
 * Manual test harness. Keys 1, 2 and 3 each start or stop an animation of one boxed float through
 * the scene's FloatAnimation, and a coroutine logs all three values every half second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FloatAnimationTest : MonoBehaviour 
{
	FloatAnimation anim;
	BellaTro.ICoroutine m_c1;
	BellaTro.ICoroutine m_c2;
	BellaTro.ICoroutine m_c3;
	
	BoxedFloat m_f1;
	BoxedFloat m_f2;
	BoxedFloat m_f3;
	

	void Start () {
		anim = GameObject.Find ("FloatAnimation").GetComponent<FloatAnimation> ();
		
		m_f1 = new BoxedFloat(0);
		m_f2 = new BoxedFloat(10);
		m_f3 = new BoxedFloat(20);
		
		StartCoroutine ("s");
	}
	
	IEnumerator s()
	{
		while (true) 
		{
			yield return new WaitForSeconds(0.5f);
			
			Debug.Log (String.Format ("{0}, {1}, {2}", m_f1.Value, m_f2.Value, m_f3.Value ));
		}
	}
	
	void Update ()
	{
	    if (Input.GetKeyDown (KeyCode.Alpha1))
	    {
			// If a handle is live, a key press stops that animation. Otherwise the press starts
			// one and keeps its handle.
			if (m_c1 != null)
			{
				m_c1.Stop();
			}
			else
			{
				m_c1 = anim.AnimateWithSpeed (m_f1, 9.0f, 1.0f, HandleC1Finished);
			}
	    }

		if (Input.GetKeyDown (KeyCode.Alpha2))
	    {
			if (m_c2 != null)
			{
				m_c2.Stop();
			}
			else
			{
				m_c2 = anim.AnimateWithSpeed (m_f2, 19.0f, 5.0f, HandleC2Finished);
			}
		}
		
		if (Input.GetKeyDown (KeyCode.Alpha3))
	    {
			if (m_c3 != null)
			{
				m_c3.Stop();
			}
			else
			{
				m_c3 = anim.AnimateWithSpeed (m_f3, 29.0f, 3.0f, HandleC3Finished);
			}
		}
	}

	void HandleC1Finished (object sender)
	{
		Debug.Log ("C1 Finished");
		// Clearing the handle lets the next key press start a new animation. The other two
		// handlers do the same.
		m_c1 = null;
	}

	void HandleC2Finished (object sender)
	{
		Debug.Log ("C2 Finished");
		m_c2 = null;
	}

	void HandleC3Finished (object sender)
	{
		Debug.Log ("C3 Finished");
		m_c3 = null;
	}
}
