/*
 * Fills the pre-race labels. The tier name comes from the loaded scene's name; then it shows
 * either tutorial text for the first race, a multiplayer title with the progress row hidden, or
 * the single-player event name and round.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceEventDescription : MonoBehaviour {
    public UILabel m_tierName;
    public UILabel m_eventName;
    public UILabel m_eventProgress;
    public GameObject m_eventProgressContainer;

    private static readonly string FirstRaceEventName = "RUN AWAY";

    private Dictionary<string, int> m_levelNameToTier = new Dictionary<string, int> {
        {"Race", 1},
        {"RaceJungle", 2},
        {"RaceWinter", 3}
    };

    private Dictionary<string, string> m_levelNameToTierName = new Dictionary<string, string> {
        {"Race", "THE CREATURESTONE PARK"},
        {"RaceJungle", "THE JUNGLE"},
        {"RaceWinter", "THE POLAR CIRCLE"}
    };

    private void Initialize() {
        if (!RaceInputData.m_isFirstRace) {
            // Indexing throws KeyNotFoundException for a scene name that is not in the table.
            m_tierName.text = m_levelNameToTierName[Application.loadedLevelName];

            if (RaceInputData.Multiplayer.IsMultiplayerGame) {
                FillMutliplayerInfo();
            } else {
                FillSingleplayerInfo();
            }
        } else {
            m_tierName.text = m_levelNameToTierName[Application.loadedLevelName];
            m_eventName.text = RaceEventDescription.FirstRaceEventName;
            m_eventProgress.text = "TUTORIAL";
        }
    }

    private void FillMutliplayerInfo() {
        m_eventName.text = "MULTIPLAYER";        
        m_eventProgressContainer.gameObject.SetActive(false);
    }

    private void FillSingleplayerInfo() {        
        TierEvent tierEvent = RaceInputData.m_tierEvent;
        m_eventName.text = tierEvent.Name;

        // The format depends on the player's last event type, not on tierEvent: a ladder event
        // with 2 of 5 races completed shows "ROUND 3 / 5", while other events show just "ROUND 3".
        if (Player.Instance.PlayerProgress.lastEvent.TierEventType != "ladder") {
            m_eventProgress.text = string.Format("ROUND {0}", tierEvent.RacesCompleted + 1);
        } else {
            m_eventProgress.text = string.Format("ROUND {0} / {1}", tierEvent.RacesCompleted + 1, tierEvent.RacesCount);
        }
    }
}
