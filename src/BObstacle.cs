/*
 * Wraps one obstacle's balance record for read access and recolors the obstacle's model to show an
 * accuracy level. SetObstacleData must run before any property is read, and Awake must run before
 * SetAccuracy.
 */
using UnityEngine;

public class BObstacle : MonoBehaviour
{
	private Material m_obstacleMaterial;

	private BalanceData.Obstacle m_obstacleData;

	public float Distance
	{
		get
		{
			// Location scaled by 190, so a Location of 0.5 gives 95.
			return m_obstacleData.Location * 190f;
		}
	}

	public int PlayerAccuracy
	{
		get
		{
			return m_obstacleData.PlayerAccuracy;
		}
	}

	public int OpponentAccuracy
	{
		get
		{
			return m_obstacleData.OpponentAccuracy;
		}
	}

	private void Awake()
	{
		m_obstacleMaterial = base.transform.FindChild("ObstacleModel").GetComponent<Renderer>().material;
	}

	public void SetObstacleData(BalanceData.Obstacle obstacleData)
	{
		m_obstacleData = obstacleData;
	}

	public void SetAccuracy(int accuracy)
	{
		switch (accuracy)
		{
		case 0:
			m_obstacleMaterial.color = Color.green;
			break;
		case 1:
			m_obstacleMaterial.color = Color.yellow;
			break;
		case 2:
			m_obstacleMaterial.color = Color.red;
			break;
		}
	}
}
