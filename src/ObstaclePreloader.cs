/*
 * Instantiates one copy each of the three obstacle prefabs, keeps them alive through the end of
 * the frame, then destroys them, so each prefab has been loaded and rendered once before real
 * spawns.
 */
using System.Collections;
using UnityEngine;

public class ObstaclePreloader : MonoBehaviour
{

	public GameObject	m_baseObstacle;
	public GameObject	m_destroyedObstacle;
	public GameObject	m_obstaclePiece;

	// Use this for initialization
	private void Awake()
	{
		StartCoroutine("PreloadObstacles");
	}

	private IEnumerator PreloadObstacles()
	{
		var full = (GameObject)Instantiate(m_baseObstacle);
		var destroyed = (GameObject)Instantiate(m_destroyedObstacle);
		var piece = (GameObject)Instantiate(m_obstaclePiece);

		yield return new WaitForEndOfFrame();

		Destroy(full);
		Destroy(destroyed);
		Destroy(piece);
	}
}
