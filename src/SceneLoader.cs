/*
 * Persistent singleton that reaches a target scene through a LoadingScreen scene: Load records the
 * target and opens that scene, OnLevelWasLoaded notices it, waits 0.1 seconds, then loads the
 * target asynchronously while copying the progress into the scene's LoadingScreen object. The
 * target name is kept in a static field between these steps.
 */
using System;
using System.Collections;

using UnityEngine;

public class SceneLoader: MonoBehaviour 
{
    private static SceneLoader m_instance;
    
    private static string m_levelToLoad;

    public static SceneLoader Instance 
    {
        get 
        {
            return m_instance;
        }
    }

    void Awake() 
    {
        // A later instance, e.g. one placed in another scene, destroys itself so only the first
        // survives scene changes.
        if (m_instance != null) 
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }
    
    public void Load(string levelName) 
    {
        Application.LoadLevel("LoadingScreen");
        m_levelToLoad = levelName;
    }

    void OnLevelWasLoaded(int levelIdx) 
    {
        if (Application.loadedLevelName == "LoadingScreen") 
        {
            StartCoroutine(WaitAWhile(new EventHandler(OnWaitCompleted)));
        }
    }

    void OnWaitCompleted(object sender) 
    {
        Debug.Log("Starting async level loading");
        // Expects a LoadingScreen object in the loading scene; the loop below writes to it every
        // frame.
        LoadingScreen loadingScreen = FindObjectOfType<LoadingScreen>();        
        StartCoroutine(LoadSceneAsync(loadingScreen));
    }

    IEnumerator WaitAWhile(EventHandler onWaitCompleted)
    {
        yield return new WaitForSeconds(0.1f);
        onWaitCompleted(this);
    }
    
    IEnumerator LoadSceneAsync(LoadingScreen loadingScreen) 
    {
        AsyncOperation asyncLoading = Application.LoadLevelAsync(m_levelToLoad);
        while (!asyncLoading.isDone) 
        {
            // Updated each frame until isDone is true.
            loadingScreen.m_loadingProgress = asyncLoading.progress;
            yield return null;
        }
        yield return null;
    }
}
