/*
 * Serializable player statistics holding the completed race count; the copying constructor takes
 * it from another instance, or starts at zero for null.
 */
using UnityEngine;
using System.Xml.Serialization;

public class PlayerStatistics
{
    public PlayerStatistics(PlayerStatistics stats)
    {
        if (stats != null)
        {
            RacesCompleted = stats.RacesCompleted;
        }
        else
        {
            RacesCompleted = 0;
        }
    }

    public PlayerStatistics() { }

    [XmlElement]
    public int RacesCompleted { get; set; }
}
