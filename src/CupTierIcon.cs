/*
 * The tier mark on the trophy cup: Tier 2 shows sprite "tier_tag_2", as the other tier icons do.
 */
using UnityEngine;

public class CupTierIcon : MonoBehaviour
{
    public UISprite m_icon;

    public int Tier
    {
        set
        {
            m_icon.spriteName = "tier_tag_" + value.ToString();
            m_icon.MakePixelPerfect();
        }
    }
}
