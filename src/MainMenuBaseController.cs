/*
 * Base for menu screens. Subclasses raise requests through RequestMainMenuStateChange and
 * RequestGoBack, which fire events the meta controller subscribes to after handing itself over via
 * SetMainMenuMetaController. Activate and Deactivate are empty hooks that the meta controller
 * calls when screens change.
 */
using UnityEngine;

public class MainMenuBaseController : MonoBehaviour
{
    public event EventHandler<MainMenuState> ChangeMainMenuState;
    public event EventHandler GoBackRequested;

    protected MainMenuMetaController MainMenuMetaController
    {
        get
        {
            return m_mainMenuMetaController;
        }
    }

    private bool m_backButtonRegistered;
    private MainMenuMetaController m_mainMenuMetaController;

    public virtual void Activate()
    {}

    public virtual void Deactivate()
    {}

    public void SetMainMenuMetaController( MainMenuMetaController mainMenuMetaController )
    { 
        m_mainMenuMetaController = mainMenuMetaController; 
    }


    protected void RegisterDefaultBackButtonBehaviour()
    {
        
        Debug.Log( this.ToString() + ".ReqisterDefaultBackButtonBehaviour()" );
        // The flag keeps at most one handler registered per screen, so repeated calls don't stack
        // several go-back handlers.
        if ( m_backButtonRegistered ) return;

        BackButtonHandler.Instance.OnBackPressed( t =>
            {
                Debug.Log( this.ToString() + " default OnBackPressed" );
                this.RequestGoBack();
            } );

        m_backButtonRegistered = true;
    }

    protected void UnregisterBackButtonBehaviour()
    {
        // Does nothing unless this screen registered a handler.
        if ( !m_backButtonRegistered ) return;

        BackButtonHandler.Instance.UnregisterLastBackHandler();
        m_backButtonRegistered = false;
    }
    
    public virtual void RequestMainMenuStateChange( MainMenuState state )
    {
        if( ChangeMainMenuState != null )
        {
            ChangeMainMenuState( this, state );
        }
    }

    public virtual void RequestGoBack()
    {
        if( GoBackRequested != null )
        {
            GoBackRequested( this );
        }
    }
}
