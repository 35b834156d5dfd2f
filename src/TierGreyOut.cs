/*
 * Fills the locked-tier overlay with a header and text, and shows a boss picture loaded from
 * Resources.
 */
using UnityEngine;

public class TierGreyOut : MonoBehaviour
{
    public UILabel m_header;
    public UILabel m_text;
    public UITexture m_boss;

    public void SetMessage(string header, string text)
    {
        m_text.text = text;
        m_header.text = header;
    }

    /// <summary>
    /// Tier 2 loads "Bosses/map_boss2"; MakePixelPerfect then sizes the widget to it.
    /// </summary>
    public void SetBoss(int tier) {
        m_boss.mainTexture = Resources.Load<Texture2D>("Bosses/map_boss" + tier.ToString()) as Texture;
        m_boss.MakePixelPerfect();
    }
}
