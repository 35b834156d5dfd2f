/*
 * Shows a tier badge and a rating, leaving the view unchanged for tiers outside 1 to 3.
 */
using UnityEngine;

public class TierRatingView : MonoBehaviour
{
    public UISprite m_tierBg;
    public UILabel m_tierNumber;
    public UILabel m_rating;

    public void SetTierRating(int tier, int rating)
    {
        if(tier < 1 || tier > 3)
        {
            return;    
        }

        // Tier 2 gives sprite "tier_tag_2" and label "T2".
        m_tierBg.spriteName = "tier_tag_" + tier.ToString();
        m_tierNumber.text = "T" + tier.ToString();
        m_rating.text = rating.ToString();
    }
}
