using UnityEngine;

public enum TrackType
{
	Desert,
	Jungle,
	Ice,
	UnderConstruction
}
