/*
 * Shows a race reward as an amount, an icon and an exclamation mark. Its own enabled property
 * shows or hides those three widgets rather than the component. Start hides them; SetInfo shows
 * them, fills the text and icon, and re-centres.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceRewardInfo : MonoBehaviour {

	public UILabel m_rewardAmount;
	public UISprite m_icon;
	public UILabel m_exclamationMark;
	
	private bool m_enabled;
	
	/// <summary>
	/// A reward type missing from this table gets an empty sprite name.
	/// </summary>
	private Dictionary< GlobalSettingsData.RewardType, string > m_rewardTypeToSpriteName = new Dictionary<GlobalSettingsData.RewardType, string>(){
		{ GlobalSettingsData.RewardType.Coins, "icon_coinLarge" },
		{ GlobalSettingsData.RewardType.Premium, "gem_coinLarge" },
		{ GlobalSettingsData.RewardType.Energy, "icon_energyLarge" }
	};
	
	public bool enabled{
		get{
			return m_enabled;
		}
		set{
			m_rewardAmount.gameObject.SetActive( value );
			m_icon.gameObject.SetActive( value );
			m_exclamationMark.gameObject.SetActive( value );
			m_enabled = value;
		}
	}
	
	public void SetInfo( float reward, GlobalSettingsData.RewardType type ){
		enabled = true;
		// The text is the number plus "!", e.g. 250 gives "250!".
		m_rewardAmount.text = reward.ToString() + "!";
		if( m_rewardTypeToSpriteName.ContainsKey( type ) ){
			m_icon.spriteName = m_rewardTypeToSpriteName[type];
		}else{
			m_icon.spriteName = string.Empty;
		}
		m_icon.MakePixelPerfect();
		CenterContent();
	}
	
	private void CenterContent(){
		Bounds contentBounds = NGUIMath.CalculateAbsoluteWidgetBounds( transform );
		Vector3 pos = transform.localPosition;
		pos.x = -contentBounds.size.x * 100;
		transform.localPosition = pos;
	}
	
	// Use this for initialization
	void Start () {
		// Start runs once before the first frame update, so a SetInfo call made before then is
		// hidden again here.
		enabled = false;
	}
}
