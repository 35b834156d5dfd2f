/*
 * Breakable track obstacle. It caches its shadow, crash particle effect and four hit sounds, and
 * scores a jump against the top marker's height. On a hit it plays the effect with one of two
 * random sounds, then swaps the intact model for the broken one.
 */
using UnityEngine;
using System;

public class TrackObstacle : MonoBehaviour
{
	public GameObject obstacleGood;
	public GameObject obstacleBroken;
	public Transform obstacleTop;

    private GameObject shadow;
    
	protected FenceCollisionEffect m_crashEffect;
	protected AudioSource m_hitSound1;
	protected AudioSource m_hitSound2;
	protected AudioSource m_hitLightSound1;
    protected AudioSource m_hitLightSound2;

    private void Awake()
    {
        shadow = transform.FindChild("Shadow").gameObject;
    }

    void Start()
	{
		m_crashEffect = GetComponentInChildren<FenceCollisionEffect> ();
		m_hitSound1 = transform.FindChild("Sounds/Hit1").GetComponent<AudioSource>();
		m_hitSound2 = transform.FindChild("Sounds/Hit2").GetComponent<AudioSource>();
		m_hitLightSound1 = transform.FindChild("Sounds/HitLight1").GetComponent<AudioSource>();
        	m_hitLightSound2 = transform.FindChild("Sounds/HitLight2").GetComponent<AudioSource>();
	}
	
	public float ObstacleHeight 
	{
	    get
	    {
	        return obstacleTop.position.y;
	    }
	}
	
	public virtual float Score(float jumpHeight)
	{
		Vector3 topPos = obstacleTop.position;
		
		// Ratio of jump height to the top's world y. For example, a jump of 1.5 against a top at
		// 1.0 scores 1.5.
		return jumpHeight/topPos.y;
	}
	
	public virtual void Hit(float hitSpeed, bool almost = false)	
	{
		// Sounds play only together with the crash effect. Without the effect, only the model swap
		// happens.
		if (m_crashEffect != null)
		{
			m_crashEffect.ParticlesSpeed = hitSpeed;
			m_crashEffect.ParticlesSize = almost ? 0.3f : 1.0f;
			
			m_crashEffect.Play ();
			
			if (almost)
			{
				PlayLightHit();
			}
			else
			{
				PlayHit();
			}
		}
		
		obstacleGood.SetActive(false);
		obstacleBroken.SetActive(true);
	}

	private void PlayLightHit()
	{
		// Range with ints excludes the max, so this is 0 or 1, each equally likely.
		int random = UnityEngine.Random.Range(0, 2);
		
		if (random == 0)
		{
			m_hitLightSound1.Play();
		}
		else if (random == 1)
		{
			m_hitLightSound2.Play();
		}
	}

	private void PlayHit()
	{
		int random = UnityEngine.Random.Range(0, 2);
		
		if (random == 0)
		{
			m_hitSound1.Play();
		}
		else if (random == 1)
		{
			m_hitSound2.Play();
		}
	}

    public void FixShadowPosition()
    {
        Vector3 shadowPos = shadow.transform.position;
        // Keeps the shadow just above y = 0 while its x and z stay where they are.
        shadowPos.y = 0.01f;
        shadow.transform.position = shadowPos;
    }
}
