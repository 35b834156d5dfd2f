/*
 * Writes six engine stats to their labels, taken either from an Animal's stat values or from
 * EngineParameters.
 */
using UnityEngine;

public class OpponentEngineLabels : MonoBehaviour
{
	public UILabel m_accelerationLabel;
	public UILabel m_maxSpeedLabel;
	public UILabel m_startBonusLabel;
	public UILabel m_boostTime;
	public UILabel m_boostAccelerationLabel;
	public UILabel m_boostSpeedLabel;

	public void DisplayStats(Animal animal)
	{
		// Each value is appended with +=, so every call adds to the label's current text, and a
		// second call shows the values twice.
		m_accelerationLabel.text += animal.GetStatValue(EnginePropertyType.Acc).ToString();
		m_maxSpeedLabel.text += animal.GetStatValue(EnginePropertyType.Speed).ToString();
		m_startBonusLabel.text +=  animal.GetStatValue(EnginePropertyType.StartSpeed).ToString();
		m_boostTime.text += animal.GetStatValue(EnginePropertyType.BoostTime).ToString();
		m_boostAccelerationLabel.text += animal.GetStatValue(EnginePropertyType.BoostAccBonus).ToString();
		m_boostSpeedLabel.text += animal.GetStatValue(EnginePropertyType.BoostSpeedBonus).ToString();
	}

	public void DisplayStats(EngineParameters engine)
	{
		// AParam feeds the acceleration label and VParam the max-speed label.
		m_accelerationLabel.text += engine.AParam.ToString();
		m_maxSpeedLabel.text += engine.VParam.ToString();
		// The start-bonus label gets a question mark, since no start-bonus value is read from
		// EngineParameters.
		m_startBonusLabel.text += "?";
		m_boostTime.text += engine.BoostTime.ToString();
		m_boostAccelerationLabel.text += engine.BoostAccBonus.ToString();
		m_boostSpeedLabel.text += engine.BoostSpeedBonus.ToString();
	}
}
