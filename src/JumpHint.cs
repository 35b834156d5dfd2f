using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Logic Summary:
 * 
 * User is too far from the object, so we don't do any hinting. When he reaches a certain
 * distance, we start hinting and hold it. Hint updates based on distance while trying
 * to reach the optimum distance. When the user jumps, we fade out and vanish the hint.
 * 
 **/
public class JumpHint : MonoBehaviour 
{
	public GameObject[]		m_indicators;

	public float			m_hintDistanceScale;

	public float			m_hint1UpperBound;
	public float			m_hint2UpperBound;
	public float			m_hint3UpperBound;

	public Color			m_colorSteady; // red
	public Color			m_colorReady; 	// yellow
	public Color			m_colorGo;	// green

	float					m_startHintAtDistance;
	
	HintCalculationState	m_calculationState;

	Animation				m_fadeoutAnimation;

	IndicatorState			m_indicatorState;

	RacingAnimalController 	m_playerAnimal;

	public float 			m_distance { get; set; }

	enum HintCalculationState
	{
		TOO_FAR,
		HINT_STARTED,
		JUMPED // controlled by animation
	}

	enum IndicatorState
	{
		BLANK,
		RED,
		YELLOW,
		GREEN
	}

	public RacingAnimalController PlayerAnimal
	{
		get { return m_playerAnimal; }
		set 
		{
			m_playerAnimal = value;
			m_playerAnimal.JumpStarted += OnPlayerJumped;
		}
	}

	void OnPlayerJumped(object sender)
	{

		if (m_calculationState == HintCalculationState.HINT_STARTED)
		{
			// player jumped while we're reading him. Hide hint.
			m_calculationState = HintCalculationState.JUMPED;
			m_playerAnimal.JumpStarted -= OnPlayerJumped;

			if (m_indicatorState == IndicatorState.GREEN)
			{
				StartCoroutine(this.HideAfterDelay(0.05f));
			}
			else
			{
				StartCoroutine(this.HideAfterDelay(0.4f));
			}
		}
	}

	IEnumerator HideAfterDelay(float time)
	{
		yield return new WaitForSeconds(time);
		HideAllIndicators();
	}

	void OnDestroy()
	{
		m_playerAnimal.JumpStarted -= OnPlayerJumped;
	}


	// Use this for initialization
	void Start () 
	{
		m_fadeoutAnimation = this.animation;
	}

	// Update is called once per frame
	void Update () 
	{
		switch (m_calculationState)
		{
			case HintCalculationState.TOO_FAR:
				UpdateHintTooFar();
				break;

			case HintCalculationState.HINT_STARTED:
				UpdateHintStarted();
				break;

			case HintCalculationState.JUMPED:
				UpdateHintAfterJump();
				break;
		}
	}

	void UpdateHintAfterJump()
	{

	}

	float DistanceFunction(float s, float p, float q, float x)
	{
		float y = 1.0f / (s - p) * Mathf.Abs(x - p) + q;
		return y < 0 ? 0 : y;
	}

	float GetDistance01()
	{
		float s = m_distance - m_startHintAtDistance;
		float p = m_distance - m_playerAnimal.LengthToMaxHeight();
		float q = 1.0f;

		float normalizedDistance = DistanceFunction(s, p, q, m_playerAnimal.Distance);
		
		return normalizedDistance;
	}

	void UpdateHintStarted()
	{
		float normalizedDistance = GetDistance01();
		ShowIndicator(normalizedDistance);

		if (PlayerAnimal.IsJumping)
		{
			float jumpDistance = this.m_distance - m_playerAnimal.Distance;
			float jumpHeight = PlayerAnimal.JumpHeightAtDistance(jumpDistance);

			if (jumpHeight > 0) // jumping over object
			{
				m_calculationState = HintCalculationState.JUMPED;
				if (m_fadeoutAnimation != null)
				{
					m_fadeoutAnimation.Play();
				}
			}
		}
	}


	void UpdateHintTooFar()
	{
		// choose max bound to start hint at
		// we always need to hint as far as the player can see
		this.m_startHintAtDistance = this.PlayerAnimal.LengthToMaxHeight() * m_hintDistanceScale;

		float diff = this.m_distance - this.PlayerAnimal.Distance;

		// we've reached hint treshold
		if (diff < this.m_startHintAtDistance)
		{
			this.m_calculationState = HintCalculationState.HINT_STARTED;
		}
	}

	void HideAllIndicators()
	{
		for (int i = 0; i < this.m_indicators.Length; ++i)
		{
			m_indicators[i].gameObject.SetActive(false);
		}
	}

	void ShowIndicator(float normalizedJumpHeight)
	{
		int indicatorIdx = 0;

		m_indicatorState = IndicatorState.BLANK;
		if (normalizedJumpHeight > 0 && normalizedJumpHeight <= m_hint1UpperBound)
		{
			indicatorIdx = 1;
			m_indicatorState = IndicatorState.RED;
		}
		else if (normalizedJumpHeight > m_hint1UpperBound && normalizedJumpHeight <= m_hint2UpperBound)
		{
			m_indicatorState = IndicatorState.RED;
			indicatorIdx = 2;
		}
		else if (normalizedJumpHeight > m_hint2UpperBound && normalizedJumpHeight <= m_hint3UpperBound)
		{
			m_indicatorState = IndicatorState.YELLOW;
			indicatorIdx = 3;
		}
		else if (normalizedJumpHeight > m_hint3UpperBound)
		{
			m_indicatorState = IndicatorState.GREEN;
			indicatorIdx = 4;
		}

		for (int i = 0; i < m_indicators.Length; i++) 
		{
			if (indicatorIdx == 4) // at maximum jump height
			{
				SetIndicatorColor(i, m_colorGo);
			} 
			else if (indicatorIdx == 3)
			{
				SetIndicatorColor(i, m_colorReady);
			}
			else
			{
				SetIndicatorColor(i, m_colorSteady);
			}

			if (i < indicatorIdx)
			{
				m_indicators[i].SetActive(true);
			}
			else
			{
				m_indicators[i].SetActive(false);
			}
		}

		if (normalizedJumpHeight < 0.001f && m_indicators.Length > 0)
		{
			// no indicators visible, make one visible
			m_indicators[0].SetActive(true);
		}
	}

	void SetIndicatorColor(int idx, Color color)
	{
		GameObject obj = this.m_indicators[idx];
		obj.transform.renderer.materials[0].SetColor ("_TintColor", color);
	}
}
