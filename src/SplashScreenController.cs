/*
 * Shows the splashes in array order, one active at a time, advancing on a click or when the
 * timeout elapses, and loads the next scene after the last.
 */
using UnityEngine;

public class SplashScreenController : MonoBehaviour
{
	/// <summary>
	/// Seconds a splash stays up without input.
	/// </summary>
	public float m_splashTimeout;

	public GameObject[] m_splashes;

	private int m_splashIndex;

	private float m_nextSplashCooldown;

	private void Awake()
	{
		Debug.Log("Enter SplashScreen scene");
	}

	private void Start()
	{
		GameObject[] splashes = m_splashes;
		foreach (GameObject gameObject in splashes)
		{
			gameObject.SetActive(value: false);
		}
		// Needs at least one splash, or indexing throws.
		m_splashes[0].SetActive(value: true);
	}

	private void Update()
	{
		m_nextSplashCooldown += Time.deltaTime;
		if (Input.GetMouseButtonDown(0) || m_nextSplashCooldown >= m_splashTimeout)
		{
			// Reset on a click too, so each new splash gets the full timeout.
			m_nextSplashCooldown = 0f;
			if (!IsLastSplash())
			{
				NextSplashAfterFade();
			}
			else
			{
				LoadNextScene();
			}
		}
	}

	private void NextSplashAfterFade()
	{
		NextSplash();
	}

	private void NextSplash()
	{
		m_splashes[m_splashIndex].SetActive(value: false);
		m_splashIndex++;
		m_splashes[m_splashIndex].SetActive(value: true);
	}

	private bool IsLastSplash()
	{
		// With three splashes, true at index 2.
		return m_splashIndex == m_splashes.Length - 1;
	}

	private void LoadNextScene()
	{
		Debug.Log("SplashScreenController.LoadNextScene");
		Application.LoadLevel("PsdkInitialization");
	}
}
