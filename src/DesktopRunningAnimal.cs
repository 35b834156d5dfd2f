/*
 * Spawns a decorative animal at a given point, then each frame pushes it along world z at a speed
 * chosen once at spawn; Initialize must run before the first Update, which reads the created view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DesktopRunningAnimal : MonoBehaviour
{
	public AnimalView m_animalView;

	private static int m_animalIndex = 0;
	public static GlobalSettingsData.Animal[] m_runningAnimals = null;
	
	private float m_speed = 0;
	
	public void Initialize(Vector3 position)
	{
		// The index is static and shared by every instance, so successive spawns cycle through the
		// shared list in order and wrap back to the start after the last entry.
		GlobalSettingsData.Animal animal = m_runningAnimals [m_animalIndex++];
		
		if (m_animalIndex >= m_runningAnimals.Length) 
		{
			m_animalIndex = 0;
		}
		
		m_animalView = AnimalFactory.Instance.Create (animal.Type);
		m_animalView.SetTexture (AnimalFactory.Instance.GetAnimalTexture (animal.Type, 0));
		m_animalView.PlayAnimation (AnimalViewLite.AnimalAnimationType.Run, false);
		m_animalView.transform.position = position;
		m_animalView.PlayDustParticles (true);
		// Random.value lies in [0, 1], so the speed spans 2 to 7 units per second.
		m_speed = 2 + Random.value * 5;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = m_animalView.transform.position;
		pos.z += m_speed*Time.deltaTime;
		
		m_animalView.transform.position = pos;
	}
}
