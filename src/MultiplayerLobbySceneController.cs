/*
 * Runs the multiplayer lobby scene. Awake builds a view model around this controller and hands it
 * to the view. The view sends button clicks to the view model, which passes them back to the
 * public *Pressed methods here. PopupManager open and close notifications become the
 * PopupWillAppear and PopupClosed events that the view model listens to. Starting a race checks
 * energy, copies opponent and reward data from MultiplayerHelper into RaceInputData's static
 * fields, charges energy, saves, and loads a randomly chosen race scene inside a fade callback.
 * Analytics events are built from the view model's current player snapshots.
 */
using System;
using Multiplayer;
using UnityEngine;

public class MultiplayerLobbySceneController : MonoBehaviour
{
    /// <summary>
    /// Awake dereferences this without a null check, so it must be assigned before the scene
    /// starts.
    /// </summary>
    public MultiplayerLobbyView m_mainView = null;
    
    /// <summary>
    /// Created in Awake and shared with the view; it calls back into this controller for button
    /// actions and reward values.
    /// </summary>
    private MultiplayerLobbyViewModel m_mainViewModel = null;
    
    private void Awake()
    {
        // Built in Awake because Unity runs Awake before OnEnable, and OnEnable subscribes through
        // this reference; creating it any later would throw there.
        this.m_mainViewModel = new MultiplayerLobbyViewModel(this);
        this.m_mainView.SetViewModel(this.m_mainViewModel); 
    }
     
    private void Start()
    {
        // Start runs after OnEnable, so the view model's refresh handlers are already attached
        // when its Start requests a refresh or replays a finished search.
        this.m_mainViewModel.Start();
        
        Fade.Instance().FadeOut(null, null, 1f, 3f);
        InterstitialManager.Instance.ShowInterstitialAd("mpLobby", null);
    }

    private void OnEnable()
    {
        this.m_mainViewModel.OnEnable();

        MultiplayerHelper.Instance().MultiplayerGameRefreshed += HandleMultiplayerGameRefreshed;
        // OnDisable removes this with UnregisterLastBackHandler rather than by reference, so the
        // pairing holds only while this is still the most recently registered back handler.
        BackButtonHandler.Instance.OnBackPressed(delegate(System.Object t)
        {
            this.BackToMainMenu();
        });

        PopupManager.Instance.PopupOpened += HandlePopupOpened;
        PopupManager.Instance.PopupClosed += HandlePopupClosed;
        // Every search completion reaches TrackMPMenuRefresh, which reports only the successful
        // ones.
        this.m_mainViewModel.SearchingForPlayerFinished += TrackMPMenuRefresh;
    }

    private void OnDisable()
    {
        this.m_mainViewModel.OnDisable();

        MultiplayerHelper.Instance().MultiplayerGameRefreshed -= HandleMultiplayerGameRefreshed;
        BackButtonHandler.Instance.UnregisterLastBackHandler();

        PopupManager.Instance.PopupOpened -= HandlePopupOpened;
        PopupManager.Instance.PopupClosed -= HandlePopupClosed;
        this.m_mainViewModel.SearchingForPlayerFinished -= TrackMPMenuRefresh;
    }
    
    /// <summary>
    /// Raised by OnPopupStateChanged when a popup is on screen after an open or close; the view
    /// model uses it to hide the lobby animals.
    /// </summary>
    public event System.Action PopupWillAppear;

    /// <summary>
    /// Raised by OnPopupStateChanged once no popup is on screen; the view model uses it to show the
    /// animals again.
    /// </summary>
    public event Action PopupClosed;
    
    public void BackButtonPressed()
    {
        BackToMainMenu();
    }
    
    public void StartButtonPressed()
    {
        // Energy equal to the cost is enough: with energy 5 and cost 5, 5 < 5 is false and
        // StartRace runs; with energy 4 the energy popup opens instead.
        if (Player.Instance.Energy.Value < GlobalSettings.Instance.Multiplayer.EnergyCost)
        {
            ShowNotEnoughEnergyPopup();
        }
        else
        {
            StartRace();
        }
    }
    
    public void FindOpponentButtonPressed()
    {
        // Counted before tracking, so the analytics event for this click already includes it.
        this.m_mainViewModel.FindOpponentCount++;
        this.TrackFindOpponent();

        // Chooses the refresh argument from the current status. ReadyNoOpponent passes false.
        // Ready passes true only for a non-bot opponent, and a bot opponent passes false. Any
        // other status passes true.
        switch (MultiplayerHelper.Instance().GetGameStatus())
        {
        case MultiplayerHelper.GameStatus.ReadyNoOpponent:
        {
            RegisterForMultiplayer(false);                
            return;
        }
        case MultiplayerHelper.GameStatus.Ready:
        {
            RegisterForMultiplayer(!MultiplayerHelper.Instance().IsOpponentBot);
            break;
        }
        default:
        {
            RegisterForMultiplayer(true);
            break;
        }
        }
    }
    
    public void LeaderboardButtonPressed()
    {
        this.m_mainView.m_leaderboards.Open();
    }
    
    private void BackToMainMenu()
    {
        // The state flag and scene load run inside the FadeIn callback, so the main menu loads
        // when the fade invokes it, not at the moment of this call.
        Fade.Instance().FadeIn(delegate(System.Object t)
        {
            MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
            SceneLoader.Instance.Load("MainMenu");
        });
    }
    
    private void RegisterForMultiplayer(bool startNewMatch)
    {
        // The controller and the view model each react to the outcome through their own
        // MultiplayerGameRefreshed handlers.
        MultiplayerHelper.Instance().RefreshMultiplayerGame(startNewMatch);
    }
    
    private void ShowFailedPopup()
    {
        SingleOptionPopup singleOptionPopup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption);
        singleOptionPopup.titleText = GlobalStrings.Instance.DictOfStrings["popup-cannotStartMultiplayer-title"][0];
        singleOptionPopup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-cannotStartMultiplayer-text"][0];
        // Clicking the failure popup's button leaves the lobby for the main menu.
        singleOptionPopup.ButtonClicked += delegate(System.Object sender)
        {
            this.BackToMainMenu();
        };
    }
    
    private void ShowNotEnoughEnergyPopup()
    {
        YesNoPopup yesNoPopup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, false);
        yesNoPopup.titleText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughEnergy-title"][0];
        yesNoPopup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughEnergy-text"][0];
        // Confirm closes the top popup, which is this one, before opening the energy purchase
        // popup; cancel only closes it.
        yesNoPopup.Confirmed += delegate(object sender)
        {
            PopupManager.Instance.CloseTop();
            this.ShowEnergyShopPopup();
        };
        yesNoPopup.Cancelled += delegate(object sender)
        {
            PopupManager.Instance.CloseTop();
        };
    }
    
    private void ShowEnergyShopPopup()
    {
        EnergyPanel.ShowBuyEnergyPopup();
    }
    
    /// <summary>
    /// Returns false with no side effects when the status is neither Ready nor ReadyNoOpponent or
    /// when there is no opponent. Energy is charged only after these checks pass.
    /// </summary>
    private bool StartRace()
    {
        MultiplayerHelper.GameStatus gameStatus = MultiplayerHelper.Instance().GetGameStatus();
        if (gameStatus != MultiplayerHelper.GameStatus.Ready && gameStatus != MultiplayerHelper.GameStatus.ReadyNoOpponent)
        {
            return false;
        }
        Multiplayer.Player opponent = MultiplayerHelper.Instance().Opponent;
        if (opponent == null)
        {
            return false;
        }
        // Both outcomes are priced from the current ranks and ratings. The win reward supplies
        // points, coins and experience; the loss reward supplies points and defeat experience.
        MultiplayerPointsCalc.Reward winReward = this.GetReward(true);
        MultiplayerPointsCalc.Reward loseReward = this.GetReward(false);
        // Stores both names and photos, the local rank and both possible point changes for the
        // race scene to read.
        RaceInputData.Multiplayer.Set(true,
            SocialManager.Instance.LocalPlayerName,
            MultiplayerHelper.Instance().PlayerPhoto,
            opponent.PlayerName,
            MultiplayerHelper.Instance().OpponentPhoto,
            MultiplayerHelper.Instance().PlayerRank,
            winReward.Points,
            loseReward.Points);
        RaceInputData.m_opponentAnimalType = opponent.AnimalType;
        RaceInputData.m_opponentAnimalName = "OPPONENT";
        RaceInputData.m_opponentAnimalColorOption = opponent.ColorIndex;
        // A multiplayer race is not a daily, first or tiered race, so these static fields are
        // overwritten with those defaults in case an earlier race left other values.
        RaceInputData.m_isDailyRace = false;
        RaceInputData.m_isFirstRace = false;
        RaceInputData.m_tierIndex = 0;
        RaceInputData.m_tierEvent = null;
        RaceInputData.m_reward = winReward.Coins;
        RaceInputData.m_energyCost = GlobalSettings.Instance.Multiplayer.EnergyCost;
        RaceInputData.m_experience = winReward.Exp;
        RaceInputData.m_experienceDefeat = loseReward.Exp;
        // The track is picked at random here, and the same value selects the scene that FadeIn
        // loads below.
        RaceInputData.m_trackType = this.GetTrackType();
        RaceInputData.m_opponentsOverallSkill = MultiplayerHelper.CalculateRating(opponent);
        RaceInputData.m_engineParams = this.CreateOpponentEngineParams(opponent);
        if (RaceInputData.m_engineParams == null)
        {
            return false;
        }
        // A fresh Ai settings object carries the multiplayer jump probability as its gear
        // probability.
        RaceInputData.m_ai = new GlobalSettingsDataXML.Ai();
        RaceInputData.m_ai.GearProbability = GlobalSettings.Instance.Multiplayer.JumpProbability;
		
        // The cost is charged and the played-race count saved here, before the fade begins.
        Player.Instance.Energy.Decrease(GlobalSettings.Instance.Multiplayer.EnergyCost);
        Player.Instance.PlayerProgress.mpRacesPlayed = Player.Instance.PlayerProgress.mpRacesPlayed + 1;
        Player.Instance.Save();
		
        // Fades the menu music out and the race music in, two seconds each.
        AudioManager.Instance.FadeOutMusic(AudioManager.Music.Menu, 2f);
        AudioManager.Instance.PlayMusic(AudioManager.Music.Race, 0f);
        AudioManager.Instance.FadeInMusic(AudioManager.Music.Race, 2f);



        // The scene name is computed now and passed as FadeIn's argument. The callback casts it
        // back to string, requests a new-match refresh and then loads that scene.
        Fade.Instance().FadeIn(delegate(System.Object raceSceneName)
        {
            RegisterForMultiplayer(true);
            SceneLoader.Instance.Load((string)raceSceneName);
        }, TrackTypeMethods.ToSceneName(RaceInputData.m_trackType));
        // Tracked at once, without waiting for the fade callback.
        this.TrackGo();
        return true;
    }
    
    /// <summary>
    /// Public because the view model's GetReward calls it to show the win coin value. Combines the
    /// local rank and the active animal's overall rating with the opponent's rank and computed
    /// rating.
    /// </summary>
    public MultiplayerPointsCalc.Reward GetReward(bool win)
    {
        return MultiplayerPointsCalc.CalcPoints(win,
            MultiplayerHelper.Instance().PlayerRank,
            Player.Instance.ActiveAnimal.OverallRating,
            MultiplayerHelper.Instance().OpponentRank,
            MultiplayerHelper.CalculateRating(MultiplayerHelper.Instance().Opponent));
    }
    
    private GlobalSettingsData.EngineParams CreateOpponentEngineParams(Multiplayer.Player mpPlayer)
    {
        string animalType;
        string attachment;
        // Splits the opponent's AnimalType into a base type and an attachment. Only the base type
        // feeds the engine parameters, and the attachment is discarded.
        GameUtils.SeparateAnimalTypeFromAttachement(mpPlayer.AnimalType, out animalType, out attachment);
        return new GlobalSettingsDataXML.EngineParams(
            GlobalSettings.Instance.CreateEngineParameters(
                animalType, 
                mpPlayer.MusclesLevel, 
                mpPlayer.LungsLevel, 
                mpPlayer.HeartLevel, 
                mpPlayer.BellyLevel, 
                mpPlayer.ButtocksLevel));
    }
    
    private TrackType GetTrackType()
    {
        TrackType[] trackTypes = new TrackType[]
        {
            TrackType.Desert,
            TrackType.Jungle,
            TrackType.Ice
        };
        // Random.Range with int bounds excludes the maximum, so the index is 0, 1 or 2 with equal
        // chance.
        return trackTypes[UnityEngine.Random.Range(0, trackTypes.Length)];
    }
    
    private void OnPopupStateChanged()
    {
        // Both popup events land here, and the choice depends only on IsPopupOnScreen, not on
        // which event fired. If one popup closes while another is still on screen, PopupWillAppear
        // is raised again.
        if (PopupManager.Instance.IsPopupOnScreen)
        {
            if (null != PopupWillAppear)
            {
                PopupWillAppear();
            }
        }
        else
        {
            if (null != PopupClosed)
            {
                PopupClosed();    
            }
        }
    }
    
    #region Analytics
    
    /// <summary>
    /// Local animal type is filled whenever a local player exists. Opponent fields are filled only
    /// when not searching and a remote player exists; otherwise they keep their defaults, and each
    /// caller's isEventValid check decides whether the event is sent.
    /// </summary>
    private AnalyticsEvent.MPMenuRefresh GetBaseMenuEvent()
    {
        AnalyticsEvent.MPMenuRefresh mpMenuRefresh = new AnalyticsEvent.MPMenuRefresh();
        if (this.m_mainViewModel.LocalPlayer != null)
        {
            mpMenuRefresh.localAnimalType = this.m_mainViewModel.LocalPlayer.AnimalType;
        }
        if (!this.m_mainViewModel.IsSearchingForPlayer && this.m_mainViewModel.RemotePlayer != null)
        {
            mpMenuRefresh.opponentTierLevel = GameUtils.GetAnimalTier(GameUtils.GetBaseAnimalType(this.m_mainViewModel.RemotePlayer.AnimalType));
            mpMenuRefresh.opponentRating = this.m_mainViewModel.RemotePlayer.Rating;
            mpMenuRefresh.opponentAnimalType = this.m_mainViewModel.RemotePlayer.AnimalType;
            mpMenuRefresh.opponentRank = this.m_mainViewModel.RemotePlayer.Rank;
            mpMenuRefresh.difficulty = this.m_mainViewModel.GetDifficulty();
            mpMenuRefresh.findOpponentCount = this.m_mainViewModel.FindOpponentCount;
        }
        return mpMenuRefresh;
    }
    
    private void TrackMPMenuRefresh(bool success)
    {
        // Failed searches are not reported.
        if (!success)
        {
            return;
        }
        AnalyticsEvent.MPMenuRefresh baseMenuEvent = this.GetBaseMenuEvent();
        if (baseMenuEvent.isEventValid())
        {
            AnalyticsProvider.TrackEvent(baseMenuEvent);
        }
    }
    
    private void TrackFindOpponent()
    {
        // Wraps the current menu snapshot; the caller has already incremented FindOpponentCount.
        AnalyticsEvent.MPFindOpponentClicked mpFindOpponentClicked = new AnalyticsEvent.MPFindOpponentClicked(this.GetBaseMenuEvent());
        if (mpFindOpponentClicked.isEventValid())
        {
            AnalyticsProvider.TrackEvent(mpFindOpponentClicked);
        }
    }
    
    private void TrackGo()
    {
        // Sent without a validity check, with the number of opponent requests since the view
        // model's Start reset the count.
        AnalyticsEvent.MPGoButtonClicked ev = new AnalyticsEvent.MPGoButtonClicked(this.m_mainViewModel.FindOpponentCount);
        AnalyticsProvider.TrackEvent(ev);
    }

    private void TrackConnectionFail()
    {
        // Reports the currently loaded scene name with the failure.
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.MPConnectionFail(Application.loadedLevelName));
    }
    #endregion
    
    #region EventHandlers
    
    private void HandleMultiplayerGameRefreshed()
    {
        // Only Failed is handled here; the view model handles the same event to rebuild its
        // snapshots.
        MultiplayerHelper.GameStatus gameStatus = MultiplayerHelper.Instance().GetGameStatus();
        if (gameStatus == MultiplayerHelper.GameStatus.Failed)
        {
            TrackConnectionFail();
            ShowFailedPopup();
        }
    }
    
    /// <summary>
    /// Both popup handlers ignore the popup argument and defer to OnPopupStateChanged.
    /// </summary>
    private void HandlePopupOpened(PopupBase popup)
    {
        this.OnPopupStateChanged();
    }
    
    private void HandlePopupClosed(PopupBase popup)
    {
        this.OnPopupStateChanged();
    }
    
    #endregion
}
