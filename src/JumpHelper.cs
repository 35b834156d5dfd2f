/*
 * Attaches a jump hint prefab as a child of each player obstacle in the scene. Each hint is set up
 * with the player animal, the obstacle's distance along the track and the hint thresholds from
 * global settings. If no obstacle spawner exists, Initialize logs an error and changes nothing.
 */
using UnityEngine;

public class JumpHelper : MonoBehaviour 
{
	public GameObject jumpHintPrefab;
	
	RacingAnimalController		m_playerAnimal;
	Track						m_track;

	// Use this for initialization
	void Start () 
	{

	}

	public void Initialize(RacingAnimalController playerAnimal, Track track)
	{
		ObstacleSpawner obstacleSpawner = FindObjectOfType<ObstacleSpawner>();
		if (obstacleSpawner == null)
		{
			Debug.LogError("JumpHelper: No obstacles found in scene.");
			return;
		}


		m_playerAnimal = playerAnimal;
		m_track = track;

		// the object with the object spawner script
		foreach (ObstacleSpawner.ObstacleLocation location in obstacleSpawner.PlayerObstacles)
		{
			// the obstacle
			GameObject obstacle = location.obstacleObject;

			// the instantiated jumphint (child of obstacle)
			GameObject jumpHintIns = NGUITools.AddChild(obstacle, jumpHintPrefab);
			JumpHint jumpHintComp = jumpHintIns.GetComponent<JumpHint>();
			// The PlayerAnimal setter also subscribes the hint to the animal's JumpStarted event.
			jumpHintComp.PlayerAnimal = m_playerAnimal;
			// Converts the normalized position to track units; a 500-long track at 0.4 gives 200.
			jumpHintComp.m_distance = m_track.Length * location.normalizedLocation;
			jumpHintComp.m_hintDistanceScale = GlobalSettings.Instance.ObstacleData.HintDistanceScale;
			jumpHintComp.m_hint1UpperBound = GlobalSettings.Instance.ObstacleData.Hint1UpperBound;
			jumpHintComp.m_hint2UpperBound = GlobalSettings.Instance.ObstacleData.Hint2UpperBound;
			jumpHintComp.m_hint3UpperBound = GlobalSettings.Instance.ObstacleData.Hint3UpperBound;
		}
	}
}
