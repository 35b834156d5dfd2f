/*
 * A straight track that adds nothing to StraightTrack.
 */
using UnityEngine;

public class DesertTrack : StraightTrack
{
}
