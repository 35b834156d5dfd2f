using UnityEngine;

public class OnOffButton : ButtonBehavior {

	public UISprite m_bgSprite;
	
	private bool m_isOn = true;

    // Starts on, but shows the current state: a value set before Start (OptionsPopup.Awake sets
    // ToggleButtonView.Enabled from the options) is kept.
    private void Start()
    {
        RefreshView();
    }
	
	public bool IsOn{
		get{
			return m_isOn;
		}
		set{
			m_isOn = value;
			RefreshView();
		}
	}
	
	public void ToggleOnOff(){
		IsOn = !IsOn;
	}
	
	private void RefreshView(){
		if( m_isOn ){
			m_bgSprite.color = Color.green;
		}else{
			m_bgSprite.color = Color.red;
		}
	}
}
