/*
 * Holds a race's obstacle list sorted by track position and hands obstacles out in order through
 * two independent cursors, one for the player and one for the opponent. It also spawns a pair of
 * visual obstacle objects per entry. SetObstacles must run first: it fills the list and rewinds
 * both cursors, and CreateObstacles and the GetNext methods read that list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BObstaclesManager : MonoBehaviour {
	public BObstacle m_obstaclePrefab;
	private List<BObstacle> m_visualObstacles = new List<BObstacle>();
	
	private List<BalanceData.Obstacle> m_obstacles;
	private int m_nextPlayerObstacle;
	private int m_nextOpponentObstacle;
	
	public void SetObstacles(List<BalanceData.Obstacle> obstacles)
	{
		m_nextPlayerObstacle = 0;
		m_nextOpponentObstacle = 0;
		
		m_obstacles = new List<BalanceData.Obstacle>(obstacles);
		// Sorting by Location ascending lets each cursor return the nearest unpassed obstacle
		// next. List.Sort is not stable, so obstacles sharing a Location may come back in any
		// order. The copy made above leaves the caller's list unsorted.
		m_obstacles.Sort( (o1, o2) => o1.Location.CompareTo(o2.Location));
	}
	
	public void CreateObstacles()
	{
		// Destroys the previous race's visuals so repeated calls do not stack copies.
		RemoveAllObstacles();
		
		foreach (BalanceData.Obstacle obstacle in m_obstacles)
		{
			// Create player's obstacle
			BObstacle go = (BObstacle)Instantiate(m_obstaclePrefab);
			// The player's copy sits at x = 2.5 and the opponent's at x = -2.5. z is 190 times
			// Location, so Location 0.5 lands at z = 95.
			go.transform.position = new Vector3(2.5f, 0, 190*obstacle.Location);
			go.SetAccuracy(obstacle.PlayerAccuracy);
			go.SetObstacleData(obstacle);
			m_visualObstacles.Add(go);
			
			// Create opponent's obstacle
			go = (BObstacle)Instantiate(m_obstaclePrefab);
			go.transform.position = new Vector3(-2.5f, 0, 190*obstacle.Location);
			go.SetAccuracy(obstacle.OpponentAccuracy);
			go.SetObstacleData(obstacle);
			m_visualObstacles.Add(go);
		}
	}
	
	private void RemoveAllObstacles()
	{
		foreach (BObstacle obstacle in m_visualObstacles) {
			Destroy(obstacle.gameObject);
		}
		m_visualObstacles.Clear();
	}

	public BalanceData.Obstacle GetNextPlayerObstacle() {
		// Once every obstacle has been handed out the cursor stays at Count, so this call and
		// later ones return null until SetObstacles rewinds it.
		if (m_nextPlayerObstacle == m_obstacles.Count)
			return null;
		
		int obstacleIndex = m_nextPlayerObstacle;
		m_nextPlayerObstacle++;
		
		return m_obstacles[obstacleIndex];
	}

	public BalanceData.Obstacle GetNextOpponentObstacle() {
		if (m_nextOpponentObstacle == m_obstacles.Count)
			return null;
		
		int obstacleIndex = m_nextOpponentObstacle;
		m_nextOpponentObstacle++;
		
		return m_obstacles[obstacleIndex];
	}
	
	/// <summary>
	/// Any type other than Player goes to the opponent cursor.
	/// </summary>
	public BalanceData.Obstacle GetNextObstacle(BAnimalType animalType) {
		return animalType == BAnimalType.Player ? GetNextPlayerObstacle() : GetNextOpponentObstacle();
	}
}
