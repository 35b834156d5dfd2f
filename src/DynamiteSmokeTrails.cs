/*
 * Deactivates this object at start unless the loaded level's name appears anywhere inside the
 * combined level-name string.
 */
using UnityEngine;

public class DynamiteSmokeTrails : MonoBehaviour {
    
     private string m_levels = "RaceRaceJungleRaceWinter";
    // Use this for initialization
    void Start () {
        gameObject.SetActive(m_levels.Contains(Application.loadedLevelName));
    }

}
