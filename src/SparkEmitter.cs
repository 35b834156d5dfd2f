/*
 * Emits a spark from its own position about every 0.2 s and sends each one toward a random point
 * on a sphere of radius 2 around the emitter. Finished sparks report back through ReadyToRecycle,
 * then are deactivated and queued. Later spawns reuse queued sparks before instantiating new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SparkEmitter : MonoBehaviour 
{
	public Spark m_sparkPrefab;
	
	private float m_radius = 2f;
	private float m_timePerSpawn = 0.2f;
	
	private float m_timeSinceSpawn;	
	
	private Queue<Spark> m_recycledSparks;
	
	void Awake()
	{
		m_recycledSparks = new Queue<Spark>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKey(KeyCode.A))
		{
			DrawSphere();
		}
		
		if (Input.GetKey(KeyCode.D))
		{
			SpawnSpark();
		}
		
		m_timeSinceSpawn += Time.deltaTime;
		// The timer is reset to 0 rather than reduced, so spawns come at least one frame after 0.2
		// s, for example about 0.217 s at 60 fps.
		if (ShouldSpawn())
		{
			m_timeSinceSpawn = 0f;
			SpawnSpark();
		}
	}
	
	bool ShouldSpawn()
	{
		return m_timeSinceSpawn > m_timePerSpawn;
	}
	
	void DrawSphere()
	{
		for (int i = 0; i < 1000; i++)
		{			
			
			Instantiate(m_sparkPrefab, GetRandomPointOnSphere(), Quaternion.identity);
		}
	}
	
	void SpawnSpark()
	{
		Spark spark;
		
		if (m_recycledSparks.Count > 0)
		{
			spark = m_recycledSparks.Dequeue();
			spark.gameObject.SetActive(true);
		}
		else
		{
			spark = (Spark)GameObject.Instantiate(m_sparkPrefab);
			spark.transform.parent = transform;
			
			// Subscribed only when a spark is created; reused sparks keep this handler.
			spark.ReadyToRecycle += HandleReadyToRecycle;
		}
		spark.transform.position = transform.position;
		spark.GoTo(GetRandomPointOnSphere());
		
	}
	
	void HandleReadyToRecycle (object sender)
	{
		Spark recycled = ((Spark)sender);
		
		m_recycledSparks.Enqueue(recycled);
		recycled.gameObject.SetActive(false);
	}
	
	Vector3 GetRandomPointOnSphere()
	{
		// A uniform angle around the axis plus a uniform height phi in [-1, 1] spreads points
		// evenly over the sphere; for example, phi 0 lands on the circle of radius 2 in the
		// emitter's xy plane.
		float theta = 2 * Mathf.PI * UnityEngine.Random.Range(0f, 1f);
		float phi = 2 * UnityEngine.Random.Range(0f, 1f) - 1;
		return new Vector3(Mathf.Sqrt(1 - phi * phi) * Mathf.Cos(theta), 
		                   Mathf.Sqrt(1 - phi * phi) * Mathf.Sin(theta), 
		                   phi) * m_radius + transform.position;
	}
}
