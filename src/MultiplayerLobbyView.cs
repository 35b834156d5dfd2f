/*
 * Draws the lobby from its view model and turns widget clicks into view model calls. SetViewModel
 * subscribes to the view model's search and animal-visibility events. It also wires the four
 * buttons and the leaderboard open and close events, and schedules the first RefreshView for the
 * next frame. RefreshView fills the local player card and then shows one of three remote states:
 * searching, an opponent with difficulty and reward, or a blank card. 3D animal models are spawned
 * under anchor transforms placed at the screen point of UI anchors. They are hidden by toggling
 * the animal camera rather than by being destroyed.
 */
using UnityEngine;

public class MultiplayerLobbyView : MonoBehaviour
{
    public MultiplayerPlayerView m_localPlayerView = null;
    public MultiplayerPlayerView m_remotePlayerView = null;
    public UIWidget m_vsSign = null;
    public UIWidget m_rewardPanel = null;
    public UIWidget m_searchingPanel = null;
    public ButtonBehavior m_startButton = null;
    public ButtonBehavior m_leaderboardButton = null;
    public ButtonBehavior m_findOpponentButton = null;
    public ButtonBehavior m_backButton = null;
    public DifficultyView m_difficultyView = null;
    /// <summary>
    /// UI-space anchors whose screen position decides where each animal model appears.
    /// </summary>
    public Transform m_playerAnimalScreenPosition = null;
    public Transform m_opponentAnimalScreenPosition = null;
    /// <summary>
    /// Parents for the spawned models; SpawnAnimal moves them to line up with the anchors above.
    /// </summary>
    public Transform m_playerAnimalTransform = null;
    public Transform m_opponentAnimalTransform = null;
    /// <summary>
    /// Turns UI anchors into screen points. The animal camera turns those points back into world
    /// positions, and it is the camera toggled to hide the models.
    /// </summary>
    public Camera m_uiCamera = null;
    public LeaderboardsView m_leaderboards = null;
    public UILabel m_rewardValue = null;
    public Camera m_animalCamera = null;

    /// <summary>
    /// Set once by SetViewModel; every refresh and OnDisable reads through it.
    /// </summary>
    private MultiplayerLobbyViewModel m_viewModel = null;
    /// <summary>
    /// Currently spawned models, kept so that a respawn or a new search can destroy the old one
    /// first.
    /// </summary>
    private AnimalViewLite m_playerAnimal = null;
    private AnimalViewLite m_opponentAnimal = null;

    /// <summary>
    /// Called from the scene controller's Awake; OnDisable dereferences m_viewModel, so this call
    /// must come first.
    /// </summary>
    public void SetViewModel(MultiplayerLobbyViewModel viewModel)
    {
        this.m_viewModel = viewModel;
        this.m_viewModel.SearchingForPlayerStarted += this.HandleSearchingForPlayerStarted;
        this.m_viewModel.SearchingForPlayerFinished += this.HandleSearchingForPlayerFinished;
        this.m_viewModel.AreAnimalsVisibleChanged += this.HandleAreAnimalsVisibleChanged;
        this.m_startButton.Clicked += this.HandleStartButtonClicked;
        this.m_backButton.Clicked += this.HandleBackButtonClicked;
        this.m_findOpponentButton.Clicked += this.HandleFindOpponentButtonClicked;
        this.m_leaderboardButton.Clicked += this.HandleLeaderboardButtonClicked;
        this.m_leaderboards.LeaderboardsOpened += HandleLeaderboardsOpened;
        this.m_leaderboards.LeaderboardsClosed += HandleLeaderboardsClosed;

        // The first refresh is deferred through NextFrameTask instead of running inside the
        // controller's Awake.
        this.RefreshViewNextFrame();
    }

    private void OnDisable()
    {
        this.m_viewModel.SearchingForPlayerStarted -= this.HandleSearchingForPlayerStarted;
        this.m_viewModel.SearchingForPlayerFinished -= this.HandleSearchingForPlayerFinished;
        this.m_viewModel.AreAnimalsVisibleChanged -= this.HandleAreAnimalsVisibleChanged;
        this.m_leaderboards.LeaderboardsOpened -= HandleLeaderboardsOpened;
        this.m_leaderboards.LeaderboardsClosed -= HandleLeaderboardsClosed;
    }
    
    private void HandleSearchingForPlayerStarted()
    {
        Debug.Log("[MultiplayerLobby] HandleSearchingForPlayerStarted");
        this.RefreshView();
    }
    
    /// <summary>
    /// The success flag is unused; RefreshView reads the outcome from the view model's state.
    /// </summary>
    private void HandleSearchingForPlayerFinished(bool success)
    {
        Debug.Log("[MultiplayerLobby] HandleSearchingForPlayerFinished");
        this.RefreshView();
    }

    #region

    private void HandleStartButtonClicked(object sender)
    {
        this.m_viewModel.StartButtonPressed();
    }
    
    private void HandleBackButtonClicked(object sender)
    {
        this.m_viewModel.BackButtonPressed();
    }
    
    private void HandleFindOpponentButtonClicked(object sender)
    {
        this.m_viewModel.FindOpponentButtonPressed();
    }
    
    private void HandleLeaderboardButtonClicked(object sender)
    {
        this.m_viewModel.LeaderboardButtonPressed();
    }

    /// <summary>
    /// Leaderboards only switch the animal camera off and on; the spawned models stay alive.
    /// </summary>
    private void HandleLeaderboardsClosed(object sender)
    {
        EnableAnimal();
    }

    private void HandleLeaderboardsOpened(object sender)
    {
        DisableAnimal();
    }
    #endregion
    
    private void RefreshViewNextFrame()
    {
        NextFrameTask.Instance().SetNextFrameTask(delegate(object t)
            {
                this.RefreshView();
            });
    }
    
    private void RefreshView()
    {
        Debug.Log("[MultiplayerLobby] RefreshView()");

        // Start is shown only while the view model has a remote player.
        NGUITools.SetActive(this.m_startButton.gameObject, this.m_viewModel.IsStartButtonVisible);
        if (this.m_viewModel.LocalPlayer != null)
        {
            Debug.Log("[MultiplayerLobby] LocalPlayer is not null");
            this.m_localPlayerView.Name = this.m_viewModel.LocalPlayer.Name;
            this.m_localPlayerView.Picture = this.m_viewModel.LocalPlayer.Picture;
            this.m_localPlayerView.TierRating.SetTierRating(GameUtils.GetAnimalTier(GameUtils.GetBaseAnimalType(this.m_viewModel.LocalPlayer.AnimalType)), this.m_viewModel.LocalPlayer.Rating);
            this.m_localPlayerView.PlayerRank.SetRank(this.m_viewModel.LocalPlayer.Rank);
            // Respawns the local model on every refresh; SpawnAnimal destroys the previous one
            // first.
            SpawnAnimal(true);
        }
        else
        {
            Debug.Log("[MultiplayerLobby] LocalPlayer is null");            
        }
        // While searching, the old opponent model is destroyed, and the searching panel replaces
        // the opponent card, the vs sign and the reward panel.
        if (this.m_viewModel.IsSearchingForPlayer)
        {
            DestroyOpponentAnimal();
            NGUITools.SetActive(this.m_remotePlayerView.gameObject, false);
            NGUITools.SetActive(this.m_vsSign.gameObject, false);
            NGUITools.SetActive(this.m_rewardPanel.gameObject, false);
            NGUITools.SetActive(this.m_searchingPanel.gameObject, true);
        }
        else if (!this.m_viewModel.IsSearchingForPlayer && this.m_viewModel.RemotePlayer != null)
        {
            // An opponent was found, so its card, model, difficulty and win coin reward are filled
            // in and shown.
            this.m_remotePlayerView.Name = this.m_viewModel.RemotePlayer.Name;
            this.m_remotePlayerView.Picture = this.m_viewModel.RemotePlayer.Picture;
            this.m_remotePlayerView.TierRating.SetTierRating(GameUtils.GetAnimalTier(GameUtils.GetBaseAnimalType(this.m_viewModel.RemotePlayer.AnimalType)), this.m_viewModel.RemotePlayer.Rating);
            this.m_remotePlayerView.PlayerRank.SetRank(this.m_viewModel.RemotePlayer.Rank);
            SpawnAnimal(false);
            this.m_difficultyView.SetDifficulty(this.m_viewModel.GetDifficulty());
            // Shows the coin amount for a win against this opponent.
            this.m_rewardValue.text = this.m_viewModel.GetReward().ToString();

            NGUITools.SetActive(this.m_remotePlayerView.gameObject, true);
            NGUITools.SetActive(this.m_vsSign.gameObject, true);
            NGUITools.SetActive(this.m_rewardPanel.gameObject, true);
            NGUITools.SetActive(this.m_searchingPanel.gameObject, false);
        }
        else
        {
            // Not searching and no remote player, as with ReadyNoOpponent, for which the view
            // model builds none. The card is shown blank, while the vs sign, the reward panel and
            // any opponent model keep their previous state.
            this.m_remotePlayerView.Name = string.Empty;
            this.m_remotePlayerView.Picture = null;
            NGUITools.SetActive(this.m_remotePlayerView.gameObject, true);
            NGUITools.SetActive(this.m_searchingPanel.gameObject, false);
        }
    }

    /// <summary>
    /// Replaces the local or opponent model. It destroys the current one, moves the anchor parent,
    /// then spawns and textures a new model at the parent's origin and records it.
    /// </summary>
    private void SpawnAnimal(bool player)
    {
        Transform parent;
        Transform screenPos;
        string animalType;
        int colorOption;
        if (player)
        {
            if (m_playerAnimal != null)
            {
                GameObject.Destroy(m_playerAnimal.gameObject);
                m_playerAnimal = null;
            }

            parent = m_playerAnimalTransform;
            screenPos = m_playerAnimalScreenPosition;

            animalType = this.m_viewModel.LocalPlayer.AnimalType;
            colorOption = this.m_viewModel.LocalPlayer.ColorOption;
        }
        else
        {
            DestroyOpponentAnimal();

            parent = m_opponentAnimalTransform;
            screenPos = m_opponentAnimalScreenPosition;

            animalType = this.m_viewModel.RemotePlayer.AnimalType;
            colorOption = this.m_viewModel.RemotePlayer.ColorOption;
        }

        // Projects the UI anchor to a screen point, sets the depth to 10, then unprojects through
        // the animal camera. The parent therefore lands 10 world units in front of the animal
        // camera, at the same screen spot as the UI anchor.
        Vector3 scPos = m_uiCamera.WorldToScreenPoint(screenPos.position);
        scPos.z = 10;
        parent.transform.position = m_animalCamera.ScreenToWorldPoint(scPos);

        AnimalViewLite animal = AnimalFactory.Instance.Create(animalType, true);
        // The texture is chosen from the animal type and the color option index.
        animal.SetTexture(AnimalFactory.Instance.GetAnimalTexture(animalType, colorOption));
        animal.transform.parent = parent;
        // Resetting the local transform puts the model exactly at the parent's position, rotation
        // and scale.
        animal.transform.localPosition = Vector3.zero;
        animal.transform.localRotation = Quaternion.identity;
        animal.transform.localScale = Vector3.one;

        if (player)
        {
            m_playerAnimal = animal;
        }
        else
        {
            m_opponentAnimal = animal;
        }
    }

    private void EnableAnimal()
    {
        m_animalCamera.enabled = true;
    }
    
    private void DisableAnimal()
    {
        m_animalCamera.enabled = false;
    }
    
    private void DestroyOpponentAnimal()
    {
        // Null-safe, and it clears the field so a later call or respawn does not destroy the same
        // object twice.
        if (m_opponentAnimal != null)
        {
            GameObject.Destroy(m_opponentAnimal.gameObject);
            m_opponentAnimal = null;
        }
    }

    /// <summary>
    /// Driven by the view model's popup-based visibility flag, through the same camera toggle the
    /// leaderboards use.
    /// </summary>
    private void HandleAreAnimalsVisibleChanged()
    {
        if (m_viewModel.AreAnimalsVisible)
        {
            EnableAnimal();
        }
        else
        {
            DisableAnimal();
        }
    }
}
