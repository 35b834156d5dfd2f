/*
 * A straight track that adds nothing to StraightTrack.
 */
using UnityEngine;

public class JungleTrack : StraightTrack {
}
