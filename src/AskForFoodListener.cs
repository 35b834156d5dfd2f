/*
 * Survives scene loads and, after each load, subscribes to the MainMenuFacebookManager found in
 * the new scene. When app requests are sent, it collects the recipient IDs, marks the Glutton
 * achievement complete and pushes an ask-for-food notification to those recipients. The sender's
 * name comes from the FacebookSNSListener found in Start, and without that listener sent requests
 * are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AskForFoodListener : MonoBehaviour
{
    private MainMenuFacebookManager m_fbMan;
    private FacebookSNSListener m_fbListener;

    // Use this for initialization
    void Awake()
    {
        // Keeping this object across scenes is what lets OnLevelWasLoaded run after each load and
        // resubscribe.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        m_fbListener = GameUtils.FindComponent<FacebookSNSListener>("FacebookSNSListener");
        if (m_fbListener == null)
            Debug.LogWarning("Couldn't find FacebookSNSListener on scene");
    }

    void OnDisable()
    {
        if (m_fbMan == null)
            return;

        m_fbMan.RequestsFetched -= HandleRequestsFetched;
        m_fbMan.RequestSent -= HandleRequestSent;
    }

    /// <summary>
    /// The manager is looked up again on every load, so handlers attach to whichever instance the
    /// new scene holds.
    /// </summary>
    void OnLevelWasLoaded(int sceneIndex)
    {
        RegisterEvents();
    }

    void RegisterEvents()
    {
        m_fbMan = FindObjectOfType<MainMenuFacebookManager>();
        if (m_fbMan == null)
            return;

        m_fbMan.RequestsFetched += HandleRequestsFetched;
        m_fbMan.RequestSent += HandleRequestSent;
    }


    private void HandleRequestSent(object sender, List<FBAppRequest> data)
    {
        if (m_fbListener == null)
            return;

        List<string> receiversIds = new List<string>();
        foreach (FBAppRequest request in data)
        {
            receiversIds.Add(request.RecipientId);
        }

        string senderName = GetSenderName(m_fbListener.FirstName, m_fbListener.LastName);
        SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Glutton);
        NotificationsManager.Instance.SendAskForFoodPushNotification(senderName, receiversIds.ToArray());
    }

    /// <summary>
    /// Falls back to "Someone" only when both parts are empty; a first name X alone gives "X " with
    /// a trailing space.
    /// </summary>
    private static string GetSenderName(string firstName, string lastName)
    {
        string senderName = "Someone";
        if (!String.IsNullOrEmpty(firstName) || !String.IsNullOrEmpty(lastName))
        {
            senderName = string.Format("{0} {1}", firstName, lastName);
        }
        return senderName;
    }

    private void HandleRequestsFetched(object sender, List<FBAppRequest> data)
    {


    }
}
