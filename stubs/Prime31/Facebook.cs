// Stand-in for Prime31's Facebook plugin (there is no Facebook here): a local Facebook for this machine, kept in
// <persistentDataPath>/facebook.json: { "account": { id, name, last_name, email }, "friends": [ { id, name } ],
// "apprequests": [ { id, from { id, name }, to { id, name }, message, data, created_time } ], "access_token" }.
// The first login makes the account (a new id, the system's user name); the session (access_token) lasts across
// runs until logout. Friends, and the requests friends sent, are written into the file by hand; nothing is made up.
// Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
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

    /// <summary>facebook.json, read afresh for each call so that hand edits between calls count.</summary>
    internal static class LocalFacebook
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "facebook.json"); } }

        internal static JsonObject Load()
        {
            return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();
        }

        internal static void Save(JsonObject data)
        {
            File.WriteAllText(FilePath, data.ToJsonString(Options));
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        internal static JsonArray List(JsonObject data, string key)
        {
            if (data[key] == null)
                data[key] = new JsonArray();
            return data[key].AsArray();
        }

        /// <summary>The account or one of its friends, as { id, name }; null for anyone else.</summary>
        internal static JsonObject User(JsonObject data, string id)
        {
            JsonNode user = new[] { data["account"] }.Concat(List(data, "friends")).FirstOrDefault(u => u != null && (string)u["id"] == id);
            return user == null ? null : new JsonObject { ["id"] = id, ["name"] = (string)user["name"] };
        }

        /// <summary>A request as the graph answers it: objects as IDictionary&lt;string, object&gt;, values as strings.</summary>
        internal static object ToObject(JsonNode node)
        {
            JsonObject json = node as JsonObject;
            return json == null ? (object)(string)node : json.ToDictionary(p => p.Key, p => ToObject(p.Value));
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent; // a local login does not fail
        public static event Action<string> dialogCompletedWithUrlEvent;

        internal static void RaiseSessionOpened()
        {
            if (sessionOpenedEvent != null)
                sessionOpenedEvent();
        }

        internal static void RaiseDialogCompleted(string url)
        {
            if (dialogCompletedWithUrlEvent != null)
                dialogCompletedWithUrlEvent(url);
        }
    }

    public static class FacebookCombo
    {
        public static void init() { Debug.Log("[Facebook] init: the local Facebook in facebook.json"); }

        public static void loginWithReadPermissions(string[] permissions)
        {
            HostRuntime.Post(() =>
            {
                JsonObject data = LocalFacebook.Load();
                if (data["account"] == null)
                    data["account"] = new JsonObject { ["id"] = LocalFacebook.NewId(), ["name"] = Environment.UserName };
                if (data["access_token"] == null)
                    data["access_token"] = LocalFacebook.NewId();
                LocalFacebook.Save(data);
                Debug.Log("[Facebook] session opened for " + (string)data["account"]["name"] + " (" + (string)data["account"]["id"] + ")");
                FacebookManager.RaiseSessionOpened();
            });
        }

        public static void logout()
        {
            JsonObject data = LocalFacebook.Load();
            data.Remove("access_token");
            LocalFacebook.Save(data);
            Debug.Log("[Facebook] logged out");
        }

        public static bool isSessionValid() { return Facebook.instance.accessToken != null; }

        /// <summary>
        /// "apprequests": one request from the account to each recipient, the "to" list or else every friend (the
        /// dialog's friend picker); the URL names the recipients, then the request id they share (none without recipients).
        /// </summary>
        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            HostRuntime.Post(() =>
            {
                JsonObject data = LocalFacebook.Load();
                if (Facebook.instance.accessToken == null)
                {
                    Debug.Log("[Facebook] dialog " + dialogType + " not shown: not logged in");
                    return;
                }
                string to;
                List<string> recipients = parameters.TryGetValue("to", out to)
                    ? to.Split(',').Select(id => id.Trim()).ToList()
                    : LocalFacebook.List(data, "friends").Select(f => (string)f["id"]).ToList();
                string requestId = LocalFacebook.NewId();
                foreach (string id in recipients)
                {
                    LocalFacebook.List(data, "apprequests").Add(new JsonObject
                    {
                        ["id"] = requestId + "_" + id,
                        ["from"] = LocalFacebook.User(data, (string)data["account"]["id"]),
                        ["to"] = LocalFacebook.User(data, id),
                        ["message"] = parameters.GetValueOrDefault("message"),
                        ["data"] = parameters.GetValueOrDefault("data"),
                        ["created_time"] = DateTime.UtcNow.ToString("o"),
                    });
                }
                LocalFacebook.Save(data);
                Debug.Log("[Facebook] " + dialogType + " " + parameters.GetValueOrDefault("data") + " sent to " + recipients.Count + ": " + string.Join(", ", recipients));
                FacebookManager.RaiseDialogCompleted(dialogType + "?" + string.Join("&", recipients.Select((id, i) => "to[" + i + "]=" + id)
                    .Concat(recipients.Count > 0 ? new[] { "request=" + requestId } : new string[0])));
            });
        }
    }

    public class Facebook
    {
        internal const string NotLoggedIn = "not logged in";

        public static readonly Facebook instance = new Facebook();

        public string accessToken { get { return (string)LocalFacebook.Load()["access_token"]; } }

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            Answer(completionHandler, data => data["account"].Deserialize<FacebookMeResult>(LocalFacebook.Options));
        }

        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            Answer(completionHandler, data => new FacebookFriendsResult { data = LocalFacebook.List(data, "friends").Deserialize<List<FacebookFriend>>(LocalFacebook.Options) });
        }

        /// <summary>On the next frame: what read takes from facebook.json, or NotLoggedIn without a session.</summary>
        private void Answer<T>(Action<string, T> completionHandler, Func<JsonObject, T> read) where T : class
        {
            HostRuntime.Post(() =>
            {
                if (accessToken == null)
                    completionHandler(NotLoggedIn, null);
                else
                    completionHandler(null, read(LocalFacebook.Load()));
            });
        }

        /// <summary>A blank picture named after the user, for the account and its friends; null for anyone else.</summary>
        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            HostRuntime.Post(() =>
            {
                bool known = LocalFacebook.User(LocalFacebook.Load(), userId) != null;
                completionHandler(known ? new Texture2D(1, 1) { name = "picture of " + userId } : null);
            });
        }

        /// <summary>"me/apprequests" GET: { "data": [the requests to the account] }; "&lt;request id&gt;" DELETE removes it.</summary>
        public void graphRequest(string graphPath, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            HostRuntime.Post(() =>
            {
                JsonObject data = LocalFacebook.Load();
                JsonArray requests = LocalFacebook.List(data, "apprequests");
                JsonNode request = requests.FirstOrDefault(r => (string)r["id"] == graphPath);
                if (accessToken == null)
                {
                    completionHandler(NotLoggedIn, null);
                }
                else if (verb == HTTPVerb.GET && graphPath == "me/apprequests")
                {
                    string me = (string)data["account"]["id"];
                    List<object> mine = requests.Where(r => (string)r["to"]["id"] == me).Select(LocalFacebook.ToObject).ToList();
                    completionHandler(null, new Dictionary<string, object> { { "data", mine } });
                }
                else if (verb == HTTPVerb.DELETE && request != null)
                {
                    requests.Remove(request);
                    LocalFacebook.Save(data);
                    Debug.Log("[Facebook] request " + graphPath + " deleted");
                    completionHandler(null, true);
                }
                else
                {
                    completionHandler("no " + verb + " for " + graphPath, null);
                }
            });
        }
    }
}

namespace P31
{
    // Only named by `using P31;` in the game.
    internal static class P31Namespace { }
}
