/*
 * Drives the map screen's event panel for one tier. A caller first sets the tier with
 * SetTierIndex, then picks an event with SelectTierEvent, which loads that TierEvent from player
 * progress and fills the panel through RefreshEventPanelView. Difficulty clicks, energy changes
 * and the daily cooldown timer all lead back to RefreshEventPanelView, which recomputes
 * difficulty, reward and availability. Starting a race checks energy, copies opponent, reward and
 * track data into the static RaceInputData, spends the energy, saves the player and fades to the
 * scene chosen by ChooseRaceMap. When energy is short, a free refill or a buy popup is offered,
 * and a purchase made from that popup retries the start.
 */
using System;
using UnityEngine;
using AnalyticsEvent;

public class MapView : MonoBehaviour {
    public EventPanel m_eventPanel;
    public TierGreyOut m_greyOut;
    public PriceControl m_rewardPriceControl;

    public UILabel m_eventNameLabel;
    public UILabel m_eventDescriptionLabel;
    public UILabel m_eventRaceProgress;
    public UILabel m_unavailMsgLabel;

    public GameObject m_eventRegullarPanel;
    public GameObject m_eventLadderPanel;
    public GameObject m_eventBossPanel;
    public GameObject m_eventDailyPanel;

    public ButtonBehavior m_startRace;
    public ButtonBehavior m_backButton;

    public EnergyPanel m_energyPanel;

    public Transform m_popupsRoot;

    /// <summary>
    /// Tier type string taken from GlobalSettings in SetTierIndex; SelectTierEvent uses it to look
    /// up the event, so SetTierIndex must run first.
    /// </summary>
    private string m_selectedTierType;
    private string m_selectedEventType;
    private TierEvent m_currentEvent;
    private int m_currentTierIndex;
    /// <summary>
    /// Zero-based difficulty (0 easy, 1 medium, 2 hard, as the button handlers set it), passed to
    /// every GetCurrentOpponent, GetReward and experience lookup.
    /// </summary>
    private int m_selectedDifficulty;
    /// <summary>
    /// Set only when RefreshEventPanelView sees an uncompleted event; StartRace copies whatever
    /// value the last such refresh left here.
    /// </summary>
    private Difficulty m_calculatedDifficulty;
    private GameObject[] m_eventPanels;
    /// <summary>
    /// The first selection refreshes the panel directly; later selections play the change animation
    /// instead.
    /// </summary>
    private bool m_isEventSelectedFirstTime = true;

    void Awake()
    {
        m_startRace.Clicked += StartRaceClicked;
        m_backButton.Clicked += BackButtonClicked;
        // Paired with UnregisterLastBackHandler in OnDestroy.
        BackButtonHandler.Instance.OnBackPressed(BackButtonClicked);

        m_eventPanel.DifficultyChanged += HandleDifficultyChanged; //If event's difficulty changed from left buttons
        m_eventPanel.UpdateInfoEvent += delegate(object sender)
        {
            RefreshEventPanelView();
        }; // If event's difficulty changed from event panels
        // Removed in OnDestroy only if the Player singleton still exists then.
        Player.Instance.EnergyChanged += HandleEnergyChange;

        m_eventPanels = new GameObject[] {
            m_eventRegullarPanel,
            m_eventDailyPanel,
            m_eventBossPanel,
            m_eventLadderPanel,
        };
        // A static event, so the subscription is removed again in OnDestroy.
        EnergyPanel.OnEnergyPopupClosed += HandleOnEnergyPopupClosed;
    }

    /// <summary>
    /// Drops the race-retry subscription that ShowOutOfEnergyPopup adds, so a purchase made later,
    /// outside that popup, does not start a race from here.
    /// </summary>
    private void HandleOnEnergyPopupClosed() {
        EnergyPanel.OnEnergyBought -= HandleEnergyBought;
    }

    /// <summary>
    /// Each singleton is checked for null before unsubscribing; the static EnergyPanel events are
    /// removed unconditionally.
    /// </summary>
    void OnDestroy() {
        if(Player.Instance != null) {
            Player.Instance.EnergyChanged -= HandleEnergyChange;
        }
        if(BackButtonHandler.Instance != null) {
            BackButtonHandler.Instance.UnregisterLastBackHandler();
        }
        EnergyPanel.OnEnergyPopupClosed -= HandleOnEnergyPopupClosed;
        EnergyPanel.OnEnergyBought -= HandleEnergyBought;
    }

    /// <summary>
    /// The event panel reports a one-based difficulty, so 1 is subtracted: a panel value of 2
    /// becomes index 1, medium.
    /// </summary>
    void HandleDifficultyChanged(object sender) {
        SetRegullarDifficultyLevel(m_eventPanel.selectedDifficulty - 1);
        RefreshEventPanelView();
    }

    void Start()
    {
    }

    /// <summary>
    /// Ignored until the rigid tutorial is finished; otherwise sets the main menu state and fades
    /// for 3 seconds before LoadLevelAfterFadeIn loads "MainMenu".
    /// </summary>
    void BackButtonClicked(object sender) {
        if(TutorialManager.Instance.WasRigidTutorialFinished()) {
            MainMenuInputData.MainMenuState = MainMenuState.MainMenu;

            Fade.Instance().FadeIn(
                new Fade.FadeCompleted(LoadLevelAfterFadeIn),
                "MainMenu",
                null,
                3.0f);
        }
    }

    /// <summary>
    /// Fade callback receiving the scene name given to FadeIn; for the three race scenes it first
    /// records the realtime clock as the loading base time.
    /// </summary>
    private void LoadLevelAfterFadeIn(object sceneName)
    {
        var sceneNameStr = sceneName as string;
        if (sceneNameStr == "Race" || sceneNameStr == "RaceJungle" || sceneNameStr == "RaceWinter")
        {
            RaceInputData.m_loadingSceneBaseTime = Time.realtimeSinceStartup;
        }

        SceneLoader.Instance.Load(sceneName as string);
    }

    void StartRaceClicked(object sender) {
        StartRace();
    }

    /// <summary>
    /// Energy is checked before anything is written, so a shortfall leaves RaceInputData and the
    /// player untouched; e.g. a cost of 5 with 3 energy goes to DealWithNoEnergy(true) and returns.
    /// </summary>
    void StartRace() {
        // Using player's energy
        int energy = m_currentEvent.GetCurrentOpponent(m_selectedDifficulty).EnergyCost;
        if(Player.Instance.Energy.Value < energy) {
            Debug.Log("Not enought energy to start a race");
            DealWithNoEnergy(true);
            return;
        }

        // This opponent supplies all opponent fields below and the skill simulation.
        GlobalSettingsData.Opponent opponent = m_currentEvent.GetCurrentOpponent(m_selectedDifficulty);
        if(opponent.RandomAnimalType) {
            RaceInputData.m_opponentAnimalType = GameUtils.GetRandomAnimal().Type;
        } else {
            RaceInputData.m_opponentAnimalType = opponent.AnimalType;
        }
        if(!String.IsNullOrEmpty(opponent.AnimalName)) {
            RaceInputData.m_opponentAnimalName = opponent.AnimalName;
        } else {
            RaceInputData.m_opponentAnimalName = "OPPONENT";
        }
        if(opponent.RandomColorOptionIndex) {
            // Depends on m_opponentAnimalType set just above, so a random colour is picked from
            // the animal actually chosen, random or fixed.
            RaceInputData.m_opponentAnimalColorOption = GameUtils.GetRandomColoOptionIndex(GlobalSettings.Instance.FindAnimal(RaceInputData.m_opponentAnimalType));
        } else {
            RaceInputData.m_opponentAnimalColorOption = opponent.ColorOptionIndex;
        }
        // Only the event type string decides the daily flag; m_isFirstRace is always cleared here.
        RaceInputData.m_isDailyRace = m_currentEvent.TierEventType == "daily";
        RaceInputData.m_isFirstRace = false;

        RaceInputData.m_tierIndex = m_currentTierIndex;
        RaceInputData.m_tierEvent = m_currentEvent;

        RaceInputData.m_reward =  m_currentEvent.GetReward(m_selectedDifficulty);
        RaceInputData.m_energyCost = energy;
        RaceInputData.m_experience = m_currentEvent.GetExperience(m_selectedDifficulty);
        RaceInputData.m_experienceDefeat = m_currentEvent.GetExperienceDefeat(m_selectedDifficulty);
        RaceInputData.m_trackType = m_currentEvent.TrackType;

        RaceInputData.m_opponentsOverallSkill = GetOpponentsOverallSkill(opponent);
        RaceInputData.m_opponentDifficulty = m_calculatedDifficulty;
        RaceInputData.m_engineParams = opponent.EngineParams;
        RaceInputData.m_ai = opponent.Ai;

        AudioManager.Instance.FadeOutMusic(AudioManager.Music.Menu, 2.0f);
        AudioManager.Instance.PlayMusic(AudioManager.Music.Race, 0.0f);
        AudioManager.Instance.FadeInMusic(AudioManager.Music.Race, 2.0f);

        // Energy is spent only after all race data is set; lastEvent stores tier, event type,
        // difficulty and the current time in ticks, and Save persists it before the scene changes.
        Player.Instance.Energy.Decrease(energy);
        ResourceEventsManager.NotifyResourceEvent(new RaceEnergySink(RaceInputData.m_energyCost, RaceInputData.m_tierEvent.Name));
        Player.Instance.PlayerProgress.lastEvent = new PlayerData.LastTierEvent(m_currentTierIndex, m_currentEvent.TierEventType, m_selectedDifficulty, DateTime.Now.Ticks);

        Player.Instance.Save();

        m_currentEvent.OnStartRace();  // do this just before changing view!
        ChooseRaceMap();  // only then change view

        m_startRace.SetEnabled(false); //player can't double click the start button
    }

    /// <summary>
    /// Picks the scene by event type: "boss" sets the boss intro state and loads "Boss", "ladder"
    /// loads "ladder", and any other type loads the scene for RaceInputData's track type. It reads
    /// RaceInputData, so StartRace must fill it first.
    /// </summary>
    void ChooseRaceMap() {
        if(RaceInputData.m_tierEvent.TierEventType == "boss") {
            BossInputData.m_state = BossInputData.State.intro;
            Fade.Instance().FadeIn(
                    new Fade.FadeCompleted(LoadLevelAfterFadeIn),
                    "Boss",
                    null,
                    3.0f);
        } else if(RaceInputData.m_tierEvent.TierEventType == "ladder") {
            Fade.Instance().FadeIn(
                    new Fade.FadeCompleted(LoadLevelAfterFadeIn),
                    "ladder",
                    null,
                    3.0f);
        } else {
            Fade.Instance().FadeIn(
                    new Fade.FadeCompleted(LoadLevelAfterFadeIn),
                    RaceInputData.m_trackType.ToSceneName(),
                    null,
                    3.0f);
        }
    }

    /// <summary>
    /// Round 3 gives the quarter-final strings, 2 the semi-final strings and any other value the
    /// final; pressing Ok proceeds to ChooseRaceMap.
    /// </summary>
    void ShowFinalsPopup(int round) {
        string title;
        string description;
        if(round == 3) {
            title = GlobalStrings.Instance.DictOfStrings["map-finals-quarter"][0];
            description = GlobalStrings.Instance.DictOfStrings["map-finals-quarter-text"][0];
        } else if(round == 2) {
            title = GlobalStrings.Instance.DictOfStrings["map-finals-semi"][0];
            description = GlobalStrings.Instance.DictOfStrings["map-finals-semi-text"][0];
        } else {
            title = GlobalStrings.Instance.DictOfStrings["map-finals"][0];
            description = GlobalStrings.Instance.DictOfStrings["map-finals-text"][0];
        }
        SingleOptionPopup finalsPopup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, m_popupsRoot);
        finalsPopup.buttonText = "Ok";
        finalsPopup.titleText = title;
        finalsPopup.descriptionText = description;
        finalsPopup.ButtonClicked += delegate(object sender){
            ChooseRaceMap();
        };
    }

    /// <summary>
    /// Refreshes only when energy was 0 before the change: 0 to 5 refreshes, 5 to 4 does not;
    /// SetAvail restores the available layout before the refresh re-evaluates it.
    /// </summary>
    void HandleEnergyChange(object sender, ValueChangedEventParams<int> energyChange) {
        if(energyChange.Before == 0) { //ker ne rabmo posodabljati tier eventov, ki so validni/invalidni zaradi sprememb v energiji samo ko je 0
            SetAvail();
            RefreshEventPanelView();
        }
    }

    /// <summary>
    /// Uses the free refill while it is unused; after that the buy popup is shown, and only then
    /// does wantsToRace matter.
    /// </summary>
    void DealWithNoEnergy(bool wantsToRace = false) {
        if(Player.Instance.Energy.FreeRefillUsed) {
            ShowOutOfEnergyPopup(wantsToRace);
        } else {
            FreeRefillHelper.FreeRefill();
        }
    }

    /// <summary>
    /// Does nothing if no EnergyPanel exists in the scene.
    /// </summary>
    void LoginFacebookForFood() {
        Debug.Log("Hustling to Facebook login");
        EnergyPanel energyPane = FindObjectOfType<EnergyPanel>();
        if(energyPane == null) {
            return;
        }
        energyPane.LoginForFood();
    }

    /// <summary>
    /// The retry hook is added only when the player was trying to race; it is removed when the
    /// popup closes or this view is destroyed.
    /// </summary>
    void ShowOutOfEnergyPopup(bool wantsToRace) {
        EnergyPanel.ShowBuyEnergyPopup(GlobalStrings.Instance.DictOfStrings["popup-energy-needRefill-title"][0]);
        if(wantsToRace) {
            EnergyPanel.OnEnergyBought += HandleEnergyBought;
        }
    }

    /// <summary>
    /// Retries the whole start, so energy is checked again after the purchase.
    /// </summary>
    void HandleEnergyBought() {
        StartRace();
    }

    /// <summary>
    /// The three regular buttons map to zero-based levels 0, 1 and 2.
    /// </summary>
    void RegullarEasyButtonClicked(object sender) {
        SetRegullarDifficultyLevel(0);
        RefreshEventPanelView();
    }

    void RegullarMedButtonClicked(object sender) {
        SetRegullarDifficultyLevel(1);
        RefreshEventPanelView();
    }

    void RegullarHardButtonClicked(object sender) {
        SetRegullarDifficultyLevel(2);
        RefreshEventPanelView();
    }

    /// <summary>
    /// The string keys are built from the number, e.g. 2 gives "popup-difficultyUnlocked-2-title"
    /// and "popup-difficultyUnlocked-2-text".
    /// </summary>
    public void ShowDifficultyUnlockedPopup(int difficulty) {
        SingleOptionPopup difficultyUnlocked = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        difficultyUnlocked.SetText(GlobalStrings.Instance.DictOfStrings["popup-difficultyUnlocked-" + difficulty.ToString() + "-title"][0],
                                   GlobalStrings.Instance.DictOfStrings["popup-difficultyUnlocked-" + difficulty.ToString() + "-text"][0]);
        difficultyUnlocked.SetPortrait(PortraitPopup.Characters.agent);
        difficultyUnlocked.buttonText = GlobalStrings.Instance.DictOfStrings["popup-difficultyUnlocked-confirm"][0];
    }

    public void SetTierIndex(int tierIndex) {
        m_currentTierIndex = tierIndex;
        m_selectedTierType = GlobalSettings.Instance.Tiers[tierIndex].Type;
        // Any tier past the first gets 2. In tier 0 it follows the boss races completed: 3 or more
        // gives 2, exactly 2 gives 1, fewer gives 0.
        m_eventPanel.availableDifficulty = (tierIndex > 0) ? 2 : (Player.Instance.PlayerProgress.GetTierEvent(tierIndex, "boss").RacesCompleted >= 2) ? (Player.Instance.PlayerProgress.GetTierEvent(tierIndex, "boss").RacesCompleted >= 3) ? 2 : 1 : 0;
    }

    /// <summary>
    /// Throws if player progress has no event for the stored tier type and the given event type.
    /// </summary>
    public void SelectTierEvent(string eventType) {
        m_selectedEventType = eventType;
        m_currentEvent = Player.Instance.PlayerProgress.GetTierEvent(m_selectedTierType, m_selectedEventType);
        if(m_currentEvent == null) {
            throw new Exception(string.Format("No tier event in PlayerProgress {0} / {1}", m_selectedTierType, m_selectedEventType));
        }

        // Regular events restore the last selected difficulty, which also randomizes the opponent,
        // then toggle SetRegular off and on.
        if(m_currentEvent.TierEventType == "regullar") {
            SetRegullarDifficultyLevel(Player.Instance.PlayerProgress.lastEvent.LastSelectedDifficulty);
            m_eventPanel.SetRegular(false);
            m_eventPanel.SetRegular(true);
        }

        // The daily event recounts its completed races before it is shown.
        if(m_currentEvent.TierEventType == "daily") {
            var dailyBattle = (DailyBattleTierEvent)m_currentEvent;
            dailyBattle.RefreshRacesCompleted();
        }

        // Later selections only make sure the panel is active and play the change animation;
        // RefreshEventPanelView is not called on this path.
        if (!m_isEventSelectedFirstTime) {
            if(!m_eventPanel.gameObject.activeSelf) {
                m_eventPanel.gameObject.SetActive(true);
            }
            m_eventPanel.transform.animation.Play("EventPanelChange");
        } else {
            RefreshEventPanelView();
            m_isEventSelectedFirstTime = false;
        }
    }

    /// <summary>
    /// Difficulty, reward and opponent icon are updated only for uncompleted events. Progress shows
    /// the next race, e.g. 2 of 5 done gives SetProgress(3, 5). Every detail is switched back on
    /// here, and SetUnavail may hide some again.
    /// </summary>
    void RefreshEventPanelView() {
        m_eventPanel.gameObject.SetActive(true);

        m_eventPanel.SetEventName(m_currentEvent.Name.ToUpper());

        if(!m_currentEvent.IsCompleted()) {
            m_calculatedDifficulty = CalculateDifficulty();
            m_eventPanel.SetDifficultyAndReward((int)m_calculatedDifficulty, m_currentEvent.GetReward(m_selectedDifficulty));
            m_eventPanel.SetOpponentIcon(m_currentEvent.GetCurrentOpponent(m_selectedDifficulty));
        }
        m_eventPanel.SetEventDescription(m_currentEvent.Description);
        m_eventPanel.SetProgress(m_currentEvent.RacesCompleted + 1, m_currentEvent.RacesCount);
        m_eventPanel.SetPlayerIcon(m_currentEvent.TierEventType == "daily");
        m_eventPanel.ShowOpponentIcon(true);
        m_eventPanel.ShowRewardInfo(true);
        m_eventPanel.ShowRoundInfo(true);
        m_eventPanel.ShowAnimalIcons(true);
        m_eventPanel.ShowEventFinishedIcon(false);
        m_eventPanel.ShowTimerPanel(false, null, null, null);

        TierEvent.Availability reason = m_currentEvent.CheckAvailability(Player.Instance.ActiveAnimal);

        m_greyOut.gameObject.SetActive(false);

        // check for Unlock All Tiers cheat
        bool unlockAllTiers = (Player.Instance.Cheats.UnlockAllTiers && reason != TierEvent.Availability.AlreadyCompleted);

        // NoFuel still counts as available, so the cost is shown and StartRace handles the
        // shortfall itself.
        if(unlockAllTiers || reason == TierEvent.Availability.Available || reason == TierEvent.Availability.NoFuel) {
            m_eventPanel.SetAvailable(m_currentEvent.GetCurrentOpponent(m_selectedDifficulty).EnergyCost);
        } else {
            SetUnavail(reason);
        }

        HideAllEventPanels();
        // The type-specific panels are all hidden, and only the regular flag is passed to the
        // event panel.
        m_eventPanel.SetRegular(m_currentEvent.TierEventType == "regullar");
    }


    /// <summary>
    /// Builds engine parameters from the active animal's acceleration, speed and boost stats.
    /// </summary>
    EngineParameters GetPlayerEngine() {
        Animal player = Player.Instance.ActiveAnimal;
        EngineParameters engineParams = new EngineParameters
        {
            AParam = player.GetStatValue(EnginePropertyType.Acc),
            VParam = player.GetStatValue(EnginePropertyType.Speed),

            BoostAccBonus = player.GetStatValue(EnginePropertyType.BoostAccBonus),
            BoostSpeedBonus = player.GetStatValue(EnginePropertyType.BoostSpeedBonus),
            BoostTime = player.GetStatValue(EnginePropertyType.BoostTime)
        };

        return engineParams;
    }

    /// <summary>
    /// Simulates an all-perfect run of the opponent on the default track length with the default
    /// boost location and maps its finish time to an overall skill value.
    /// </summary>
    int GetOpponentsOverallSkill(GlobalSettingsData.Opponent opponent) {
        EngineParameters opponentEngineParams = new EngineParameters(opponent);
        float opponentTime = RaceSimulator.Simulator.GetTimeOnFinishAllPerfect(
                RaceSimulator.Simulator.DefaultTrackLength,
                opponentEngineParams,
                RaceSimulator.Simulator.DefaultNormalizedBoostLocation
            );
        return GlobalSettings.GetOverallSkill(opponentTime);
    }

    /// <summary>
    /// Daily events are always Medium; others rate the current opponent against the active animal.
    /// </summary>
    Difficulty CalculateDifficulty() {
        if(m_currentEvent.TierEventType == "daily") {
            return Difficulty.Medium;
        }

        GlobalSettingsData.Opponent opponent = m_currentEvent.GetCurrentOpponent(m_selectedDifficulty);
        return opponent.GetDifficultyVersus(Player.Instance.ActiveAnimal);
    }

    void HideAllEventPanels() {
        foreach(GameObject eventPanel in m_eventPanels) {
            eventPanel.SetActive(false);
        }
    }

    void ShowRegullarPanel() {
        m_eventRaceProgress.gameObject.SetActive(false);
        m_eventRegullarPanel.SetActive(true);
    }

    void ShowBossPanel() {
        m_eventRaceProgress.gameObject.SetActive(true);
        m_eventBossPanel.SetActive(true);
    }

    void ShowLadderPanel() {
        m_eventRaceProgress.gameObject.SetActive(true);
        m_eventLadderPanel.SetActive(true);
    }

    void ShowDailyPanel() {
        m_eventRaceProgress.gameObject.SetActive(true);
        m_eventDailyPanel.SetActive(true);
    }
    
    /// <summary>
    /// m_currentEvent must be a RegullarTierEvent, or the cast throws; the level also rerolls its
    /// opponent.
    /// </summary>
    void SetRegullarDifficultyLevel(int difficultyLevel) {
        m_selectedDifficulty = difficultyLevel;
        TierEvent currentEvent = m_currentEvent;
        ((RegullarTierEvent)currentEvent).RandomizeOpponent(difficultyLevel);
    }

    /// <summary>
    /// Non-regular events get an empty string; the key uses the one-based level, so level 0 reads
    /// "map-diff-1".
    /// </summary>
    string GetDifficultyAsString() {
        if(m_currentEvent.TierEventType != "regullar") {
            return String.Empty;
        }
        return GlobalStrings.Instance.DictOfStrings["map-diff-" + (m_selectedDifficulty + 1).ToString()][0];
    }

    void SetAvail() {
        m_greyOut.gameObject.SetActive(false);
        m_eventPanel.gameObject.SetActive(true);
        m_startRace.gameObject.SetActive(true);
        m_unavailMsgLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The message label starts red; only AlreadyCompleted turns it white. Reasons with no case
    /// here leave the message empty.
    /// </summary>
    void SetUnavail(TierEvent.Availability reason) {
        m_unavailMsgLabel.color = Color.red;

        string message = String.Empty;
        switch(reason) {
            case TierEvent.Availability.AlreadyCompleted:
                m_eventPanel.ShowOpponentIcon(false);
                m_eventPanel.ShowRewardInfo(false);
                m_eventPanel.ShowRoundInfo(false);
                m_eventPanel.ShowAnimalIcons(false);
                message = GetEventCompletedMessage(m_currentEvent.TierEventType);
                m_eventPanel.ShowEventFinishedIcon(true);
                m_unavailMsgLabel.color = Color.white;
                break;
            case TierEvent.Availability.AnimalFromDifferentTier:
                message = string.Format(GlobalStrings.Instance.DictOfStrings["map-unavailable-wrongAnimalTier"][0], m_currentTierIndex + 1);
                break;
            case TierEvent.Availability.NoFuel:
                message = GlobalStrings.Instance.DictOfStrings["map-unavailable-energy"][0];
                break;
            // Hides the event panel and shows the grey-out, with header and text taken from the
            // first two entries of a key built from the tier index, and the boss picture for tier
            // index + 1.
            case TierEvent.Availability.PreviousBossNotCompleted:
                message = GlobalStrings.Instance.DictOfStrings["map-unavailable-previousBoss"][0];
                m_eventPanel.gameObject.SetActive(false);
                m_greyOut.gameObject.SetActive(true);
                m_greyOut.SetMessage(GlobalStrings.Instance.DictOfStrings["map-unavailable-previousBoss-" + m_currentTierIndex.ToString() + "-text"][0],
                                     GlobalStrings.Instance.DictOfStrings["map-unavailable-previousBoss-" + m_currentTierIndex.ToString() + "-text"][1]);
                m_greyOut.SetBoss(m_currentTierIndex + 1);
                break;
            case TierEvent.Availability.PreviousLadderNotCompleted:
                message = GlobalStrings.Instance.DictOfStrings["map-unavaliable-previousLadder"][0];
                break;
            // The timer runs from the last ride's start to the cooldown time; when it fires, daily
            // events recount their races and the panel is refreshed.
            case TierEvent.Availability.DailyCooldown:
                m_eventPanel.ShowOpponentIcon(false);
                m_eventPanel.ShowRewardInfo(false);
                m_eventPanel.ShowRoundInfo(false);
                m_eventPanel.ShowAnimalIcons(false);
                DailyBattleTierEvent dailyBattle = m_currentEvent as DailyBattleTierEvent;
                DateTime targetDate = dailyBattle.DailyCooldownTime;
                DateTime baseDateTime = new DateTime(dailyBattle.LastRideStartedTimestamp);
                m_eventPanel.ShowTimerPanel(true, targetDate, baseDateTime,
                                             delegate(object sender) {
                                                if(m_currentEvent.TierEventType == "daily") {
                                                    (m_currentEvent as DailyBattleTierEvent).RefreshRacesCompleted();
                                                }
                                                RefreshEventPanelView();
                                             });
                break;
        }

        m_unavailMsgLabel.gameObject.SetActive(true);
        m_eventPanel.SetUnavailable(message);
    }

    /// <summary>
    /// "ladder" uses the tournament string; any other type, including "regullar", gets an empty
    /// message.
    /// </summary>
    string GetEventCompletedMessage(string eventType) {
        if(eventType == "daily") {
            return GlobalStrings.Instance.DictOfStrings["map-unavailable-completed-daily"][0];
        } else if(eventType == "boss") {
            return GlobalStrings.Instance.DictOfStrings["map-unavailable-completed-boss"][0];
        } else if(eventType == "ladder") {
            return GlobalStrings.Instance.DictOfStrings["map-unavailable-completed-tournament"][0];
        }
        return string.Empty;
    }
}
