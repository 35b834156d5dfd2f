/*
 * Fills one racer's row on a race summary: an uppercased nickname, the time with two decimals, a
 * progress bar, and a winner or loser label with a matching tag sprite. When the racer sets a new
 * personal best, a star is shown and an animation plays. A handler named for that animation's end
 * grants a random reward of coins, which are moved to the star's position.
 */
using UnityEngine;

public class RacerStats : MonoBehaviour {

    public UILabel m_nickname;
    public UILabel m_time;
    public UILabel m_result;
    public UISprite m_resultBG;
    public GameObject m_star;
    public SolidProgress m_progress;

    public void SetData(string nickname, float time, bool isWinner, float fillValue)
    {
        m_nickname.text = nickname.ToUpper();
        // The custom format keeps two decimals and appends " s", so 7.5f is shown as "7.50 s".
        m_time.text = time.ToString("0.00 s");
        m_progress.Value = fillValue;

        if (isWinner)
        {
            m_result.text = GlobalStrings.Instance.DictOfStrings["raceSummary-winner"][0];
            m_resultBG.spriteName = "CR_summary_WINNER_tag";
        }
        else
        {
            m_result.text = GlobalStrings.Instance.DictOfStrings["raceSummary-loser"][0];
            m_resultBG.spriteName = "CR_summary_LOSER_tag";
        }
    }

    /// <summary>
    /// Sets the star and starts the animation first, then delegates to the four-argument overload
    /// for the texts; the star is hidden whenever the racer did not set a new best.
    /// </summary>
    public void SetData(string nickname, float time, bool isWinner, float fillValue, bool isNewPersonalBest)
    {
        m_star.SetActive(isNewPersonalBest);
        if (isNewPersonalBest)
            AnimatePersonalBest();
        SetData(nickname, time, isWinner, fillValue);
    }

    private void NewPersonalBestReward()
    {
        var coinSpawner = GameObject.FindObjectOfType<CoinSpawner>();
        // A uniform draw under 0.5 picks diamonds, so each reward type comes up about half the
        // time.
        if(Random.Range(0f,1f) < 0.5f)
            coinSpawner.SpawnCoins(
                1,
                CoinSpawner.CoinType.Diamond,
                0,
                1, 1
                );
        else
            coinSpawner.SpawnCoins(
                1, 
                CoinSpawner.CoinType.Cash, 
                0,
                10, 10
                );

        // Runs after spawning, so the coins just created start from the star.
        coinSpawner.OverrideCoinsPosition(m_star.transform.position);
    }
    private void AnimatePersonalBest()
    {
        animation.Play("NewPersonalBest");
    }
    private void AnimationEvent_OnAnimationEnd()
    {
        NewPersonalBestReward();  
    }
    private void Update()
    {
        // Pressing V replays the component's default clip.
        if (Input.GetKeyDown(KeyCode.V))
        {
            animation.Play();
        }
    }
}
