/*
 * Persistent single instance that turns the Escape key into back-navigation. Screens push handlers
 * with OnBackPressed and remove them with UnregisterLastBackHandler. On Escape the plugin manager
 * is asked first, and the top handler runs only if the plugin manager does not consume the press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TabTale.Plugins.PSDK;

public class BackButtonHandler : MonoBehaviour
{
	private static BackButtonHandler m_instance;

	private bool m_doubleBackTap;
	/// <summary>
	/// Only the top handler runs, and it stays on the stack until UnregisterLastBackHandler pops
	/// it.
	/// </summary>
	private Stack<EventHandler> m_onBackPressed = new Stack<EventHandler>();

	public static event System.Action ApplicationQuits;

    private void Awake()
    {
        // A duplicate instance destroys itself immediately, keeping the first one.
        if (m_instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        m_instance = this;

        DontDestroyOnLoad(gameObject);
    }

    public static BackButtonHandler Instance
    {
        get
        {
            return m_instance;
        }
    }

    #region Back button handling code
    private bool IsRacing()
    {
        string levelName = Application.loadedLevelName;
        return levelName == "Race" || levelName == "RaceWinter" || levelName == "RaceJungle";
    }

    public void OnBackPressed(EventHandler handler)
    {
        Debug.Log("BackButtonHandler.OnBackPressed(" + handler + ")");
        Debug.Log("Back button stack count: " + m_onBackPressed.Count);
        m_onBackPressed.Push(handler);
    }

    private void BackPressed()
    {
        // An empty stack makes the back press do nothing.
        if (m_onBackPressed.Count == 0)
        {
            return;
        }
        EventHandler handler = m_onBackPressed.Peek();
        if (handler != null)
        {
            handler(this);
        }
    }

    private IEnumerator StartCountdown()
    {
        m_doubleBackTap = true;
        yield return new WaitForSeconds(0.25f);
        m_doubleBackTap = false;
    }

    public void UnregisterLastBackHandler()
    {
        Debug.Log("BackButtonHandler.UnregisterLastBackHandler()");
        Debug.Log("Back button stack count: " + m_onBackPressed.Count);
        // Popping an empty stack logs an error instead of throwing.
        if (m_onBackPressed.Count == 0)
        {
            Debug.LogError("Error in back button handling logic");
            return;
        }
        m_onBackPressed.Pop();
    }

    public void OnApplicationQuits()
    {
        if (ApplicationQuits != null)
        {
            // Listeners run before Application.Quit is requested.
            ApplicationQuits();
        }

        Application.Quit();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PsdkSingleton<PSDKMgr>.Instance.OnBackPressed())
            {
                return;
            }
            BackPressed();
        }
    }
    #endregion
}
