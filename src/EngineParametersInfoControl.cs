/*
 * Shows one set of engine parameters in a title label and five value labels, found by fixed child
 * paths in Awake. SetData therefore only works after Awake has run. If a path is missing, Awake
 * throws NullReferenceException, because FindChild returns null.
 */
using UnityEngine;

public class EngineParametersInfoControl : MonoBehaviour {

	private UILabel m_title;
	private UILabel m_aValue;
	private UILabel m_vValue;
	private UILabel m_btValue;
	private UILabel m_baValue;
	private UILabel m_bvValue;

	private void Awake ()
	{
		m_title = transform.FindChild("Title/TitleLabel").GetComponent<UILabel>();
		m_aValue = transform.FindChild("InfoSection/AValue").GetComponent<UILabel>();
		m_vValue = transform.FindChild("InfoSection/VValue").GetComponent<UILabel>();
		m_btValue = transform.FindChild("InfoSection/BTValue").GetComponent<UILabel>();
		m_baValue = transform.FindChild("InfoSection/BAValue").GetComponent<UILabel>();
		m_bvValue = transform.FindChild("InfoSection/BVValue").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Each value is formatted to four decimals and left-padded to eight characters, so 1.5 becomes
	/// "  1.5000" and the columns line up.
	/// </summary>
	public void SetData(string title, EngineParameters engineParameters)
	{
		const int padding = 8;

		m_title.text = title;
		
		m_aValue.text 	= engineParameters.AParam.ToString("0.0000").PadLeft(padding);
		m_vValue.text 	= engineParameters.VParam.ToString("0.0000").PadLeft(padding);
		m_btValue.text 	= engineParameters.BoostTime.ToString("0.0000").PadLeft(padding);
        m_baValue.text 	= engineParameters.BoostAccBonus.ToString("0.0000").PadLeft(padding);
        m_bvValue.text 	= engineParameters.BoostSpeedBonus.ToString("0.0000").PadLeft(padding);
		
	}
}
