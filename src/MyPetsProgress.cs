/*
 * Shows collection progress as a percentage label and, when m_isProgressBar is set, as a fill
 * sized against the background. SetTier sets the tier label and fill colour and removes any gold
 * styling. Reaching the total turns the icon and labels gold, and the fill too for a bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPetsProgress : MonoBehaviour
{
    public UISprite m_fill;
    public UISprite m_background;
    public UISprite m_icon;
    public UILabel m_tierLabel;
    public UILabel m_percentageLabel;
    public bool m_isProgressBar = false;

    /// <summary>
    /// Only tiers 0, 1 and 2 have a colour; SetTier throws KeyNotFoundException for any other
    /// value.
    /// </summary>
    Dictionary<int, Color> m_tierToColor = new Dictionary<int, Color>()
    {
        {0, new Color(0.910f, 0.518f, 0.0f)}, // Orange
        {1, new Color(0.357f, 0.863f, 0f)}, // Green
        {2, new Color(0f, 0.596f, 1)} // Blue
    };

    public void SetTier(int tier)
    {
        // The label is 1-based, so tier 0 shows "Tier 1".
        m_tierLabel.text = string.Format("Tier {0}", tier + 1);
        m_fill.color = this.m_tierToColor[tier];
        m_icon.spriteName = "MyPets_creature";
        m_percentageLabel.applyGradient = false;
        m_tierLabel.applyGradient = false;
    }

    public void SetProgress(int value, int total)
    {
        // Integer percentage rounded down, e.g. 2 of 3 shows 66%; a total of 0 throws a division
        // error.
        m_percentageLabel.text = string.Format("{0}%", value * 100 / total);

        if (m_isProgressBar)
        {
            m_fill.gameObject.SetActive(value > 0);
            
            float normalizedProgress = (float)value / total;
            // E.g. a background 200 wide at 2 of 3 gives a fill width of 133.
            m_fill.width = (int)(m_background.width * normalizedProgress);
            
            // Moves the fill left by half of its missing width: 133 - 200 = -67, so x becomes -33.
            int leftExtend = m_fill.width - m_background.width;  
            
            m_fill.transform.localPosition = new Vector3(leftExtend / 2, m_fill.transform.localPosition.y, m_fill.transform.localPosition.z);
        }
        
        if (value == total)
        {
            this.MakeGolden();
        }
    }
    
    private void MakeGolden()
    {
        m_icon.spriteName = "MyPets_creatureGold";
        m_percentageLabel.gradientTop = new Color(1f, 1f, 0.627f);
        m_percentageLabel.gradientBottom = new Color(0.918f, 0.749f, 0.067f);
        m_percentageLabel.applyGradient = true;
        m_tierLabel.gradientTop = new Color(1f, 1f, 0.627f);
        m_tierLabel.gradientBottom = new Color(0.918f, 0.749f, 0.067f);
        m_tierLabel.applyGradient = true;

        if (m_isProgressBar)
        {
            // Gold color
            m_fill.color = new Color(0.996f, 0.988f, 0.596f);
        }
    }
}
