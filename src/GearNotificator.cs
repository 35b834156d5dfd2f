/*
 * The race HUD's grade sign: ShowSign shows the grade sprite for a while, ShowScore shows it with
 * the score as a percentage (score 0.85 shows "85%").
 */
using UnityEngine;

public class GearNotificator : MonoBehaviour
{
    public enum Sign
    {
        Perfect,
        Good,
        Bad,
        TooEarly,
        ToLate
    }

    public UISprite m_signSprite;
    public UILabel m_scoreLabel;

    /// <summary>
    /// Sprite per Sign, in the enum's order.
    /// </summary>
    public string[] m_signSprites = new string[]
    {
        "CR_race_info_PERFECT_tag_A_big",
        "CR_race_info_ALMOST_tag_A_big",
        "CR_race_info_BAD_tag_A_big",
        "CR_race_info_TOOEARLY_tag_A_big",
        "CR_race_info_TOOLATE_tag_A_big"
    };

    public float m_showSeconds = 1.0f;

    private float m_timeLeft;

    private void Awake()
    {
        m_signSprite.gameObject.SetActive(false);
        m_scoreLabel.gameObject.SetActive(false);
    }

    public void ShowSign(Sign sign)
    {
        m_signSprite.spriteName = m_signSprites[(int)sign];
        m_signSprite.gameObject.SetActive(true);
        m_scoreLabel.gameObject.SetActive(false);
        m_timeLeft = m_showSeconds;
    }

    public void ShowScore(float score, Sign sign)
    {
        ShowSign(sign);
        m_scoreLabel.text = Mathf.RoundToInt(score * 100f).ToString() + "%";
        m_scoreLabel.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (m_timeLeft > 0f)
        {
            m_timeLeft -= Time.deltaTime;
            if (m_timeLeft <= 0f)
            {
                m_signSprite.gameObject.SetActive(false);
                m_scoreLabel.gameObject.SetActive(false);
            }
        }
    }
}
