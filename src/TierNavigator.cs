/*
 * Thin wrapper over a PageNavigator in which tiers map one-to-one to pages, TierIndex delegates to
 * PageIndex, and TierName only writes a label.
 */
using UnityEngine;

public class TierNavigator : MonoBehaviour
{
    public PageNavigator m_pageNavigator;
    public UILabel m_tierName;

    public string TierName
    {
        set
        {
            m_tierName.text = value;
        }
    }

    public int TierIndex
    {
        get
        {
            return m_pageNavigator.PageIndex;
        }
        set
        {
            m_pageNavigator.PageIndex = value;
        }
    }

    public void Initialize(int tiersCount)
    {
        m_pageNavigator.Initialize(tiersCount);
    }
}
