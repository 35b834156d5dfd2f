/*
 * Switches a page indicator between two sprites. Each setter leaves exactly one of them visible,
 * and a new pin starts inactive on Awake.
 */
using UnityEngine;

public class PagePin : MonoBehaviour {

	public UISprite m_imageActive;
	public UISprite m_imageInactive;
	
	void Awake(){
		SetPinInactive();
	}
	
	public void SetPinActive(){
		m_imageActive.gameObject.SetActive( true );
		m_imageInactive.gameObject.SetActive( false );
	}
	
	public void SetPinInactive(){
		m_imageActive.gameObject.SetActive( false );
		m_imageInactive.gameObject.SetActive( true );
	}
}
