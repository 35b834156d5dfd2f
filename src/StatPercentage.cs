/*
 * Shows a value with two decimals and a percent sign, e.g. 12.5 becomes "12.50%".
 */
using UnityEngine;

public class StatPercentage : MonoBehaviour
{
		public UILabel m_value;
		
		public void SetValue (float value)
		{
				m_value.text = value.ToString ("F2") + "%";
		}
}
