/*
 * Win effect that also turns the label's gradient on while it plays.
 */
using UnityEngine;

public class WinLabel : WinEffect
{
	public UILabel m_label;

	public override void Play()
	{
		base.Play();
		m_label.applyGradient = true;
	}

	public override void Stop()
	{
		base.Stop();
		m_label.applyGradient = false;
	}
}
