/*
 * Static slots that share the player's and opponent's race logs globally.
 */
using UnityEngine;

public class RaceLogHolder {
    public static RaceLog m_playerLog;
    public static RaceLog m_opponentLog;
}
