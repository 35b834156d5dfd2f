// Stand-in for the game's native plugins (Facebook SNS listener, system/Android helpers, notification agent;
// no device here): calls are logged and answer defaults. The SNS listener's object lives across scenes and learns the
// player's names from the (local) Facebook when a session opens or is already open.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookSNSListener : MonoBehaviour
{
    public string FirstName;
    public string LastName;

    void Awake()
    {
        DontDestroyOnLoad(this);
        Prime31.FacebookManager.sessionOpenedEvent += TakeNames;
        if (Prime31.FacebookCombo.isSessionValid()) TakeNames();
    }

    private void TakeNames()
    {
        Prime31.Facebook.instance.getMe((error, me) =>
        {
            if (me == null) return;
            FirstName = me.name;
            LastName = me.last_name;
        });
    }
}

public static class SystemUtils
{
    public static void RateMe() { Debug.Log("[SystemUtils] RateMe"); }
    public static void SendFeedback() { Debug.Log("[SystemUtils] SendFeedback"); }
    public static void ClearBadgeIcon() { Debug.Log("[SystemUtils] ClearBadgeIcon"); }
}

// The game was not opened from a notification: no intent extras.
public static class AndroidNativeUtils
{
    public static int GetIntentIntExtra(string name, int defaultValue) { return defaultValue; }
    public static void ClearIntentExtra(string name) { Debug.Log("[AndroidNativeUtils] ClearIntentExtra " + name); }
}

// No notification is ever clicked here, so OnNotificationClicked is never raised.
public static class NativeNotificationAgent
{
    public static event Action<Dictionary<string, string>> OnNotificationClicked;

    // Keeps the first listener object across scenes and destroys later copies.
    public static void RetainGameObject(ref bool instanceFound, GameObject gameObject)
    {
        if (instanceFound)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        instanceFound = true;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }
}

namespace com.ootii.Messages
{
    // Only named by `using com.ootii.Messages;` in the game.
    internal static class MessagesNamespace { }
}
