/*
 * Settings popup for music, effects and web links. Awake wires six button handlers, sets the two
 * toggles from stored options and shows the version text; OnDestroy removes the same handlers. A
 * toggle writes volume 1 or 0 to the audio manager at once and to Options. Options is saved only
 * when the popup closes through exit or back. Race mode hides one panel.
 */
using UnityEngine;

public class OptionsPopup : PopupBase {

	public enum OptionsMode{
		Full,
		Race
	};

	public ButtonBehavior m_exitButton;
	public ButtonBehavior m_termsButton;
    public ButtonBehavior m_supportButton;
    public ButtonBehavior m_policyButton;
	public ToggleButtonView m_musicButton;
	public ToggleButtonView m_effectsButton;
	public UILabel m_versionLabel;
	
	public UIWidget m_fullPanel;
	public UIWidget m_hideInRacePanel;

	protected override void Awake() {
		base.Awake();
		
		RegisterEvents();
		RefreshView();

		// Shows the bundle version and the settings version joined by a dot, followed by ", " and
		// the remote id when the player has one.
		m_versionLabel.text = BundleVersion.Value + "." + GlobalSettings.Instance.Version;
        
        if(Player.Instance.HasRemoteId) {
            m_versionLabel.text += ", " + Player.Instance.RemoteId;
        }

        GlobalStrings.Instance.FillLabels();
	}

	private void OnDestroy() {
		UnregisterEvents();
	}

	/// <summary>
	/// Full changes nothing; only Race hides a panel.
	/// </summary>
	public void SetOptionsMode( OptionsMode mode ){
		switch( mode ){
		case OptionsMode.Race:
			m_hideInRacePanel.gameObject.SetActive( false );
			break;
		}
	}
	
	public void ExitButtonClicked( object sender ) {
		Close();
	}

	private void Close() {
		Options.Instance.Save();
		PopupManager.Instance.CloseTop();
	}

	private void RegisterEvents(){
		m_musicButton.Clicked += MusicToggleClicked;
		m_effectsButton.Clicked += EffectsToggleClicked;
		m_exitButton.Clicked += ExitButtonClicked;

		m_termsButton.Clicked += TermsButtonClicked;
        m_policyButton.Clicked += PolicyButtonClicked;
        m_supportButton.Clicked += SupportButtonClicked;
	}

	private void UnregisterEvents(){
		m_musicButton.Clicked -= MusicToggleClicked;
		m_effectsButton.Clicked -= EffectsToggleClicked;
		m_exitButton.Clicked -= ExitButtonClicked;
		
		m_termsButton.Clicked -= TermsButtonClicked;
        m_policyButton.Clicked -= PolicyButtonClicked;
        m_supportButton.Clicked -= SupportButtonClicked;
	}

	private void MusicToggleClicked( object sender ) {
		// Each toggle state maps to full or silent volume; no level in between is set.
		float volume = ( sender as ToggleButtonView ).Enabled ? 1 : 0;
		AudioManager.Instance.MusicVolume = volume;
		Options.Instance.MusicVolume = volume;
	}
	
	private void EffectsToggleClicked( object sender ) {
		float volume = ( sender as ToggleButtonView ).Enabled ? 1 : 0;
		AudioManager.Instance.SoundVolume = volume;
		Options.Instance.SoundVolume = volume;
	}

    private void PolicyButtonClicked(object sender)
    {
        WebOpener.OpenPrivacyPolicyWebPage();
    }

	private void TermsButtonClicked( object sender ) {
		WebOpener.OpenTermsOfUseWebPage();
	}

    private void SupportButtonClicked(object sender)
    {
        WebOpener.OpenSupportWebPage();
    }

	private void RefreshView() {
		// Stored volumes of 0.5 and up show as on, so 0.3 shows off and 0.7 shows on.
		m_musicButton.Enabled = Options.Instance.MusicVolume >= 0.5 ? true : false;
		m_effectsButton.Enabled = Options.Instance.SoundVolume >= 0.5 ? true : false;
	}

	/// <summary>
	/// Back acts like the exit button, so options are saved either way.
	/// </summary>
	protected override void HandleBackPressed( object sender ) {
		Close();
	}
}
