/*
 * Runs a callback one frame later on a lazily created object that survives scene loads, so pending
 * tasks still run after a load.
 */
using UnityEngine;
using System;
using System.Collections;

public class NextFrameTask : MonoBehaviour
{
    static NextFrameTask m_instance;

    public static NextFrameTask Instance()
    {
        if (m_instance == null)
        {
            GameObject taskObject = new GameObject("NextFrameTask", typeof(NextFrameTask));
            DontDestroyOnLoad(taskObject);
            m_instance = taskObject.GetComponent<NextFrameTask>();
        }

        return m_instance;
    }

    #region Public Methods

    /// <summary>
    /// Runs the task with userData one frame later.
    /// </summary>
    public void SetNextFrameTask(Action<object> task, object userData = null)
    {
        // Each call starts its own coroutine, so every task queued in one frame runs in the next.
        StartCoroutine(NextFrameCoroutine(task, userData));
    }

    private IEnumerator NextFrameCoroutine(Action<object> task, object userData)
    {
        yield return null;
        task(userData);
    }

    #endregion
}
