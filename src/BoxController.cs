/*
 * Runs a timed reward box. A countdown starts on Start, and clicking the padlock before it runs
 * out plays the box animation, whose animation events drive the rest. Partway through, the clip
 * can pause for a rewarded ad. When the ad service reports the ad watched, the chosen strategy
 * raises ContinueAnimating and the clip resumes where it stopped. When the lid opens, a reward is
 * picked, credited to the player and announced through events, and the box closes 2.5 seconds
 * after the clip ends. Timing out or pressing skip plays the hide clip instead, which also ends in
 * Close.
 */
using System;
using System.Collections;
using BellaTro;
using UnityEngine;

public class BoxController : MonoBehaviour {
    public event EventHandler RewardSkipped;
    public event EventHandler BoxClosed;
    public event EventHandler AdWatched;
    public event EventHandler<GlobalSettingsData.RewardBoxReward> SpawnedPrize;

    public PadlockController m_padlockController;
    public Camera m_boxCamera;
    public ParticleSystem m_boxParticles;
    public CoinSpawner m_coinSpawner;
    public GameObject m_rewardAnimator;

    public GameObject m_guiTimerContainer;
    public UIBasicSprite m_guiTimerFill;
    public GameObject m_guiContainer;
    public GameObject m_guiHurryHeader;
    public GameObject m_guiTimeOutHeader;
    public UIBasicSprite m_guiAdPlaceholderTimer;
    public GameObject m_guiAdPlaceholder;
    public ButtonBehavior m_guiPadlockButton;
    public ButtonBehavior m_guiSkipButton;
    public UILabel m_guiTapToCollect;

    public BoxOpenStrategy m_chosenStrategy;

    /// <summary>
    /// Set by the first padlock click; it ends the countdown loop and blocks a second start.
    /// </summary>
    private bool m_isAnimationStarted = false;

    /// <summary>
    /// Normalized time of BoxOpen, saved by PauseAnimation and restored by ResumeAnimation.
    /// </summary>
    private float m_animationPauseTime;

    // Events
    private void AnimationEvent_DestroyPadlock() {
        m_padlockController.ExplodePadlock();
        AudioManager.Sounds.RRBPadlock.Play();
    }

    private void AnimationEvent_PreOpening() {
        // When no ad is ready the clip just keeps playing, so the strategy is never asked to
        // resume it.
        if (RewardedAdsService.Instance.IsAdReady()) {
            PauseAnimation();
            RewardedAdsService.Instance.ShowAd(gameObject);
        }
    }

    private void AnimationEvent_AnimationFinished() {
        StartCoroutine(WaitForClosing());
    }

    private void AnimationEvent_LidOpens() {
        m_boxParticles.Play();
        AudioManager.Sounds.RRBOpen.Play();
        
        GlobalSettingsData.RewardBoxReward reward = GetReward();
        // Null only when the settings pool is null or empty.
        if (reward == null) {
            throw new UnityException("Reward not found");
        }

        ShowReward(reward);

        if (SpawnedPrize != null) {
            SpawnedPrize(this, reward);
        }

        if (AdWatched != null) {
            AdWatched(this);
        }

    }

    private void AnimationEvent_BoxHidden() {
        Close();
    }

    private GlobalSettingsData.RewardBoxReward GetReward() {
        var pool = GlobalSettings.Instance.RewardBoxRewards;
        if (pool == null || pool.Count == 0) {
            return null;
        }

        // While RewardBoxUsed is false, the last pool entry is returned every time, with no
        // randomness.
        if (!Player.Instance.RewardBoxUsed) {
            return pool[pool.Count - 1];
        }

        var probabilities = new float[pool.Count];
        for (int i = 0; i < pool.Count; i++) {
            probabilities[i] = pool[i].Probabillity;
        }

        // Each entry's Probabillity is a weight handed to Utils.GetRandomIndex, and the entry at
        // the index it picks is returned.
        var index = Utils.GetRandomIndex(probabilities);
        return pool[index];
    }

    private void ShowReward(GlobalSettingsData.RewardBoxReward reward) {
        AudioManager.Sounds.RRBChoir.Play();

        // Credits the reward to the player as well as displaying it; a reward type not listed here
        // is only saved.
        switch (reward.Type) {
            case GlobalSettingsData.RewardType.Coins:
                Player.Instance.Money += reward.Value;
                ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(reward.Value, AnalyticsEvent.ResourceEvent.SOFT_CURRENCY, "rewardBox"));
                m_coinSpawner.SpawnCoins(10, CoinSpawner.CoinType.Cash, 0.2f, (int)reward.Value, 10);
                AudioManager.Sounds.Money.Play();
                break;
            case GlobalSettingsData.RewardType.Premium:
                Player.Instance.Diamonds += reward.Value;
                ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(reward.Value, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "rewardBox"));
                m_coinSpawner.SpawnCoins(10, CoinSpawner.CoinType.Diamond, 0.2f, (int)reward.Value, 10);
                AudioManager.Sounds.Money.Play();
                break;
            case GlobalSettingsData.RewardType.Energy:
                Player.Instance.Energy.Increase((int)reward.Value);
                ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(reward.Value, AnalyticsEvent.ResourceEvent.ENERGY_CURRENCY, "rewardBox"));
                m_rewardAnimator.SetActive(true);
                m_rewardAnimator.animation.Play();
                break;
            case GlobalSettingsData.RewardType.AnimalPart:
                Player.Instance.AnimalPartProgress.IncreaseProgress(reward.Value);
                break;
            case GlobalSettingsData.RewardType.AttachmentPart:
                Player.Instance.AttachmentPartProgress.IncreaseProgress(reward.Value);
                break;
        }

        Player.Instance.Save();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.H)) {
            // Debug key: H restarts the default clip at any time.
            animation.Play();
        }
    }

    // Monobehaviour
    private void Awake() {
        m_guiSkipButton.Clicked += HandleSkipClicked;
        m_guiPadlockButton.Clicked += HandlePadlockClicked;
        // The strategy's ContinueAnimating event is how an ad completion gets back to the clip.
        m_chosenStrategy.ContinueAnimating += HandleContinueAnimating;
    }

    private void HandleContinueAnimating(object sender, string data) {
        // BoxOpen resumes from the saved pause time; any other name plays that clip from its
        // start.
        if (data == "BoxOpen") {
            ResumeAnimation();
        } else {
            animation.Play(data);
        }
    }

    private void HandlePadlockClicked(object sender) {
        if (!m_isAnimationStarted) {
            StartAnimation();
            m_isAnimationStarted = true;
            AudioManager.Sounds.RRBPadlock.Play();
        }
    }

    private void HandleSkipClicked(object sender) {
        m_guiTimerContainer.SetActive(false);
        HideReward();
    }

    private void Start() {
        // Started by name so that StartAnimation can stop it with StopCoroutine("WaitForStart").
        StartCoroutine("WaitForStart");
    }

    private void OnEnable() {
        m_guiContainer.SetActive(true);
        m_guiHurryHeader.SetActive(true);
        m_guiTimeOutHeader.SetActive(false);
        m_guiTapToCollect.gameObject.SetActive(false);

        if (RewardedAdsService.Instance != null) {
            // Subscribed on each enable and removed in OnDisable, so re-enabling the box does not
            // add a second handler.
            RewardedAdsService.Instance.AdWatched += HandleAdWatched;
        }
    }

    private void OnDisable() {
        m_guiContainer.SetActive(false);

        if (RewardedAdsService.Instance != null) {
            RewardedAdsService.Instance.AdWatched -= HandleAdWatched;
        }
    }

    private void HandleAdWatched(RewardedAdsService.AdPlayedParameters obj) {
        m_chosenStrategy.NotifyAdWatched();
    }

    private void StartAnimation() {
        StopCoroutine("WaitForStart");

        m_guiPadlockButton.gameObject.SetActive(false);
        m_guiSkipButton.gameObject.SetActive(false);
        m_guiHurryHeader.SetActive(false);
        m_guiTimerContainer.SetActive(false);

        m_isAnimationStarted = true;

        animation.Play();
    }

    private void PauseAnimation() {
        // Animation.Stop rewinds the clip, so the position must be read first.
        m_animationPauseTime = animation["BoxOpen"].normalizedTime;
        animation.Stop();
    }

    private void ResumeAnimation() {
        animation["BoxOpen"].normalizedTime = m_animationPauseTime;
        animation.Play("BoxOpen");
    }

    private void HideReward() {
        m_guiHurryHeader.SetActive(false);
        m_guiTimeOutHeader.SetActive(true);
        m_guiTimerFill.fillAmount = 0f;

        if (RewardSkipped != null) {
            RewardSkipped(this);
        }

        // BoxHide's BoxHidden event later calls Close.
        animation.Play("BoxHide");
    }

    private void Close() {
        if (BoxClosed != null) {
            BoxClosed(this);
        }

        // Hides the box by deactivating its parent object.
        transform.parent.gameObject.SetActive(false);
    }

    // Coroutines
    private IEnumerator WaitForClosing() {
        yield return new WaitForSeconds(2.5f);

        Player.Instance.RefreshMoneyView();
        Close();
    }

    private IEnumerator WaitForStart() {
        float progress = 1.0f;
        while (!m_isAnimationStarted && progress > 0) {
            m_guiTimerFill.fillAmount = Mathf.Clamp01(progress);
            // For example, with RewardBoxTimeToThink at 5 and 60 frames per second, each frame
            // removes about 0.0033, so the bar empties in roughly 300 frames.
            progress -= Time.deltaTime / GlobalSettings.Instance.RewardBoxTimeToThink;
            yield return null;
        }

        // Only a real timeout hides the reward; a click exits the loop without doing so.
        if (!m_isAnimationStarted && progress <= 0) {
            HideReward();
        }
    }
}
