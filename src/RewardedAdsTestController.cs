/*
 * Wires three buttons to RewardedAdsService. One shows an ad with this GameObject as the invoker,
 * the other two write IsAdReady or IsAdPlaying into a status label, and AdWatched results appear
 * in the same label.
 */
using UnityEngine;

public class RewardedAdsTestController : MonoBehaviour
{
    public ButtonBehavior m_playButton;
    public ButtonBehavior m_isAdReadyButton;
    public ButtonBehavior m_isAdPlayingButton;
    public UILabel m_statusLabel;
    void Awake()
    {
        m_playButton.Clicked += HnadlePlayButtonClicked;
        m_isAdReadyButton.Clicked += HnadleIsAdReadyButtonClicked;
        m_isAdPlayingButton.Clicked += HnadleIsAdPlayingButtonClicked;

        // RewardedAdsService.Instance is assigned in that service's own Awake, so the service must
        // have woken before this runs or Instance is null.
        BellaTro.RewardedAdsService.Instance.AdWatched += HandleAdWatched;
    }

    /// <summary>
    /// The service persists across scene loads, so without this its event would keep calling a
    /// destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        BellaTro.RewardedAdsService.Instance.AdWatched -= HandleAdWatched;
    }

    private void HandleAdWatched(BellaTro.RewardedAdsService.AdPlayedParameters args)
    {
        m_statusLabel.text = "Ad watched " + args.isFullyWatched.ToString();
    }

    void HnadlePlayButtonClicked(object sender)
    {
        BellaTro.RewardedAdsService.Instance.ShowAd(gameObject);
    }

    void HnadleIsAdReadyButtonClicked(object sender)
    {
        m_statusLabel.text = "IsAdReady: " + BellaTro.RewardedAdsService.Instance.IsAdReady();
    }

    void HnadleIsAdPlayingButtonClicked(object sender)
    {
        m_statusLabel.text = "IsAdPlaying: " + BellaTro.RewardedAdsService.Instance.IsAdPlaying();
    }
}
