/*
 * Holds a static debug flag that starts false and has no setter here. Awake keeps the object alive
 * across scene loads, and DisableDebugObjects destroys every object tagged "debug".
 */
using UnityEngine;

public class DebugSwitch : MonoBehaviour
{
	private static bool m_isDebug = false;

	public static bool IsDebug {
		get {
			return m_isDebug;
		}
	}

	private void Awake ()
	{
		DontDestroyOnLoad (this);
	}

	private void OnLevelWasLoaded (int level)
	{
	}
	
	private void DisableDebugObjects ()
	{
		GameObject[] go = GameObject.FindGameObjectsWithTag ("debug");

		foreach (GameObject currGO in go) {
			DestroyObject (currGO);
		}
	}
}
