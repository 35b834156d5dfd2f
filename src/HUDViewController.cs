using System;
using UnityEngine;

/// <summary>
/// Klasa zarządza widokiem interfejsu wyścigu.
/// </summary>
public class HUDViewController : MonoBehaviour
{
    #region Events
    /// <summary>
    /// Gracz wcisnął Pause
    /// </summary>
    public event EventHandler Paused;
    /// <summary>
    /// Gracz zdecydował się wrócic do wyścigu, po jego pauzowaniu.
    /// </summary>
    public event EventHandler<PopupBase> Unpaused;

    /// <summary>
    /// Gracz skończył wyścig i chce zacząć od nowa.
    /// </summary>
    public event EventHandler<PopupBase> Restarted;

    /// <summary>
    /// Gracz chce skończyć wyścig i wrócić do menu głównego.
    /// </summary>
    public event EventHandler<PopupBase> BackToMainMenu;

    #endregion
    #region Properties

    /// <summary>
    /// Postęp gracza (0 - start, 1 - meta)
    /// </summary>
    public float PlayerProgress
    {
        set
        {
            m_playerProgress.Value = value;
        }
    }

    /// <summary>
    /// Postęp przeciwnika (0 - start, 1 - meta)
    /// </summary>
    public float OpponentProgress
    {
        set
        {
            m_opponentProgress.Value = value;
        }
    }

    /// <summary>
    /// Czas wyścigi w s.
    /// </summary>
    public float Time
    {
        set
        {
            m_time.text = string.Format("{0}:{1:D3}", (int)value, (int)((value - (int)value) * 1000));
        }
    }
	
	/// <summary>
	/// Szybkosc zwierzaka w km/h.
	/// </summary>
	public float Speed
	{
		set
		{
			m_speed.text = value.ToString("0") +" km/h";
			
		}
	}
	
	
    #endregion
	
    #region Public Variables

    /// <summary>
    /// Komponent, który zarządza całym wyścigiem.
    /// </summary>
    public RacingGameController m_racingGameController;

    /// <summary>
    /// Przycisk do wciskania boost'u.
    /// </summary>
    public ButtonBehavior m_boostButton;
    /// <summary>
    /// Przycisk do wciskania trick'a.
    /// </summary>
    public ButtonBehavior m_jumpButton;
    /// <summary>
    /// Przycisk do wstrzymywania wyścigu.
    /// </summary>
    public ButtonBehavior m_pauseButton;

    /// <summary>
    /// Informacja informująca gracza z jaką oceną skończył tricka / ukończył wyścig.
    /// </summary>
    public GearNotificator m_jumpNotificator;


    public UILabel m_tapToSkipLabel;

    /// <summary>
    /// Kontener z elementami HUD'a.
    /// </summary>
    public GameObject m_HUDContainer;


    /// <summary>
    /// Informacja informująca gracza o wyniku całego wyścigu.
    /// </summary>
    public RaceFinishFlag m_finishFlag;

    /// <summary>
    /// Informacja w tutoriale.
    /// </summary>
    public GameObject m_rubberTutorial;

    /// <summary>
    /// Wskaźnik nitra.
    /// </summary>
    public GasOMeter m_boostMeter;

    /// <summary>
    /// Miejsce, gdzie będą dodawane wiwszystkie popupy wstrzymujące wyścig.
    /// </summary>
    public Transform m_popupRoot;

    /// <summary>
    /// Zawiera czas wyścigu.
    /// </summary>
    public UILabel m_time;
	
	/// <summary>
	/// Pociaga predkosc gracza z komorki.
	/// </summary>
	public UILabel m_speed;

    /// <summary>
    /// Pokazuje ile trick'ów brakuje do podładowania boost'u.
    /// </summary>
    public UISlider m_boostChargeIndicator;

    /// <summary>
    /// Ikonka gracza na pasku postępu.
    /// </summary>
    public RacePlayerProgress m_playerProgress;

    /// <summary>
    /// Ikonka oponenta na pasku postępu.
    /// </summary>
    public RacePlayerProgress m_opponentProgress;

    #endregion

    #region Private Variables

    /// <summary>
    /// Zawiera tego zwierzaka, którego gracz steruje.
    /// </summary>
    private RacingAnimalController m_player;
	
	
	 #endregion

    #region Unity Interface

    private void Awake()
    {
        m_pauseButton.Clicked += HandlePauseClicked;
        m_finishFlag.gameObject.SetActive(true);
    }
	
	#endregion

    #region Private Methods

    /// <summary>
    /// Uruchamia pauzę.
    /// </summary>
    /// <param name="sender"></param>
    private void HandlePauseClicked(object sender)
    {
        if (Paused != null)
        {
            Paused(this);
        }
    }

    /// <summary>
    /// Reaguje na kliknięcie odpauzuj (wyścig) w popup'ie Pause.
    /// </summary>
    /// <param name="sender"></param>
    private void HandleUnpauseClicked(object sender)
    {
        if (Unpaused != null)
        {
            Unpaused(this, (PopupBase)sender);
        }
    }

    private void Start()
    {
        m_player = m_racingGameController.m_playerRacingAnimalController;
        m_player.JumpStarted += HandleJumpStarted;
    }

    private void OnDisable()
    {
        if (m_player != null)
        {
            m_player.JumpStarted -= HandleJumpStarted;
        }
    }

    private void HandleJumpStarted(object sender)
    {
    }

    /// <summary>
    /// Pokazuje popup od pauzy.
    /// </summary>
    /// <param name="showRestartOption">Czy pokazać opcję restartu?</param>
    /// <param name="showBackToMainMenuOption"></param>
    public void ShowPausePopup(bool showRestartOption, bool showBackToMainMenuOption = true)
    {
        var popup = (PauseMenu)PopupManager.Instance.ShowPopup(PopupManager.Popup.Pause, m_popupRoot, false);
        popup.energyCost = RaceInputData.m_energyCost;
        popup.SetRestartAvailable(showRestartOption);
        popup.SetBackToMainMenuAvailable(showBackToMainMenuOption);
        popup.Confirmed += HandleUnpauseClicked;
        popup.BackToMainMenu += HandleBackToMainMenuClicked;
        popup.Options += HandleOptionsClicked;
        popup.Restart += HandleRestartClicked;
    }

    private void HandleOptionsClicked(object sender)
    {
        ShowOptionsPopup(true);
    }

    private void HandleRestartClicked(object sender)
    {
        if (Restarted != null)
        {
            Restarted(this, (PopupBase)sender);
        }
    }

    private void HandleBackToMainMenuClicked(object sender)
    {
        if (BackToMainMenu != null)
        {
            BackToMainMenu(this, (PopupBase)sender);
        }
    }
	
	
    #endregion

    public void Reset(float trackLength)
    {

    }

    public void SetEngine(IAnimalEngine engine)
    {
    }

    public void SetResult(bool playerWon)
    {
        m_HUDContainer.SetActive(false);
        
        m_finishFlag.Show(playerWon);
    }

    #region Trick Notification

    public void NotifyGoodJump()
    {
        m_jumpNotificator.ShowSign(GearNotificator.Sign.Perfect);
    }

    public void NotifyJumpScore(float score, GearNotificator.Sign sign) 
    {
        m_jumpNotificator.ShowScore(score, sign);
    }

    public void NotifyCrash()
    {
        m_jumpNotificator.ShowSign(GearNotificator.Sign.Bad);
    }

    public void NotifyScratch()
    {
        m_jumpNotificator.ShowSign(GearNotificator.Sign.Good);
    }

    #endregion

    #region RubberTutorial

    public void ShowRubberTutorial(bool show)
    {
        m_rubberTutorial.gameObject.SetActive(show);
    }

    #endregion

    #region Boost Meter
    public void AnimateBoostMeter(float boostTime)
    {
        m_boostMeter.StartAnimation(boostTime);
    }
	
	public void StopBoostMeterAnimation()
	{
		m_boostMeter.StopAnimation();
	}
    #endregion

    #region Options
    private void ShowOptionsPopup(bool show)
    {
        var popup = (OptionsPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.Options, false);
        popup.SetOptionsMode(OptionsPopup.OptionsMode.Race);
        
    }

	#endregion
	

    /// <summary>
    /// Pokazuje lub ukrywa jump button.
    /// </summary>
    /// <param name="show"></param>
    public void ShowJumpButton(bool show)
    {
        m_jumpButton.gameObject.SetActive(show);
    }

    /// <summary>
    /// Pokazuje lub ukrywa boost button.
    /// </summary>
    /// <param name="show"></param>
    public void ShowBoostButton(bool show)
    {
        m_boostButton.gameObject.SetActive(show);
    }

    /// <summary>
    /// Pokazuje lub ukrywa pause button.
    /// </summary>
    /// <param name="show"></param>
    public void ShowPauseButton(bool show)
    {
        m_pauseButton.gameObject.SetActive(show);
    }
}
