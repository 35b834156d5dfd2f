/*
 * Holds the lobby state the view draws: a snapshot of the local player and, when a match is Ready
 * with an opponent, a snapshot of the remote player. It listens to MultiplayerHelper's refresh
 * start and finish events and to the controller's popup events. It rebuilds its snapshots and
 * raises its own events, which the view and the controller consume. Button presses go straight to
 * the scene controller, which carries out the actions. The owner must call OnEnable and OnDisable
 * to attach and detach these listeners.
 */
using System;
using Multiplayer;
using UnityEngine;

public class MultiplayerLobbyViewModel
{
    /// <summary>
    /// Display snapshot copied from MultiplayerHelper or the local Player singleton; it changes
    /// only when SetOpponentData or SetLocalPlayerData runs.
    /// </summary>
    public class Player
    {
        public String Name
        {
            get;
            set;
        }
        
        public Texture2D Picture
        {
            get;
            set;
        }
        
        public int Rank
        {
            get;
            set;
        }
        
        public int Rating
        {
            get;
            set;
        }

        public string AnimalType
        {
            get;
            set;
        }

        public int ColorOption
        {
            get;
            set;
        }
    }

    private Player m_localPlayer = null;
    private Player m_remotePlayer = null;
    private MultiplayerLobbySceneController m_sceneController = null;
    /// <summary>
    /// Opponent requests since Start reset it; the controller increments it and sends it with
    /// analytics.
    /// </summary>
    public int FindOpponentCount;
    
    public MultiplayerLobbyViewModel(MultiplayerLobbySceneController sceneController)
    {
        // Animals start visible until a popup event turns them off. Local data is loaded at once,
        // which happens during the controller's Awake.
        this.AreAnimalsVisible = true;
        this.m_sceneController = sceneController;
        this.SetLocalPlayerData();
    }
    
    public event System.Action<bool> SearchingForPlayerFinished;

    public event System.Action SearchingForPlayerStarted;

    public event System.Action AreAnimalsVisibleChanged;

    public bool IsStartButtonVisible
    {
        get
        {
            // True only when SetOpponentData found a Ready status with an opponent;
            // ReadyNoOpponent leaves it false.
            return this.m_remotePlayer != null;
        }
    }

    public bool AreAnimalsVisible
    {
        get;
        private set;
    }

    public Player LocalPlayer
    {
        get
        {
            return this.m_localPlayer;
        }
    }
    
    public Player RemotePlayer
    {
        get
        {
            return this.m_remotePlayer;
        }
    }
    
    public bool IsSearchingForPlayer
    {
        get
        {
            // Any status other than Ready or ReadyNoOpponent counts as searching, including a
            // failed one.
            MultiplayerHelper.GameStatus status = MultiplayerHelper.Instance().GetGameStatus();
            return status != MultiplayerHelper.GameStatus.Ready && status != MultiplayerHelper.GameStatus.ReadyNoOpponent;
        }
    }
    
    public void Start()
    {
        // The opponent snapshot is built from whatever MultiplayerHelper already holds, and the
        // click count resets on each lobby start.
        this.SetOpponentData();
        this.FindOpponentCount = 0;
        // multiplayer game status can finished before OnEnable already (data stored in multiplayer helper)
        if (MultiplayerHelper.Instance().GetGameStatus() != MultiplayerHelper.GameStatus.Ready)
        {
            // Any non-Ready status, ReadyNoOpponent included, requests a refresh without a new
            // match; Ready instead replays a successful finish to the current subscribers.
            MultiplayerHelper.Instance().RefreshMultiplayerGame(false);
        }
        else if (null != SearchingForPlayerFinished)
        {
            SearchingForPlayerFinished(true);
        }
    }
    
    public void OnEnable()
    {
        // Paired with OnDisable, which the controller calls from its own OnDisable.
        this.m_sceneController.PopupWillAppear += this.HandlePopupWillAppear;
        this.m_sceneController.PopupClosed += this.HandlePopupClosed;
        MultiplayerHelper.Instance().MultiplayerGameRefreshStarted += this.HandleMultiplayerGameRefreshStarted;
        MultiplayerHelper.Instance().MultiplayerGameRefreshed += this.HandleMultiplayerGameRefreshed;
    }
    
    public void OnDisable()
    {
        this.m_sceneController.PopupWillAppear -= this.HandlePopupWillAppear;
        this.m_sceneController.PopupClosed -= this.HandlePopupClosed;
        MultiplayerHelper.Instance().MultiplayerGameRefreshStarted -= this.HandleMultiplayerGameRefreshStarted;
        MultiplayerHelper.Instance().MultiplayerGameRefreshed -= this.HandleMultiplayerGameRefreshed;
    }

    public void BackButtonPressed()
    {
        this.m_sceneController.BackButtonPressed();
    }

    public  void StartButtonPressed()
    {
        this.m_sceneController.StartButtonPressed();
    }
    
    public  void FindOpponentButtonPressed()
    {
        this.m_sceneController.FindOpponentButtonPressed();
    }
    
    public void LeaderboardButtonPressed()
    {
        this.m_sceneController.LeaderboardButtonPressed();
    }

    public Difficulty GetDifficulty()
    {
        if (global::Player.Instance.ActiveAnimal == null || MultiplayerHelper.Instance().Opponent == null)
        {
            // shouldn't happen
            return Difficulty.Easy;
        }
        // Compares the active animal's engine parameters with ones built from the opponent's base
        // animal type and five body levels, using the first two multiplayer jump probability
        // entries.
        return Animal.CalculateDifficulty(global::Player.Instance.ActiveAnimal.GetEngineParameters(), GlobalSettings.Instance.CreateEngineParameters(GameUtils.GetBaseAnimalType(MultiplayerHelper.Instance().Opponent.AnimalType), MultiplayerHelper.Instance().Opponent.MusclesLevel, MultiplayerHelper.Instance().Opponent.LungsLevel, MultiplayerHelper.Instance().Opponent.HeartLevel, MultiplayerHelper.Instance().Opponent.BellyLevel, MultiplayerHelper.Instance().Opponent.ButtocksLevel), GlobalSettings.Instance.Multiplayer.JumpProbability[0], GlobalSettings.Instance.Multiplayer.JumpProbability[1]);
    }

    public int GetReward()
    {
        // Win coins only, the value shown in the reward panel.
        return this.m_sceneController.GetReward(true).Coins;
    }
    
    private void SetOpponentData()
    {
        // Cleared first, so a non-Ready status or a missing opponent leaves no remote player.
        this.m_remotePlayer = null;
        if (MultiplayerHelper.Instance().GetGameStatus() == MultiplayerHelper.GameStatus.Ready)
        {
            Multiplayer.Player opponent = MultiplayerHelper.Instance().Opponent;
            if (opponent != null)
            {
                this.m_remotePlayer = new Player();
                this.m_remotePlayer.Name = opponent.PlayerName;
                this.m_remotePlayer.Picture = MultiplayerHelper.Instance().OpponentPhoto;
                this.m_remotePlayer.Rank = MultiplayerHelper.Instance().OpponentRank;
                this.m_remotePlayer.Rating = MultiplayerHelper.CalculateRating(opponent);
                this.m_remotePlayer.AnimalType = opponent.AnimalType;
                this.m_remotePlayer.ColorOption = opponent.ColorIndex;
            }
        }
    }
    
    private void SetLocalPlayerData()
    {
        // The same object is reused. Without an active animal, rating, animal type and color keep
        // their previous values, or their defaults on the first call.
        if (m_localPlayer == null)
            m_localPlayer = new Player();

        this.m_localPlayer.Name = SocialManager.Instance.LocalPlayerName;
        this.m_localPlayer.Picture = MultiplayerHelper.Instance().PlayerPhoto;
        this.m_localPlayer.Rank = MultiplayerHelper.Instance().PlayerRank;
        if (global::Player.Instance.ActiveAnimal != null)
        {
            this.m_localPlayer.Rating = global::Player.Instance.ActiveAnimal.OverallRating;
            this.m_localPlayer.AnimalType = GameUtils.GetAnimalTypeWithAttachement(global::Player.Instance.ActiveAnimal);
            this.m_localPlayer.ColorOption = global::Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex;
        }
    }
    
    private void HandleMultiplayerGameRefreshStarted()
    {
        // Cleared before notifying, so IsStartButtonVisible is false while searching.
        this.m_remotePlayer = null;
        if (null != SearchingForPlayerStarted)
        {
            SearchingForPlayerStarted();
        }
    }
    
    private void HandleMultiplayerGameRefreshed()
    {
        MultiplayerHelper mpHelp = MultiplayerHelper.Instance();
        // ReadyNoOpponent counts as success even though SetOpponentData then leaves no remote
        // player.
        bool success = mpHelp.GetGameStatus() == MultiplayerHelper.GameStatus.Ready || mpHelp.GetGameStatus() == MultiplayerHelper.GameStatus.ReadyNoOpponent;
        // Both snapshots are rebuilt before the event fires, so subscribers read fresh data.
        this.SetOpponentData();
        this.SetLocalPlayerData();
        if (null != SearchingForPlayerFinished)
        {
            SearchingForPlayerFinished(success);
        }
    }

    private void HandlePopupWillAppear()
    {
        // The flag is set before notifying because the view reads AreAnimalsVisible in its
        // handler.
        this.AreAnimalsVisible = false;
        if (null != AreAnimalsVisibleChanged)
        {
            AreAnimalsVisibleChanged();
        }
    }
    
    private void HandlePopupClosed()
    {
        this.AreAnimalsVisible = true;
        if (null != AreAnimalsVisibleChanged)
        {
            AreAnimalsVisibleChanged();
        }
    }
}
