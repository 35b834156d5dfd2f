/*
 * Shows one map pin for a tier event in the UI and keeps it over a point on the 3D map. Initialize
 * fills the icon, name, progress bar and progress text, and spawns a separate circle object at the
 * world point. UpdateScreenPosition must then be called to project that point into the pin's local
 * UI position. SetSeleced switches the circle, plays the panel's select or unselect animation and
 * moves widget depths up or back down. CreateGlow clones the pin under a grab camera, captures one
 * frame, copies the capture into the glow textures and destroys the clone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapPinControl : MonoBehaviour {
	
	/// <summary>
	/// Added to the depth of every active child sprite and label on select and subtracted on
	/// deselect, so both passes must see the same widgets for depths to return to where they
	/// started.
	/// </summary>
	private static int PIN_BUMP_DEPTH = 40;

	public MapPinCircle m_mapPinCirclePrefab;
	public UISprite m_icon;
	public GlobalSettingsData.Tier m_tier;
	public GlobalSettingsData.Event m_tierEvent;
	public GlobalSettingsData.Event Event{
		get{
			return m_tierEvent;
		}
	}
	
	public GameObject m_panel;
	public UISprite m_bossMedal;
	public GameObject m_cross;

	/// <summary>
	/// Created by Initialize as a standalone object at the pin's world point, so SetSeleced must
	/// not run before Initialize.
	/// </summary>
	public MapPinCircle m_circle;
	public FillSpriteProgressBar m_progressBar;
	public EventName m_eventName;
	
	public AudioSource m_appearSound;
	
	public UILabel m_progressLabel;

	public GameObject m_glowAnimator;
	
	private Vector3 m_worldPosition;
	
	private Dictionary< string, Vector2 > m_offsets = new Dictionary<string, Vector2> {
			{"ladder", new Vector2( -12.4f, 55f )},
			{"boss" , new Vector2( 13.2f, 52.5f )},
			{"regullar" , new Vector2( 4.6f, 50f )},
			{"daily" , new Vector2( -3f, 44f )}
	};
	
	private ButtonBehavior m_button;
	
	private bool m_isGlowInitialized = false;
	private bool m_isSelected = false;

	void Awake(){
		m_button = GetComponent<ButtonBehavior>();
	}
		                            
	public void Initialize( GlobalSettingsData.Tier tier, GlobalSettingsData.Event tierEvent, Texture2D icon, string eventName, Vector3 worldPosition, float progress ){

		m_tier = tier;
		m_tierEvent = tierEvent;
		// The name joins type and level, e.g. type "boss" at level 3 gives "boss3MapPin"; only
		// boss icons get the level suffix, giving "CR_map_boss3" but "CR_map_daily".
		name = m_tierEvent.Type + m_tier.Level + "MapPin";
		
		m_icon.spriteName = "CR_map_" + m_tierEvent.Type;
		if( m_tierEvent.Type == "boss" ){
			m_icon.spriteName += m_tier.Level;
		}
		
		m_eventName.SetEventName( eventName );
		m_worldPosition = worldPosition;
		
		// These two types hide the bar and ignore progress.
		if( m_tierEvent.Type == "regullar" || m_tierEvent.Type == "daily"  ){
			m_progressBar.gameObject.SetActive( false );
		}else{
			m_progressBar.normalizedValue = progress;
		}
		m_icon.MakePixelPerfect();

		m_circle = Instantiate( m_mapPinCirclePrefab ) as MapPinCircle;
		m_circle.transform.position = worldPosition;
		m_circle.SetSelected( false );
		
		// Progress is looked up by level minus one, so tier level 1 reads entry 0. The label shows
		// the next race, so 2 of 5 completed reads as 3 and 5. With no entry the label keeps its
		// old text.
		TierEvent tierProgress = Player.Instance.PlayerProgress.GetTierEvent( tier.Level - 1, tierEvent.Type );
		if( tierProgress != null ){
			m_progressLabel.text = string.Format ( GlobalStrings.Instance.DictOfStrings ["map-progress"][0], tierProgress.RacesCompleted + 1, tierProgress.RacesCount );
		}
	}

	public void UpdateScreenPosition( Camera camera, float pixelSizeAdjustment ){
		
		// Screen points start at the bottom-left corner, so subtracting half the screen moves the
		// origin to the centre. On a 1280x720 screen a point at (960, 540) becomes (320, 180), and
		// a scale of 0.5 gives (160, 90); z is dropped because it holds camera distance.
		Vector3 pos = camera.WorldToScreenPoint( m_worldPosition ) - new Vector3( Screen.width / 2, Screen.height / 2, 0f );
		pos *= pixelSizeAdjustment;
		pos.z = 0;
		transform.localPosition = pos;
	}
	
	public void PlayShow(){
		m_panel.animation.Play(  "MapPinShow" );
		m_appearSound.Play();
	}
	
	public void PlayHide(){
		m_panel.animation.Play( "MapPinHide" );
	}
	
	public void Enable(){
		m_button.enabled = true;
	}
	
	public void Disable(){
		FadeOut();
	}
	
	public bool IsEnabled{
		get{
			return m_button.enabled;
		}
	}

	/// <summary>
	/// If the opposite animation is playing, it is replaced at once; if the same one is already
	/// playing, it is left alone; otherwise it is queued behind the current clip. Child widgets
	/// then shift by 40 and the panel by 50 through NGUITools.
	/// </summary>
	public void SetSeleced( bool selected ){
		m_circle.SetSelected( selected );
		if(selected){
			if(m_panel.animation.IsPlaying( "MapPinUnselect" )){
				m_panel.animation.Play( "MapPinSelect" );
			}else if(!m_panel.animation.IsPlaying( "MapPinSelect" )){
				m_panel.animation.PlayQueued( "MapPinSelect" );
			}
			BumpSpriteLayers();
		}else if(!selected){
            if(m_panel.animation.IsPlaying( "MapPinSelect" )){
				m_panel.animation.Play( "MapPinUnselect" );
			}else if(!m_panel.animation.IsPlaying( "MapPinUnselect" )){
				m_panel.animation.PlayQueued( "MapPinUnselect" );
			}
			DebumpSpriteLayers();
		}
		m_isSelected = selected;
		int depth = selected ? 50 : -50;
		NGUITools.AdjustDepth(m_panel.gameObject, depth);
	}
	
	private void BumpSpriteLayers(){
		var sprites = GetComponentsInChildren<UISprite>();
		var labels  = GetComponentsInChildren<UILabel>();
		for(int i=0; i<sprites.Length; i++){
			sprites[i].depth += PIN_BUMP_DEPTH;	
		}
		for(int i=0; i<labels.Length; i++){
			labels[i].depth += PIN_BUMP_DEPTH;	
		}
	}
	private void DebumpSpriteLayers(){
		var sprites = GetComponentsInChildren<UISprite>();
		var labels  = GetComponentsInChildren<UILabel>();
		for(int i=0; i<sprites.Length; i++){
			sprites[i].depth -= PIN_BUMP_DEPTH;	
		}
		for(int i=0; i<labels.Length; i++){
			labels[i].depth -= PIN_BUMP_DEPTH;	
		}
	}
	
	/// <summary>
	/// For other types the icon is greyed by multiplying red, green and blue by 0.4, with alpha
	/// left at 1. Boss and ladder pins instead swap to a dedicated sprite, e.g. "CR_map_pinBoss3"
	/// at level 3, and hide the progress bar.
	/// </summary>
	private void FadeOut(){
		float newAlpha = 0.4f;
		if( m_tierEvent.Type == "boss" ){
			m_icon.spriteName = string.Format("CR_map_pinBoss{0}",m_tier.Level);
			m_icon.MakePixelPerfect();
			m_progressBar.gameObject.SetActive( false );
		}else if( m_tierEvent.Type == "ladder" ){
			m_icon.spriteName = string.Format("CR_map_tournament2",m_tier.Level);
			m_icon.MakePixelPerfect();
			m_progressBar.gameObject.SetActive( false );
		}else{
			m_panel.transform.FindChild("Icon").GetComponent<UISprite>().color = new Color( newAlpha, newAlpha, newAlpha);
		}
	}

	
	/// <summary>
	/// The clone is placed under the grab camera's target and GrabThisFrame is requested, then the
	/// coroutine waits for end of frame so the capture exists before it is read. Each glow texture
	/// gets its own copy, and the clone is destroyed only after copying.
	/// </summary>
	IEnumerator CreateGlow(){
        m_glowAnimator.gameObject.SetActive(true);
        
		Debug.Log("creating glow");
		GrabCamera grabCamera = GameObject.FindObjectOfType<GrabCamera>();
		MapPinControl duplicate = Instantiate( this ) as MapPinControl;
		duplicate.transform.parent = grabCamera.m_targetPlaceholder;
		duplicate.transform.localPosition = new Vector3( -60f, -40f, 0f );
		duplicate.transform.localScale = Vector3.one;
		duplicate.transform.localRotation = Quaternion.Euler( 0f, 0f, -45f );
		duplicate.gameObject.layer = LayerMask.NameToLayer("GrabLayer" );
		
		duplicate.transform.FindChild("Panel/ProgressBar/Rounds").localPosition = new Vector3( 0f, -37f, 0f );
		duplicate.m_panel.GetComponent<AlphaAnimProxy>().m_alpha = 1f;
		duplicate.m_panel.transform.localPosition = new Vector3( 0f, 80f, 0f );
		
		grabCamera.GrabThisFrame();
		
		yield return new WaitForEndOfFrame();
        
        var shine1 = m_glowAnimator.transform.FindChild("Shine1").GetComponent<UITexture>();
        shine1.mainTexture = Utils.CopyTexture( grabCamera.m_grabTexture );
        shine1.MakePixelPerfect();
        
        UITexture[] textures = m_glowAnimator.GetComponentsInChildren<UITexture>(true);
        foreach(var tex in textures){
            tex.mainTexture = Utils.CopyTexture( grabCamera.m_grabTexture );
            tex.MakePixelPerfect();
        }

		m_isGlowInitialized = true;
		
		Destroy( duplicate.gameObject );
	}
}
