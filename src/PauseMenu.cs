/*
 * Pause popup that finds its four buttons by child path on Awake and turns their clicks into
 * public events. Restart and main menu fire only after their setters make them available, since
 * both flags start false. An unavailable button is tinted grey. Back press raises the same
 * Confirmed event as the resume button. The restart button's energy label also holds the energy
 * cost.
 */
using UnityEngine;

public class PauseMenu : PopupBase {

	public event EventHandler Restart;
	public event EventHandler BackToMainMenu;
	public event EventHandler Confirmed;
	public event EventHandler Options;

	private UIWidget m_restart;
	private UIWidget m_mainMenu;
	private UIWidget m_confirm;
	private UIWidget m_options;
	
	private UILabel m_energyLabel;
	
	private bool m_restartAvailable = false;
	private bool m_backToMainMenuAvailable = false;
	
	public int energyCost {
		get {
			// int.Parse throws a FormatException if the label holds anything but an integer, so
			// set the cost before reading it.
			return int.Parse( m_energyLabel.text );
		}
		set {
			m_energyLabel.text = value.ToString();
		}
	}
	
	protected override void Awake() {
		base.Awake();
		
		Transform interfaceTransform = transform.FindChild( "Interface" ).transform;
		m_confirm = interfaceTransform.FindChild( "ButtonsGrid/Resume" ).GetComponent<UIWidget>();
		m_restart = interfaceTransform.FindChild( "ButtonsGrid/Restart" ).GetComponent<UIWidget>();
		m_mainMenu = interfaceTransform.FindChild( "ButtonsGrid/MainMenu" ).GetComponent<UIWidget>();
		m_options = interfaceTransform.FindChild( "ButtonsGrid/Options" ).GetComponent<UIWidget>();
		m_energyLabel = m_restart.transform.FindChild( "EnergyLabel" ).GetComponent<UILabel>();

		m_confirm.transform.GetComponent<ButtonBehavior>().Clicked += HandleConfirmClicked;
		m_restart.transform.GetComponent<ButtonBehavior>().Clicked += HandleRestartClicked;
		m_mainMenu.transform.GetComponent<ButtonBehavior>().Clicked += HandleMainMenuClicked;
		m_options.transform.GetComponent<ButtonBehavior>().Clicked += HandleOptionsClicked;
	}

	/// <summary>
	/// False greys the button and blocks its event; true only unblocks the event and leaves any
	/// earlier grey tint in place.
	/// </summary>
	public void SetRestartAvailable( bool value ){
		m_restartAvailable = value;
		if( !value )
			FadeOutRestart();
	}
	
	public void SetBackToMainMenuAvailable( bool value ){
		m_backToMainMenuAvailable = value;
		if( !value )
			FadeOutBackToMainMenu();
	}

	private void FadeOutRestart(){
		float newAlpha = 0.4f;
		// The three-channel Color keeps alpha at 1 and multiplies red, green and blue by 0.4.
		m_restart.transform.FindChild( "Sprite" ).GetComponent<UISprite>().color = new Color( newAlpha, newAlpha, newAlpha );
	}
	
	private void FadeOutBackToMainMenu(){
		float newAlpha = 0.4f;
		m_mainMenu.transform.FindChild( "Sprite" ).GetComponent<UISprite>().color = new Color( newAlpha, newAlpha, newAlpha );
	}
	
	private void HandleConfirmClicked( object sender ) {
		if( Confirmed != null ) {
			Confirmed( this );
		}
	}

	private void HandleRestartClicked( object sender ) {
		// With no subscriber, or with the option unavailable, the click does nothing.
		if( Restart != null && m_restartAvailable ) {
			Restart( this );
		}
	}

	private void HandleMainMenuClicked( object sender ) {
		if( BackToMainMenu != null && m_backToMainMenuAvailable ) {
			BackToMainMenu( this );
		}
	}

	private void HandleOptionsClicked( object sender ) {
		if( Options != null ) {
			Options( this );
		}
	}
	
	protected override void OnShow() {
		base.OnShow();
	}

	protected override void HandleBackPressed( object sender ) {
		if( Confirmed != null ) {
			Confirmed( this );
		}
	}
}
