/*
 * Checks connectivity by requesting a fixed URL and raising InternetAvailabilityChecked with true
 * only when the request finished without an error within two seconds of frame time. A lazily
 * created instance persists across scenes. While a check is in progress, further calls return
 * without starting another.
 */
using System;
using System.Collections;
using UnityEngine;

public class InternetChecker : MonoBehaviour
{
    private const string UrlAddress = "http://www.google.com";
    private const float WaitingTime = 2.0f;

    public event Action<bool> InternetAvailabilityChecked;

    private WWW m_www;
    private bool m_isChecking = false;

    private static InternetChecker m_instance;

    public static InternetChecker GetInstance()
    {
        if (m_instance == null)
        {
            GameObject go = new GameObject("InternetChecker", typeof(InternetChecker));
            m_instance = go.GetComponent<InternetChecker>();
            DontDestroyOnLoad(m_instance);
        }

        return m_instance;
    }

    public void CheckInternetAvailability()
    {
        if (m_isChecking)
        {
            return;
        }

        m_isChecking = true;
        m_www = new WWW(UrlAddress);
        StartCoroutine(CheckAvailabilityCoroutine());
    }

    private void OnInternetAvailabilityChecked(bool available)
    {
        m_isChecking = false;
        m_www.Dispose();
        m_www = null;
        if (InternetAvailabilityChecked != null)
        {
            InternetAvailabilityChecked(available);
        }
    }

    private IEnumerator CheckAvailabilityCoroutine()
    {
        float time = 0f;

        // Time is summed from Time.deltaTime, so a response that has not arrived after about 2 s
        // ends the wait and reports false.
        while (!m_www.isDone && time < WaitingTime)
        {
            yield return null;
            time += Time.deltaTime;
        }

        OnInternetAvailabilityChecked(m_www.isDone && string.IsNullOrEmpty(m_www.error));
    }
}
