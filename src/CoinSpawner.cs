/*
 * Spawns a batch of inactive coin or diamond objects near its own local position. A coroutine then
 * sends them one by one toward a fixed target, saves the player and raises FinishedMovingCoins.
 * Each SpawnCoins call replaces the coin list, and OverrideCoinsPosition and OnDestroy act only on
 * that latest batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinSpawner : MonoBehaviour
{
	public GameObject m_diamondPrefab;
	public GameObject m_coinPrefab;
	public Transform m_coinCamera;
	
	private List<GameObject> m_listOfCoins;
	private Vector3 m_targetPosition;
	private float m_waitTime;
	
	public event EventHandler FinishedMovingCoins;
	
	public enum CoinType { Cash, Diamond }
	
	private void Awake()
	{
		// The one target every coin is given through LittleFlyingCoin.SetTarget.
		m_targetPosition = new Vector3(1.0f, 0.85f, 0);
	}
	
	public void SpawnCoins(int amount, CoinType type, float waitTime, int totalValue, int averageValue)
	{
		m_listOfCoins = new List<GameObject>();
		m_waitTime = waitTime;
		
		GameObject coinPrefab = (type == CoinType.Cash) ? m_coinPrefab : m_diamondPrefab;
		
		int totalResources = totalValue;
		
		// Each coin takes averageValue until the remainder is smaller. For example, amount 3,
		// total 25 and average 10 yield 10, 10 and 5, and any further coins get 0.
		for (int i = 1; i <= amount; i++)
		{
			GameObject newCoin = (GameObject)Instantiate(coinPrefab);
			newCoin.layer = 13;
			newCoin.transform.parent = (m_coinCamera != null) ? m_coinCamera : transform.parent;
			
			newCoin.transform.localPosition = GetRandomStart();
			newCoin.GetComponent<LittleFlyingCoin>().SetValue(type, (totalResources >= averageValue) ? averageValue : totalResources);
			// Mathf.Clamp checks the lower bound first, so a negative difference becomes 0 even
			// though the upper bound is then below it.
			totalResources = Mathf.Clamp(totalResources - averageValue, 0, (totalResources - averageValue));
			newCoin.SetActive(false);
			
			m_listOfCoins.Add(newCoin);
		}
		
		StartCoroutine("MoveCoins");
	}
	
	/// <summary>
	/// Must follow SpawnCoins, since the list is created there.
	/// </summary>
	public void OverrideCoinsPosition(Vector3 newPosition)
	{
		foreach (GameObject coin in m_listOfCoins)
		{
			coin.transform.position = newPosition;
			coin.GetComponent<LittleFlyingCoin>().SetTarget(m_targetPosition, false);
		}
	}
	
	public void OverrideCoinsPosition(Vector2 newPosition)
	{
		foreach (GameObject coin in m_listOfCoins)
		{
			coin.transform.position = new Vector3(newPosition.x, newPosition.y, coin.transform.position.z);
			coin.GetComponent<LittleFlyingCoin>().SetTarget(m_targetPosition, false);
		}
	}
	
	private void OnDestroy()
	{
		StopCoroutine("MoveCoins");
		
		if (m_listOfCoins != null)
		{
			foreach (GameObject coin in m_listOfCoins)
			{
				if (coin != null)
				{
					Destroy(coin);
				}
			}
		}
	}
	
	private IEnumerator MoveCoins()
	{
		for (int i = 0; i < m_listOfCoins.Count; i++)
		{
			m_listOfCoins[i].GetComponent<LittleFlyingCoin>().SetTarget(m_targetPosition, true);
			// Coins launch m_waitTime seconds apart. The save and the event follow one wait after
			// the last launch and do not wait for the coins to arrive.
			yield return new WaitForSeconds(m_waitTime);
		}
	
		Player.Instance.Save();
		
		if (FinishedMovingCoins != null)
		{
			FinishedMovingCoins(this);
		}

	}

	private Vector3 GetRandomStart()
	{
		Vector3 points = transform.localPosition;
		
		return new Vector3(points.x + Random.Range(-0.15f, 0.15f), points.y + Random.Range(-0.15f, 0.15f), transform.localPosition.z);
	}
}
