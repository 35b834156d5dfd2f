// Stand-in for Prime31's Facebook plugin (not available here): there is no Facebook, so no session is ever
// valid, a login fails on the next frame, requests call back on the next frame with an error and no result,
// and dialogs never complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb { GET, POST, DELETE }

    public class P31Error
    {
        public string message;

        public P31Error(string message) { this.message = message; }

        public override string ToString() { return message; }
    }

    public class FacebookMeResult
    {
        public string id;
        public string name;
        public string last_name;
        public string email;
    }

    public class FacebookFriend
    {
        public string id;
        public string name;
    }

    public class FacebookFriendsResult
    {
        public List<FacebookFriend> data = new List<FacebookFriend>();
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<string> dialogCompletedWithUrlEvent;

        internal static void RaiseLoginFailed(P31Error error)
        {
            if (loginFailedEvent != null)
                loginFailedEvent(error);
        }
    }

    public static class FacebookCombo
    {
        public static void init() { Debug.Log("[Facebook] init: Facebook is not available"); }

        public static void loginWithReadPermissions(string[] permissions)
        {
            Debug.Log("[Facebook] login: Facebook is not available");
            HostRuntime.Post(() => FacebookManager.RaiseLoginFailed(new P31Error("Facebook is not available")));
        }

        public static void logout() { }

        public static bool isSessionValid() { return false; }

        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            Debug.Log("[Facebook] dialog " + dialogType + " not shown: Facebook is not available");
        }
    }

    public class Facebook
    {
        internal const string NotAvailable = "not logged in";

        public static readonly Facebook instance = new Facebook();

        public string accessToken { get { return null; } }

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            HostRuntime.Post(() => completionHandler(NotAvailable, null));
        }

        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            HostRuntime.Post(() => completionHandler(NotAvailable, null));
        }

        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            HostRuntime.Post(() => completionHandler(null));
        }

        public void graphRequest(string graphPath, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            HostRuntime.Post(() => completionHandler(NotAvailable, null));
        }
    }
}

namespace P31
{
    // Only named by `using P31;` in the game.
    internal static class P31Namespace { }
}
