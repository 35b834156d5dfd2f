/*
 * Runs the level-up popup as a small state machine. The effect controller's fill-finished
 * notification moves it from filling the bar to the gem appearing, and the diamond's in-animation
 * moves it to gem ready. The claim button either skips the fill ahead or, once the gem is showing,
 * grants the reward and sends the diamond out. The popup closes when that out-animation ends, or
 * at once if the claim came while the gem was still appearing.
 */
using UnityEngine;

public class LevelUpPopup : PopupBase
{
    private EffectState m_effectState = EffectState.FillingProgressBar;
    private bool m_debug_popupIsClosed = false;

    public UILabel m_levelLabel;
    public UILabel m_rewardLabel;
    public LevelUpEffectController m_effectController;
    public GameObject m_progressBar;
    public GameObject m_glow;
    public ButtonBehavior m_claimButton;
    public DiamondAnimator m_diamond;

    private UILabel m_text;
    private int m_reward = 0;
    private int m_previousLevel;
    private int m_newLevel;

    public int PreviousLevel { get { return m_previousLevel; } set { m_previousLevel = value; } }
    public int NewLevel { get { return m_newLevel; } set { m_newLevel = value; } }
    /// <summary>
    /// Keeps the label, the diamond's count and the stored amount in step; OnClaim pays out the
    /// stored amount.
    /// </summary>
    public int Reward
    {
        set
        {
            m_rewardLabel.text = "&hard; " + value.ToString();
            m_diamond.diamondCount = value;
            m_reward = value;
        }
        get
        {
            return m_reward;
        }
    }

    public event EventHandler Confirmed;

    void Start()
    {
        m_text = transform.FindChild( "Interface" ).FindChild( "Text" ).GetComponent<UILabel>();
        m_text.text = GlobalStrings.Instance.DictOfStrings["popup-level-text"][0];
        // This is assignment rather than += because EffectFinished is a single-delegate property;
        // the two glow notifications are events and are added to.
        m_effectController.EffectFinished = new EventHandler( OnEffectFinished );
        m_effectController.FadeOutGlow += new EventHandler( HandleFadeOutGlow );
        m_effectController.FadeInGlow += new EventHandler( HandleFadeInGlow );

        // PreviousLevel must be set before Start runs; OnEffectFinished later swaps in NewLevel.
        m_levelLabel.text = m_previousLevel.ToString();
        m_diamond.gameObject.SetActive( false );
        
        NGUITools.SetActive( m_rewardLabel.gameObject, false );

        m_diamond.AnimationOutFinished += new EventHandler( HandleAnimationOutFinished );
        m_diamond.AnimationInFinished += new EventHandler( HandleAnimationInFinished );

        m_claimButton.Clicked += new EventHandler( OnClaim );
    }


    void HandleAnimationInFinished( object sender )
    {
        m_effectState = EffectState.GemReady;
    }

    void HandleAnimationOutFinished( object sender )
    {
        HidePopup();
        PopupManager.Instance.CloseTop();
        if ( m_debug_popupIsClosed ) throw new System.Exception( "POPUP JUZ BYL ZAMKNIETY" );
        m_debug_popupIsClosed = true;
    }

    void HandleFadeInGlow( object sender )
    {
        m_glow.animation.Play( "LevelUpGlowIn" );
    }

    void HandleFadeOutGlow( object sender )
    {
        m_glow.animation.Play( "LevelUpGlowOut" );
    }

    void HandleConfirmClicked( object sender )
    {
        if ( Confirmed != null ) Confirmed( this );
    }

    void OnClaim( object sender )
    {
        // While the bar is filling, a tap only jumps the fill animation to 90% of its length, and
        // only if it is earlier; the last tenth still plays and ends the fill.
        if ( m_effectState == EffectState.FillingProgressBar )
        {
            if ( m_effectController.animation["LevelUpProgressFill"].normalizedTime < 0.9f )
            {
                m_effectController.animation["LevelUpProgressFill"].normalizedTime = 0.9f;
            }
        }
        else if ( m_effectState == EffectState.GemAppearing || m_effectState == EffectState.GemReady )
        {
            HandleConfirmClicked( this );
            // A new delegate for the same method and target compares equal, so this removes the
            // Start subscription and later taps do nothing.
            m_claimButton.Clicked -= new EventHandler( OnClaim );
            LevelUpManager.Instance.ApplyLevelUp();

            m_diamond.animation.Play( "LevelUpDiamondOut" );
            m_claimButton.enabled = false;

            // The reward is added to the balance, reported as hard-currency income from level-up,
            // and saved immediately.
            Player.Instance.Diamonds += m_reward;
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource( m_reward, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "levelUp" ));
            Player.Instance.Save();


            // If the gem was still appearing, the popup closes right away instead of waiting for
            // the diamond's out-animation.
            if ( m_effectState == EffectState.GemAppearing )
            {
                HidePopup();
                PopupManager.Instance.CloseTop();
            }
                
            m_effectState = EffectState.GemClaimed;
        }
        else if ( m_effectState == EffectState.GemClaimed )
        { }
    }

    void OnEffectFinished( object sender )
    {
        m_effectState = EffectState.GemAppearing;
        NGUITools.SetActive( m_diamond.gameObject, true );
        m_levelLabel.text = NewLevel.ToString();
        animation.Play( "LevelUpProgressBarOut" );
    }

    /// <summary>
    /// Swaps the level display for the reward label and shows the second popup string.
    /// </summary>
    void OnProgressBarOut()
    {
        NGUITools.SetActive( m_rewardLabel.gameObject, true );
        NGUITools.SetActive( m_levelLabel.transform.parent.gameObject, false );
        m_text.text = GlobalStrings.Instance.DictOfStrings["popup-level-text"][1];
    }

    void HidePopup()
    {
        transform.FindChild( "Background" ).gameObject.SetActive( false );
        m_text.gameObject.SetActive( false );
        m_rewardLabel.gameObject.SetActive( false );
    }

    void DeactivateProgressBar()
    {
        // The list includes the bar itself. An object stays active only if it or a descendant
        // holds a ParticleSystem, so particle effects remain while the rest of the bar disappears.
        foreach ( Transform child in m_progressBar.GetComponentsInChildren<Transform>() )
        {
            child.gameObject.SetActive( child.GetComponent<ParticleSystem>() != null || child.GetComponentsInChildren<ParticleSystem>().Length > 0 );
        }
    }

    /// <summary>
    /// Empty override, so a back press has no effect on this popup.
    /// </summary>
    protected override void HandleBackPressed( object sender )
    {}

    /// <summary>
    /// Stages in order: OnEffectFinished leads to GemAppearing, the diamond's in-animation leads to
    /// GemReady, and a valid claim leads to GemClaimed, after which taps do nothing.
    /// </summary>
    private enum EffectState
    {
        FillingProgressBar,
        GemAppearing,
        GemReady,
        GemClaimed,
    }
}
