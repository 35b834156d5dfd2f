/*
 * Animates one pooled spark. GoTo faces it toward a target and runs two coroutines: one moves it
 * forward every frame, the other grows its scale node's height to about 0.2 and shrinks it back to
 * 0. Speed starts at 0 and rises by 0.4 at the peak, so the spark only travels while shrinking.
 * Reset removes that 0.4 and restores the starting transforms, then ReadyToRecycle tells the owner
 * the spark can be pooled.
 */
using System;
using System.Collections;
using UnityEngine;

public class Spark : MonoBehaviour 
{
	public Transform m_rotationNode;
	public Transform m_scaleParent;
	public Transform m_scaleNode;
	public Transform m_sparkModel;
	
	private float m_scaleSpeed = 2f;
	private float m_maxScale = 0.2f;
	private float m_moveSpeed;
	private bool m_scaling;
	
	private Vector3 m_startingScale;
	private Vector3 m_startingModelPosition;
	private Vector3 m_startingScaleParentPosition;
	
	public event EventHandler ReadyToRecycle;
	
	public void GoTo(Vector3 target)
	{
		transform.LookAt(target);
		StartCoroutine("GoToTarget");
		StartCoroutine("AnimateScale");
	}
	
	void Update()
	{
		if (Input.GetKey(KeyCode.S) && !m_scaling)
		{
			StartCoroutine("AnimateScale");
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		m_startingScale = m_scaleNode.localScale;
		m_startingModelPosition = m_sparkModel.localPosition;
		m_startingScaleParentPosition = m_scaleParent.localPosition;
	}
	
	void Reset()
	{
		m_scaleNode.localScale = m_startingScale;
		m_sparkModel.localPosition = m_startingModelPosition;
		m_scaleParent.localPosition = m_startingScaleParentPosition;
		
		// Undoes the increase made at the peak, so speed returns to 0 for the next use.
		m_moveSpeed -= 0.2f * m_scaleSpeed;
	}
	
	void OnDisable()
	{
		// GoToTarget never exits by itself; disabling the object is what stops it.
		StopCoroutine("GoToTarget");
		StopCoroutine("AnimateScale");
		m_scaling = false;
	}
	
	IEnumerator GoToTarget()
	{
		while (true)
		{			
			transform.Translate(Vector3.forward * Time.deltaTime * m_moveSpeed);
						
			yield return null;	
		}		
	}
	
	IEnumerator AnimateScale()
	{
		m_scaling = true;
		m_scaleNode.localScale = new Vector3(1f, 0f, 1f);
		
		float yScale = 0f;
		// At 2 units per second, growing to 0.2 takes about 0.1 s, and the last step can overshoot
		// slightly.
		while ( yScale < m_maxScale)
		{
			yScale += m_scaleSpeed * Time.deltaTime;			
			m_scaleNode.localScale = new Vector3(1f, yScale, 1f);
			
			yield return null;
		}		
		
		ChangeScalePivot();
		
		m_moveSpeed += 0.2f * m_scaleSpeed;
		
		while ( yScale > 0f)
		{
			yScale -= m_scaleSpeed * Time.deltaTime;			
			m_scaleNode.localScale = new Vector3(1f, yScale, 1f);
			
			yield return null;
		}
		
		Reset();
		m_scaling = false;
		
		if (ReadyToRecycle != null)
			ReadyToRecycle(this);
	}
	
	/// Move position of opengl transform down so that it scales from the bottom and not from it's center	
	void ChangeScalePivot ()
	{
		float t = m_sparkModel.localPosition.y;
		m_sparkModel.localPosition = new Vector3(0f, -t, 0f);
		// Example: a model y of 1 becomes -1, and the parent is raised by 0.2 × 2 × 1 = 0.4.
		m_scaleParent.transform.localPosition = new Vector3(0f, m_maxScale * 2f * t, 0f);
	}
}
