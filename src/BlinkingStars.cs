/*
 * Each frame, feeds a clock running five times faster than game time, plus a phase offset, into
 * this renderer's material.
 */
using UnityEngine;

public class BlinkingStars : MonoBehaviour
{
	public float m_offsetScele = 6.283f;

	void Start()
	{
	}

	void Update()
	{
		gameObject.renderer.material.SetFloat("__Time", Time.time * 5);
		gameObject.renderer.material.SetFloat("_OffsetScale", m_offsetScele);
	}
}
