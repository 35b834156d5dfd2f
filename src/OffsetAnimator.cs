/*
 * Scrolls the renderer's main texture by a per-axis speed in UV units per second. The inspector
 * speeds are re-read every frame, so edits apply while running, and the offset keeps accumulating.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class OffsetAnimator : MonoBehaviour {

	public float m_xAnimationSpeed;
	public float m_yAnimationSpeed;

	private Vector2 m_animationSpeed;
	private Vector2 m_offset = Vector2.zero;
	
	// Use this for initialization
	private void Start ()
	{
		m_animationSpeed = new Vector2(m_xAnimationSpeed, m_yAnimationSpeed);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		m_animationSpeed = new Vector2(m_xAnimationSpeed, m_yAnimationSpeed);
		m_offset = m_offset + (m_animationSpeed * Time.deltaTime);
		
		renderer.material.SetTextureOffset("_MainTex", m_offset);
	}
}
