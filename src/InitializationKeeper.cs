/*
 * Makes every run pass through the Initialization scene. Whenever another scene loads first, every
 * other object active in the hierarchy is deactivated and Initialization is loaded instead. Once
 * Initialization has loaded, the static flag stops any further redirects for the rest of the run.
 */
using UnityEngine;

public class InitializationKeeper : MonoBehaviour
{
    private static bool m_initializationSceneWasLoaded = false;

    public static bool InitializationSceneWasLoaded { get { return m_initializationSceneWasLoaded; } }

    private void Awake()
    {
        ProcessLevelChange();
    }

    private void OnLevelWasLoaded(int sceneIndex)
    {
        ProcessLevelChange();
    }

    private void ProcessLevelChange()
    {
        if (m_initializationSceneWasLoaded)
        {
            return;
        }

        if (Application.loadedLevelName == "Initialization")
        {
            m_initializationSceneWasLoaded = true;
        }
        else
        {
            DisableAllObjects();

            Application.LoadLevel("Initialization");
        }
    }

    private void DisableAllObjects()
    {
        GameObject[] allObjectsInScene = FindObjectsOfType<GameObject>();

        foreach (var gameObject in allObjectsInScene)
        {
            if (gameObject.activeInHierarchy && gameObject != this.gameObject)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
