using UnityEngine;

public class OnOffButton : ButtonBehavior {

	public UISprite m_bgSprite;
	
	private bool m_isOn = false;

    private void Start()
    {
        IsOn = true;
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
