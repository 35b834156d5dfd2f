/*
 * Win effect that also shows rays and counts a score label toward a target along an animation
 * curve over m_scoreAnimationTime seconds.
 */
using System.Collections;
using UnityEngine;

public class Score : WinEffect
{
	public UIBasicSprite m_rays;

	public UILabel m_scoreLabel;

	public AnimationCurve m_scoreAnimationCurve;

	public float m_scoreAnimationTime = 1.5f;

	private int m_score;

	private bool m_isAnimating;

	public override void Play()
	{
		base.Play();
		m_rays.gameObject.SetActive(true);
	}

	public override void Stop()
	{
		base.Stop();
		m_rays.gameObject.SetActive(false);
	}

	public void AnimateScore(int from, int to)
	{
		// A call made while a count is still running is ignored.
		if (!m_isAnimating)
		{
			m_score = from;
			StartCoroutine("AnimateScoreCoroutine", to);
		}
	}

	private IEnumerator AnimateScoreCoroutine(int to)
	{
		float timeElapsed = 0f;
		m_isAnimating = true;
		int start = m_score;
		while (timeElapsed < m_scoreAnimationTime)
		{
			// The curve maps elapsed fraction to progress: going from 100 to 200 with a curve
			// value of 0.5 shows 150.
			m_score = start + Mathf.RoundToInt((float)(to - start) * m_scoreAnimationCurve.Evaluate(timeElapsed / m_scoreAnimationTime));
			m_scoreLabel.text = m_score.ToString();
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		// Ends exactly on the target even when the curve does not reach 1.
		m_score = to;
		m_scoreLabel.text = m_score.ToString();
		m_isAnimating = false;
	}
}
