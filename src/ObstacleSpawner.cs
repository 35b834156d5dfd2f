/*
 * Places two obstacles for each configured obstacle on the Track, one on each side of the centre
 * line, and keeps the opponent and player copies in two lists sorted by track position. Initialize
 * must run after Start, because Start creates those lists and checks that a Track is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
	public GameObject m_obstaclePrefab;
	public Track m_track;

	private List<GlobalSettingsData.Obstacle> m_obstacles;
	private List<ObstacleLocation> m_opponentObstacleObjects;
	private List<ObstacleLocation> m_playerObstacleObjects;

	private void Start()
	{
		m_opponentObstacleObjects = new List<ObstacleLocation>();
		m_playerObstacleObjects = new List<ObstacleLocation>();
		
		if(m_track == null)
			{ throw new MissingComponentException("No Track object attached to this component!"); }
	}

	public void Initialize(List<GlobalSettingsData.Obstacle> obstacles)
	{
		m_obstacles = obstacles;
		SpawnObstacles();
	}

	private void SpawnObstacles()
	{
		if (m_obstacles == null || m_obstacles.Count == 0)
		{
			Debug.Log("No obstacles defined for this event.");
		}
		else
		{
		    foreach (var obstacle in m_obstacles)
		    {
		        Vector3 lastPos, trackDir;
		        // Location is a fraction of the track: with Location 0.25 and a 400-unit track,
		        // the pose is sampled 100 units along.
		        m_track.GetTrackOrientation(obstacle.Location * m_track.Length, out lastPos, out trackDir);
		        var perp = Utils.GetPerpVectorOnAxisY(trackDir);

		        // The opponent copy is offset half a unit to one side along the perpendicular, and
		        // the player copy half a unit to the other side.
		        var opp = InstantiateObstacle(lastPos - perp * 0.5f, trackDir, obstacle.HeightScale).GetComponent<TrackObstacle>();
		        var oppObstacle = new ObstacleLocation(obstacle.Location, obstacle.Location * m_track.Length, opp.gameObject);
		        m_opponentObstacleObjects.Add(oppObstacle);
		        
		        opp.FixShadowPosition();

		        var player = InstantiateObstacle(lastPos + perp * 0.5f, trackDir, obstacle.HeightScale).GetComponent<TrackObstacle>();
		        var plObstacle = new ObstacleLocation(obstacle.Location, obstacle.Location * m_track.Length, player.gameObject);
		        m_playerObstacleObjects.Add(plObstacle);

		        player.FixShadowPosition();
		    }

		    // Sorted ascending by normalizedLocation, so both lists can be walked in the order the
		    // racers reach the obstacles.
		    m_opponentObstacleObjects.Sort();
		    m_playerObstacleObjects.Sort();
		}
	}

	private GameObject InstantiateObstacle(Vector3 position, Vector3 direction, float heightScale = 1.0f)
	{
		GameObject obstacle = (GameObject)Instantiate(m_obstaclePrefab, position, Quaternion.identity);
		// Forward is set after spawning so the obstacle faces along the track; only the Y scale
		// varies.
		obstacle.transform.forward = direction;
		Vector3 scale = new Vector3(1.0f, heightScale, 1.0f);
		obstacle.transform.localScale = scale;
		return obstacle;
	}

	public void HideObstacles()
	{
        // Deactivates without destroying, so the objects and list entries stay valid.
        foreach (var obj in m_playerObstacleObjects)
        {
            obj.obstacleObject.SetActive(false);
        }

        foreach (var obj in m_opponentObstacleObjects)
        {
            obj.obstacleObject.SetActive(false);
        }
	}

	public List<ObstacleLocation> OpponentObstacles
	{
		get { return m_opponentObstacleObjects; }
	}

	public List<ObstacleLocation> PlayerObstacles
	{
		get { return m_playerObstacleObjects; }
	}

	public List<GlobalSettingsData.Obstacle> ObstacleData
	{
		get {return m_obstacles;}
	}

	public class ObstacleLocation : IComparable
	{
		public float normalizedLocation;
		public float trackDistance;
		public GameObject obstacleObject;

		public ObstacleLocation(float normalizedLocation, float trackDistance, GameObject obstacleObject)
		{
			this.normalizedLocation = normalizedLocation;
			this.trackDistance = trackDistance;
			this.obstacleObject = obstacleObject;
		}

		int IComparable.CompareTo(object obj)
		{
			// The cast throws for anything but an ObstacleLocation. Equal locations compare as 0,
			// so their order after Sort is not fixed.
			ObstacleLocation otherObstacle = (ObstacleLocation)obj;

			if(normalizedLocation > otherObstacle.normalizedLocation)
			{
				return 1;
			}
			else if(normalizedLocation == otherObstacle.normalizedLocation)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
	}
}
