/*
 * Shows experience progress as a row of strips and fades the panel in or out with an alpha tween.
 * Start caches that tween, which Show and Hide need. Start also hides the panel until the rigid
 * tutorial is finished and the player is at least level 2.
 */
using UnityEngine;

public class XpPanel : BasePanel
{
	public GameObject m_glowEffect;
	public GameObject m_xpAnimator;
	
	private TweenAlpha m_alphaTween;
	
	private int maxStrips = 10; 
		
	public XpPanel ()
	{
	}
	
	private void Start()
	{
		m_alphaTween = GetComponent<TweenAlpha>();
		
		if (!TutorialManager.Instance.WasRigidTutorialFinished() ||
		    Player.Instance.GetPlayerLevel() < 2)
		{
			Hide(null);
		}
	}
	
	public void SetXp(float progress, bool animate)
	{
		// Progress is scaled to the strip count and rounded: with 10 strips, 0.26 gives 3 and 0.84
		// gives 8.
		int newStripCount = Mathf.RoundToInt((maxStrips * progress));
		
		UpdateView(newStripCount, maxStrips);
		
		if (animate)
		{
			// Moves the glow along x by m_padding per step to index m_currentValue - 1, so a value
			// of 3 with padding 20 puts it at 40.
			m_glowEffect.transform.localPosition = new Vector3( (m_currentValue - 1)*m_padding, 0, 0);
			m_xpAnimator.animation.Play ("XpAdd");
		}
	}
	
	public void Show(EventHandler onTweenFinished)
	{
		// Clearing first stops callbacks from an earlier Show or Hide from also firing when this
		// tween ends.
		m_alphaTween.onFinished.Clear ();
		
		EventDelegate.Callback callback = delegate () 
											{ 
												if (onTweenFinished != null)
												{
													onTweenFinished (this);
												}
											};
		
		m_alphaTween.AddOnFinished (new EventDelegate(callback));
		m_alphaTween.Play (true);	
	}
	
	public void Hide(EventHandler onTweenFinished)
	{
		m_alphaTween.onFinished.Clear ();
		
		// the call back
		EventDelegate.Callback callback = delegate () 
											{ 
												if (onTweenFinished != null)
												{
													onTweenFinished (this);
												}
											};
		
		m_alphaTween.AddOnFinished (new EventDelegate(callback));
		m_alphaTween.Play (false);
	}
}
