/*
 * A named group of tier events kept in insertion order; lookups scan the list for the first event
 * whose type string matches and return null when none does.
 */
using System.Collections;
using System.Collections.Generic;

public class Tier
{
    private string m_tierType;

    private IList<TierEvent> m_tierEvents = new List<TierEvent>();

    public Tier(string tierType) 
    {
        m_tierType = tierType;
    }

    /// <summary>
    /// Returns the live list, so changes by callers affect this tier.
    /// </summary>
    public IList<TierEvent> TierEvents
    {
        get 
        {
            return m_tierEvents; 
        }
    }

    public string TierType
    {
        get 
        {
            return m_tierType; 
        }
    }

    public void AddTierEvent(TierEvent tierEvent) 
    {
        m_tierEvents.Add(tierEvent);
    }

    public TierEvent GetTierEvent(string tierEventType) 
    {
        foreach (TierEvent ev in m_tierEvents)
        {
            if (ev.TierEventType == tierEventType)
            {
                return ev;
            }
        }

        return null;
    }
}
