using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Hands work from other threads to the main thread. Dispatch only queues the task (it is called
/// from task continuations on pool threads); the Dispatcher component, which lives in the
/// Initialization scene and survives scene loads, runs the queued tasks in its next Update, in
/// the order they came.
/// </summary>
public class Dispatcher : MonoBehaviour
{
    static Dispatcher m_instance;

    static Queue<KeyValuePair<Action<object>, object>> m_queue = new Queue<KeyValuePair<Action<object>, object>>();

    public static void Dispatch(Action<object> task, object userData)
    {
        lock (m_queue)
        {
            m_queue.Enqueue(new KeyValuePair<Action<object>, object>(task, userData));
        }
    }

    private void Awake()
    {
        if (m_instance != null)
        {
            Destroy(this);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        KeyValuePair<Action<object>, object>[] tasks;
        lock (m_queue)
        {
            tasks = m_queue.ToArray();
            m_queue.Clear();
        }
        foreach (KeyValuePair<Action<object>, object> task in tasks)
        {
            task.Key(task.Value);
        }
    }
}
