/*
 * Clears the screen fade on wake and forwards loading progress values to an optional progress bar.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour 
{
	public string		m_levelToLoad;
	public SolidProgress m_progressBar;
	 
	void Awake() 
	{
		Fade.Instance().SetFadeValue(0);
	}
	
	public float m_loadingProgress
	{
		set 
		{
			if (m_progressBar != null)
			{
				m_progressBar.Value = value;
			}
		}
	}
		
}
