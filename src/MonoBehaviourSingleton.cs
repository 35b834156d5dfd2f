/*
 * Lazily builds one persistent GameObject with a T component, then returns that component on every
 * later call.
 */
using System;
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T GetInstance()
    {
        // Unity's null check is also true once the cached instance is destroyed, so a new object
        // is created.
        if (m_instance == null)
        {
            GameObject obj = new GameObject(typeof(T).Name, new Type[] { typeof(T) });
            DontDestroyOnLoad(obj);
            m_instance = obj.GetComponent<T>();
        }
        return m_instance;
    }
}
