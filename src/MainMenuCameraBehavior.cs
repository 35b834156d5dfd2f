/*
 * Eases a given transform's position or rotation to a target over a duration, each in its own
 * coroutine that writes the transform once per frame. Every call starts a new coroutine, so
 * overlapping calls on one transform all write to it each frame.
 */
using UnityEngine;
using System.Collections;

public class MainMenuCameraBehavior : MonoBehaviour
{
	private bool m_stopAnimation;
	private Coroutine m_positionCoroutine;
	private Coroutine m_rotationCoroutine;

	void Start ()
	{	
	}

	public void FlyToMainMenu()
	{
		// stop flying to lobby animation if there's one running
		if (m_positionCoroutine != null) StopCoroutine(m_positionCoroutine);
		if (m_rotationCoroutine != null) StopCoroutine(m_rotationCoroutine);
	}

	public void FlyToGarage()
	{
		// stop flying to main menu animation if there's one running
		if (m_positionCoroutine != null) StopCoroutine(m_positionCoroutine);
		if (m_rotationCoroutine != null) StopCoroutine(m_rotationCoroutine);
	}

	public void AnimatePosition(Transform transform, Vector3 destination, float duration)
	{
		m_positionCoroutine = StartCoroutine(AnimatePositionCoroutine(transform, destination, duration));
	}

	public void AnimateRotation(Transform transform, Quaternion destination, float duration)
	{
		m_rotationCoroutine = StartCoroutine(AnimateRotationCoroutine(transform, destination, duration));
	}

	private IEnumerator AnimatePositionCoroutine(Transform transform, Vector3 destination, float duration)
	{
		float time = 0;
		// Each axis gets its own ease-in-out curve from the current value at time 0 to the
		// destination at the duration.
		AnimationCurve curveX = AnimationCurve.EaseInOut(0, transform.position.x, duration, destination.x);
		AnimationCurve curveY = AnimationCurve.EaseInOut(0, transform.position.y, duration, destination.y);
		AnimationCurve curveZ = AnimationCurve.EaseInOut(0, transform.position.z, duration, destination.z);

		// Time advances by the frame delta before sampling, so the first write is already one
		// frame along and the loop ends on the frame where time reaches or passes the duration; a
		// duration of 0 or less writes nothing.
		while (time < duration)
		{
			time += Time.deltaTime;

			Vector3 position = new Vector3(curveX.Evaluate(time), curveY.Evaluate(time), curveZ.Evaluate(time));
			transform.position = position;

			yield return null;
		}
	}

	private IEnumerator AnimateRotationCoroutine(Transform transform, Quaternion destination, float duration)
	{
		float time = 0;
		// The four quaternion components are eased separately and combined as they are, without
		// renormalizing.
		AnimationCurve curveX = AnimationCurve.EaseInOut(0, transform.rotation.x, duration, destination.x);
		AnimationCurve curveY = AnimationCurve.EaseInOut(0, transform.rotation.y, duration, destination.y);
		AnimationCurve curveZ = AnimationCurve.EaseInOut(0, transform.rotation.z, duration, destination.z);
		AnimationCurve curveW = AnimationCurve.EaseInOut(0, transform.rotation.w, duration, destination.w);

		while (time < duration)
		{
			time += Time.deltaTime;

			Quaternion rotation = new Quaternion(curveX.Evaluate(time), curveY.Evaluate(time), curveZ.Evaluate(time), curveW.Evaluate(time));
			transform.rotation = rotation;

			yield return null;
		}
	}
}
