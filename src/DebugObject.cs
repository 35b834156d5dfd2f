/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class DebugObject : MonoBehaviour
{
	private void Awake()
	{
		Destroy(gameObject);
	}
}
