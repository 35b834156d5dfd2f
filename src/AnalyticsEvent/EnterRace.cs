/*
 * Builds a race-entry analytics event from string parameters added through the inherited AddParam.
 * One constructor covers single-player races and the other covers multiplayer races. Each
 * constructor also sets the race type that Category appends, so both kinds share the animal and
 * rating keys but report under different categories.
 */
using UnityEngine;

namespace AnalyticsEvent
{
    public class EnterRace : BaseAnalyticsEvent
    {
        /// <summary>
        /// Holds either SINGLE or MULTI and is set only by the constructors.
        /// </summary>
        string m_raceType;
        public EnterRace(int tierNumber, string eventType, int racesCompleted, string playerAnimalType, int playerAnimalRating, string opponentAnimalType, int opponentAnimalRating)
        {
            AddParam("TierNumber", tierNumber.ToString());
            AddParam("EventType", eventType.ToString());
            AddParam("RacesCompleted", racesCompleted.ToString());
            AddParam("PlayerAnimal", playerAnimalType);
            AddParam("PlayerAnimalRating", playerAnimalRating.ToString());
            AddParam("OpponentAnimal", opponentAnimalType);
            AddParam("OpponentAnimalRating", opponentAnimalRating.ToString());

            m_raceType = "SINGLE";
        }
        
        public EnterRace(int raceCount, string playerAnimalType, int playerAnimalRating, string opponentAnimalType, int opponentAnimalRating)
        {
            AddParam("MPRacesCount", raceCount.ToString());
            AddParam("PlayerAnimal", playerAnimalType);
            AddParam("PlayerAnimalRating", playerAnimalRating.ToString());
            AddParam("OpponentAnimal", opponentAnimalType);
            AddParam("OpponentAnimalRating", opponentAnimalRating.ToString());

            m_raceType = "MULTI";
        }

        /// <summary>
        /// A single-player entry reports as EnterRace_SINGLE and a multiplayer one as
        /// EnterRace_MULTI.
        /// </summary>
        public override string Category { get { return "EnterRace_" + m_raceType; } }
    }
}
