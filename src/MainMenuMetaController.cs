/*
 * Drives the main menu scene as a set of screen controllers, one shown at a time.
 * MainMenuInputData carries the starting state and a pending upgrade across scene loads. Awake
 * hands each controller this object and subscribes to its requests. SetState applies those
 * requests, the main menu buttons and the back button, toggling controller objects, the status
 * bar, Facebook objects, ads, fades and tutorial checks.
 */
using UnityEngine;

/// <summary>
/// Stores data being used to initiate the state in the MainMenu
/// </summary>
public class MainMenuInputData
{
    /// <summary>
    /// Start reads this to pick the first state; GoBack sets it to Desktop before reloading this
    /// scene.
    /// </summary>
    public static MainMenuState MainMenuState { get; set; }
    /// <summary>
    /// SetState consumes this once on entering Garage, then clears it.
    /// </summary>
    public static string UpgradeType { get; set; }
}

public class MainMenuMetaController : MonoBehaviour
{
    public MainMenuState MenuState
    {
        get
        {
            return m_state;
        }
    }

    /// <summary>
    /// Indexed by (int)MainMenuState, so the array order must follow the enum values.
    /// </summary>
    public MainMenuBaseController[] m_controllers;
    public GameObject m_camera;
    public GameObject m_mainPanel;
    public StatusBarView m_statusBar;
    public ButtonBehavior m_backButton;
    public NotificationFriendPicker[] m_fbNotificators;
    public DesktopFacebookManager m_facebookLoginManager;
    public MainMenuFacebookManager m_facebookManager;
    public MeatSender m_meatSender;
    public MeatReceiver m_meatReceiver;
    public Transform m_animalPosition;

    private MainMenuController m_mainMenuController;
    private MainMenuState m_state = MainMenuState.Null;

#region MonoBehaviour Implemenation
    

    void Awake()
    {
        // Without initialization, the Initialization scene is loaded instead and no controllers
        // are wired.
        if ( !InitializationController.IsInitializationDone )
        {
            Application.LoadLevel( "Initialization" );
            return;
        }

         foreach( MainMenuBaseController controller in m_controllers )
        {
            controller.SetMainMenuMetaController( this );
            controller.ChangeMainMenuState += HandleChangeMainMenuState;
            controller.GoBackRequested += HandleGoBackRequested;
        }
    }

    void Start()
    {
        FindMainMenu();
        SetState( MainMenuInputData.MainMenuState );
        AudioManager.Instance.PlayMusic( AudioManager.Music.Menu, 0 );
    }
  
    void HandleGoBackRequested( object sender )
    {
        // Back requests from screens are ignored until the rigid tutorial is finished; the back
        // button itself goes straight to GoBack.
        if ( TutorialManager.Instance.WasRigidTutorialFinished() )
        {
            GoBack();
        }
    }

    void HandleChangeMainMenuState( object sender, MainMenuState data )
    {
        SetState( data );
    }
    

    private void FindNotificators()
    {
        m_fbNotificators = FindObjectsOfType<NotificationFriendPicker>();
    }

    private void FindMainMenu()
    {
        if( m_mainMenuController == null )
        {
            foreach ( MainMenuBaseController controller in m_controllers )
            {
                m_mainMenuController = controller as MainMenuController;
                if( m_mainMenuController != null ) break;
            }
        }
    }

    /// <summary>
    /// OnEnable runs after Awake but before Start, so it finds the main menu controller itself.
    /// </summary>
    void OnEnable()
    {
        FindMainMenu();
        m_mainMenuController.CustomizeSelected += HandleCustomizeSelected;
        m_mainMenuController.ShopSelected += HandleShopSelected;
        m_mainMenuController.GarageSelected += HandleGarageSelected;
        m_backButton.Clicked += HandleBackClicked;
    }

    void OnDisable()
    {
        m_mainMenuController.CustomizeSelected -= HandleCustomizeSelected;
        m_mainMenuController.ShopSelected -= HandleShopSelected;
        m_mainMenuController.GarageSelected -= HandleGarageSelected;
        m_backButton.Clicked -= HandleBackClicked;
    }

#endregion

#region Notificators
    public void ShowNotificators()
    {
        if( m_fbNotificators == null ) return;

        for( int i = 0; i < m_fbNotificators.Length; i++ )
        {
            m_fbNotificators[ i ].SlideIn();
        }
    }

    public void HideNotificators()
    {
        if( m_fbNotificators == null ) return;

        for( int i = 0; i < m_fbNotificators.Length; i++ )
        {
            m_fbNotificators[ i ].SlideOut();
        }
    }
#endregion

#region Event Handlers
    private void HandleBackClicked( object sender )
    {
        GoBack();
    }

    private void GoBack()
    {
        // The screen change runs in the fade-in callback, and SetState's final FadeOut reveals the
        // new screen. From MainMenu it reloads this scene in Desktop state; from any other state
        // it returns to MainMenu.
        Fade.Instance().FadeIn( ( t ) =>
            {
                if ( m_state == MainMenuState.MainMenu )
                {
                    MainMenuInputData.MainMenuState = MainMenuState.Desktop;
                    Application.LoadLevel( "MainMenu" );
                    return;
                }

                SetState( MainMenuState.MainMenu );
            } );
    }


    private void HandleGarageSelected( object sender )
    {
        SetState( MainMenuState.Garage );
    }

    private void HandleShopSelected( object sender )
    {
        SetState( MainMenuState.Shop );
    }

    private void HandleCustomizeSelected( object sender )
    {
        SetState( MainMenuState.Customize );
    }
#endregion

#region Private Methods

    private void PlayEnterMainMenuEffects()
    {
        m_mainPanel.SetActive( true );
        m_mainPanel.animation.Play();
        m_camera.animation.Play();
        // Buttons stay disabled until the panel's animation reports it has finished; that handler
        // re-enables them and runs the deferred tutorial check.
        m_mainPanel.GetComponent<AnimationEvents>().AnimationFinished += HandleMainMenuInAnimationFinished;

        //while animation is playing disable all buttons       
        SetAllButtonsEnabled( false );
    }

    private void HandleMainMenuInAnimationFinished( object sender )
    {
        SetAllButtonsEnabled( true );
        TutorialManager.Instance.CheckForTutorialStep();
    }

    private void SetAllButtonsEnabled( bool value )
    {
        ButtonBehavior[] behaviours = GameObject.FindObjectsOfType<ButtonBehavior>();
        foreach ( ButtonBehavior b in behaviours )
        {
            b.SetEnabled( value );
        }
    }

    private void SetState( MainMenuState newState )
    {
        var prevState = m_state;
        // prevState keeps the old state after m_state is overwritten below, for the Guide check.
        bool callCheckTut = true;


        // Entering from Desktop plays the entry animation, and the tutorial check waits for that
        // animation to finish instead of running at the end.
        if ( newState == MainMenuState.MainMenu && m_state == MainMenuState.Desktop )
        {
            callCheckTut = false;
            PlayEnterMainMenuEffects();
        }

        // The back button is shown only when the player owns at least one animal.
        m_backButton.gameObject.SetActive( Player.Instance.Animals.Count != 0 );
       
        if ( newState != MainMenuState.Desktop )
        {
                    m_statusBar.gameObject.SetActive( true );
        }

        //if in main menu and have no animal buy animal
        if ( newState == MainMenuState.MainMenu && Player.Instance.Animals.Count == 0 )
        {
            // The recursive call performs the whole transition to Shop, so returning here skips
            // the rest of the MainMenu request; any entry effects started above have already
            // begun.
            SetState( MainMenuState.Shop );
            return;
        }
        
        // Facebook objects change only for MainMenu and Desktop; other states keep whatever was
        // last set.
        SetFacebookManagerState( newState );

        // A free refill happens on entering MainMenu with zero energy, but only if the free refill
        // hasn't been used yet.
        if ( newState == MainMenuState.MainMenu && Player.Instance.Energy.Value == 0 && !Player.Instance.Energy.FreeRefillUsed )
        {
            FreeRefillHelper.FreeRefill();
        }

        // m_state still holds the old state here, so this runs when leaving Shop and refreshes the
        // status bar's animal panel to the active animal.
        if( m_state == MainMenuState.Shop )
        {
            m_statusBar.m_animalPanel.SetAnimal( Player.Instance.ActiveAnimal, false );
        }              

        if ( newState != MainMenuState.Desktop )
        {
            m_mainPanel.SetActive( true );
            m_camera.animation.Play();
        }

        // ChangeControllers reads m_state as the outgoing state, so it must run before the
        // assignment; SetupPettingZoo reads it as the new state, so it must run after.
        ChangeControllers( newState );
        m_state = newState;
        SetupPettingZoo();

        if ( newState == MainMenuState.MainMenu )
        {
            // Coming back from Garage does not notify the Guide.
            if ( TutorialManager.Instance.WasRigidTutorialFinished() && prevState != MainMenuState.Garage )
                Guide.Instance().NotifyEnterToMainMenu();

            InterstitialManager.Instance.ShowInterstitialAd( "mainMenu" );
        }

        GlobalStrings.Instance.FillLabels();

        if ( newState == MainMenuState.Garage )
        {
            GarageController garageController = m_controllers[ ( int ) newState ] as GarageController;
            // A pending UpgradeType is selected once and then cleared; otherwise the garage opens
            // on "reflex".
            if ( garageController != null && !string.IsNullOrEmpty( MainMenuInputData.UpgradeType ) )
            {
                garageController.SelectUpgrade( MainMenuInputData.UpgradeType );
                MainMenuInputData.UpgradeType = null;
            }
            else
            {
                garageController.SelectUpgrade( "reflex" );
            }

            InterstitialManager.Instance.ShowInterstitialAd( "upgrade" );
        }

        if ( newState == MainMenuState.Customize )
        {
            InterstitialManager.Instance.ShowInterstitialAd( "customize" );
        }

        if ( newState == MainMenuState.Shop )
        {
            InterstitialManager.Instance.ShowInterstitialAd( "petShop" );
        }

        // Every transition ends with a fade-out, matching the fade-in that GoBack starts.
        Fade.Instance().FadeOut( null, null, null );

        if ( callCheckTut )
        {
            TutorialManager.Instance.CheckForTutorialStep();
        }

    }

    /// <summary>
    /// Desktop shows the login manager; MainMenu swaps it for the Facebook manager and the meat
    /// sender and receiver.
    /// </summary>
    private void SetFacebookManagerState( MainMenuState newState )
    {
        if ( newState == MainMenuState.MainMenu )
        {
            m_facebookLoginManager.gameObject.SetActive( false );
            m_facebookManager.gameObject.SetActive( true );
            m_meatReceiver.gameObject.SetActive( true );
            m_meatSender.gameObject.SetActive( true );
        }
        else if ( newState == MainMenuState.Desktop )
        {
            m_facebookLoginManager.gameObject.SetActive( true );
            m_facebookManager.gameObject.SetActive( false );
            m_meatReceiver.gameObject.SetActive( false );
            m_meatSender.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Deactivate runs before the old object is hidden, and Activate runs after the new one is
    /// shown. Moving to the same state deactivates and then reactivates the same controller, and
    /// Null is never used as an index.
    /// </summary>
    private void ChangeControllers( MainMenuState newState )
    {
        // Deactivate controller
        if ( m_state != MainMenuState.Null ) m_controllers[ ( int ) m_state ].Deactivate();
        // Hide controller GameObject
        if ( m_state != MainMenuState.Null ) m_controllers[ ( int ) m_state ].gameObject.SetActive( false );
		
        // Show controller GameObject
        if ( newState != MainMenuState.Null ) m_controllers[ ( int ) newState ].gameObject.SetActive( true );
        // Activate controller
        if ( newState != MainMenuState.Null ) m_controllers[ ( int ) newState ].Activate();
    }

    private void SetupPettingZoo()
    {
        // m_controllers[4] is PettingZooController
        m_controllers[ 4 ].gameObject.SetActive( m_state == MainMenuState.MainMenu );
    }

    #endregion


#region Static methods
    /// <summary>
    /// Returns false and leaves state unchanged unless the MainMenu scene is loaded and an object
    /// named MainController carries this component; otherwise it writes that component's current
    /// state.
    /// </summary>
    public static bool GetCurrentState( ref MainMenuState state )
    {
        if ( Application.loadedLevelName != "MainMenu" ) return false;
        var go = GameObject.Find( "MainController" );
        if ( go == null ) return false;
        var metaController = go.GetComponent<MainMenuMetaController>();
        if ( metaController == null ) return false;
        state = metaController.MenuState;
        return true;
    }
#endregion
}
