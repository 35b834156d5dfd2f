/*
 * Shows a named integer parameter with an NGUI slider and raises SliderValueChanged with the
 * integer picked.
 */
using System;
using UnityEngine;

public class ParameterControl : MonoBehaviour {
	
	public UILabel	m_paramName;
	public UILabel	m_paramValue;

	public UISlider m_slider;

	public string	m_text;
	public int		m_minValue;
	public int 		m_maxValue;

	public int		m_currentValue;
	
	public event EventHandler<int> SliderValueChanged;
	
	private void Start()
	{
		m_paramName.text = m_text;
		m_paramValue.text = "" + m_currentValue;
		// One slider step per integer, so min 1 and max 5 give 5 steps at 0, 0.25, 0.5, 0.75 and
		// 1.
		m_slider.numberOfSteps = m_maxValue - m_minValue + 1;
		m_slider.value = 0.0f;
	}

	private void Update()
	{
	}

	public void OnSliderChange()
	{
		// Slider value 0.75 with min 1 and max 5 gives 1 + (int)3.0 = 4.
		m_currentValue = m_minValue + (int)((m_maxValue - m_minValue) * m_slider.value);
		m_paramValue.text = "" + m_currentValue;

		if(SliderValueChanged != null)
		{
			SliderValueChanged(this, m_currentValue);
		}
	}
}
