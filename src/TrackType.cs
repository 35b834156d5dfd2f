/*
 * Lists the track themes and maps each theme to the race scene it loads. Desert and
 * UnderConstruction both fall through to the default scene.
 */
using UnityEngine;

public enum TrackType
{
    Desert,
    Jungle,
    Ice,
    UnderConstruction
}

public static class TrackTypeMethods {
    public static string ToSceneName (this TrackType type) {
        switch (type){
            case TrackType.Ice:
                return "RaceWinter";
            case TrackType.Jungle:
                return "RaceJungle";
            default:
                return "Race";
        }
    }
}
