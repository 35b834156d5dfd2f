// Stand-in for the Google Play Games plugin (no Play services here): Login signs in a local player (an id made once,
// the system's user name) on the next frame. One file, <persistentDataPath>/googlegpgs.json, keeps that player, the
// achievements unlocked or incremented and the scores submitted to each leaderboard on this machine; answers come
// through GoogleGPGSAgent on the next frame. The plugin's screens are not drawn: ShowAchievements and
// ShowAllLeaderboards print what is stored. Rooms, messages and cloud saves are logged and do nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum GoogleLeaderboardTimeSpan { DAILY, WEEKLY, ALL }

public enum GoogleLeaderboardCollection { PUBLIC, SOCIAL }

public class GoogleParticipant
{
    public string participantId;
}

public class GoogleRoom
{
    public string roomId;
    public List<GoogleParticipant> participants = new List<GoogleParticipant>();
}

/// <summary>A player's score on a leaderboard; rank 1 is the highest score.</summary>
public class GoogleLeaderboardScore
{
    public string playerId;
    public string playerName;
    public long score;
    public ulong context;
    [System.Text.Json.Serialization.JsonIgnore] public int rank;
}

public static class GoogleGPGSAgent
{
    public static event Action OnUserLoggedIn;
    public static event Action<string> OnUserFailedToLogIn;
    public static event Action OnUserLoggedOut;
    public static event Action<string> OnAchievementUnlocked;
    public static event Action<string, string> OnFailedToUnlockAchievement;
    public static event Action<string> OnScoreSubmitted;
    public static event Action<string, string> OnFailedToSubmitScore;
    /// <summary>leaderboard id, the number of players on it, the best scores asked for (null when signed out).</summary>
    public static event Action<string, long, List<GoogleLeaderboardScore>> OnLeaderboardScoresLoaded;
    /// <summary>leaderboard id, player id, that player's score (null when the leaderboard holds none).</summary>
    public static event Action<string, string, GoogleLeaderboardScore> OnPlayerLeaderboardScoreLoaded;
    /// <summary>player id, picture (null for a player the store doesn't know).</summary>
    public static event Action<string, Texture2D> OnPlayerPictureLoaded;

    internal static void RaiseUserLoggedIn()
    {
        if (OnUserLoggedIn != null) OnUserLoggedIn();
    }

    internal static void RaiseUserLoggedOut()
    {
        if (OnUserLoggedOut != null) OnUserLoggedOut();
    }

    internal static void RaiseAchievementUnlocked(string id, string error)
    {
        if (error == null && OnAchievementUnlocked != null) OnAchievementUnlocked(id);
        if (error != null && OnFailedToUnlockAchievement != null) OnFailedToUnlockAchievement(id, error);
    }

    internal static void RaiseScoreSubmitted(string id, string error)
    {
        if (error == null && OnScoreSubmitted != null) OnScoreSubmitted(id);
        if (error != null && OnFailedToSubmitScore != null) OnFailedToSubmitScore(id, error);
    }

    internal static void RaiseLeaderboardScoresLoaded(string id, long count, List<GoogleLeaderboardScore> scores)
    {
        if (OnLeaderboardScoresLoaded != null) OnLeaderboardScoresLoaded(id, count, scores);
    }

    internal static void RaisePlayerLeaderboardScoreLoaded(string id, string playerId, GoogleLeaderboardScore score)
    {
        if (OnPlayerLeaderboardScoreLoaded != null) OnPlayerLeaderboardScoreLoaded(id, playerId, score);
    }

    internal static void RaisePlayerPictureLoaded(string playerId, Texture2D picture)
    {
        if (OnPlayerPictureLoaded != null) OnPlayerPictureLoaded(playerId, picture);
    }
}

public class GoogleGPGS
{
    private static GoogleGPGS s_instance;

    private bool m_loggedIn;

    public static GoogleGPGS Instance()
    {
        if (s_instance == null)
            s_instance = new GoogleGPGS();
        return s_instance;
    }

    /// <summary>What googlegpgs.json holds.</summary>
    private class Store
    {
        public string playerId;
        public string playerName;
        public List<string> unlocked = new List<string>();
        public Dictionary<string, int> steps = new Dictionary<string, int>();
        public Dictionary<string, List<GoogleLeaderboardScore>> leaderboards = new Dictionary<string, List<GoogleLeaderboardScore>>();
    }

    private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "googlegpgs.json"); } }

    /// <summary>Reads the store (making the local player on first use), lets work change it and writes it back.</summary>
    private static Store Use(Action<Store> work = null)
    {
        bool made = !File.Exists(FilePath);
        Store store = made ? new Store { playerId = "g" + Guid.NewGuid().ToString("N").Substring(0, 12), playerName = Environment.UserName }
            : JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_json);
        if (work != null)
            work(store);
        if (made || work != null)
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, s_json));
        return store;
    }

    /// <summary>A leaderboard's scores, highest first, ranked from 1.</summary>
    private static List<GoogleLeaderboardScore> Ranked(Store store, string leaderboardId)
    {
        List<GoogleLeaderboardScore> scores;
        if (!store.leaderboards.TryGetValue(leaderboardId, out scores))
            return new List<GoogleLeaderboardScore>();
        // Higher scores always rank first here; a Play Games leaderboard can instead be set so
        // smaller scores rank first.
        scores = scores.OrderByDescending(s => s.score).ToList();
        for (int i = 0; i < scores.Count; i++)
            scores[i].rank = i + 1;
        return scores;
    }

    private bool SignedIn(string call)
    {
        if (!m_loggedIn)
            Debug.Log("[GoogleGPGS] " + call + ": not signed in");
        return m_loggedIn;
    }

    private static void Log(string call)
    {
        Debug.Log("[GoogleGPGS] " + call + ": not available here");
    }

    public void Login()
    {
        Store store = Use();
        Debug.Log("[GoogleGPGS] Login: " + store.playerName + " (" + store.playerId + ")");
        m_loggedIn = true;
        // OnUserFailedToLogIn is never raised here, whereas a real Play Games sign-in can fail or
        // be cancelled.
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseUserLoggedIn());
    }

    public bool IsUserLoggedIn() { return m_loggedIn; }

    public void Logout()
    {
        m_loggedIn = false;
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseUserLoggedOut());
    }

    public string GetLocalPlayerId() { return m_loggedIn ? Use().playerId : string.Empty; }

    public string GetLocalPlayerName() { return m_loggedIn ? Use().playerName : string.Empty; }

    public void ShowAchievements()
    {
        if (!SignedIn("ShowAchievements"))
            return;
        Store store = Use();
        Debug.Log("[GoogleGPGS] Achievements of " + store.playerName + ": " + (store.unlocked.Count + store.steps.Count));
        foreach (string id in store.unlocked)
            Debug.Log("[GoogleGPGS]   " + id + " unlocked");
        foreach (KeyValuePair<string, int> step in store.steps)
            Debug.Log("[GoogleGPGS]   " + step.Key + " " + step.Value + " steps");
    }

    public void UnlockAchievement(string achievementId)
    {
        if (SignedIn("UnlockAchievement " + achievementId))
            Use(s => { if (!s.unlocked.Contains(achievementId)) s.unlocked.Add(achievementId); });
        string error = m_loggedIn ? null : "not signed in";
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseAchievementUnlocked(achievementId, error));
    }

    public void IncrementAchievement(string achievementId, int steps)
    {
        // Steps only add up and never unlock the achievement, while Play Games unlocks an
        // incremental achievement once its step total is reached.
        if (SignedIn("IncrementAchievement " + achievementId))
            Use(s => s.steps[achievementId] = (s.steps.ContainsKey(achievementId) ? s.steps[achievementId] : 0) + steps);
    }

    public void LoadAchievements() { Log("LoadAchievements"); }

    public void ShowAllLeaderboards()
    {
        if (!SignedIn("ShowAllLeaderboards"))
            return;
        Store store = Use();
        Debug.Log("[GoogleGPGS] Leaderboards: " + store.leaderboards.Count);
        foreach (string id in store.leaderboards.Keys)
        {
            Debug.Log("[GoogleGPGS]   " + id);
            foreach (GoogleLeaderboardScore score in Ranked(store, id))
                Debug.Log("[GoogleGPGS]     " + score.rank + ". " + score.playerName + " " + score.score);
        }
    }

    /// <summary>Stores the local player's score (the one submitted last) on that leaderboard.</summary>
    public void SubmitScore(string leaderboardId, long score, ulong context = 0)
    {
        if (SignedIn("SubmitScore " + leaderboardId))
        {
            Use(s =>
            {
                if (!s.leaderboards.ContainsKey(leaderboardId))
                    s.leaderboards[leaderboardId] = new List<GoogleLeaderboardScore>();
                // Each submit replaces the player's score, even with a lower one; Play Games keeps
                // a player's best score on a leaderboard.
                s.leaderboards[leaderboardId].RemoveAll(e => e.playerId == s.playerId);
                s.leaderboards[leaderboardId].Add(new GoogleLeaderboardScore { playerId = s.playerId, playerName = s.playerName, score = score, context = context });
            });
        }
        string error = m_loggedIn ? null : "not signed in";
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseScoreSubmitted(leaderboardId, error));
    }

    public void LoadLeaderboardMetadata(string leaderboardId) { Log("LoadLeaderboardMetadata"); }

    public void LoadLeaderboardScores(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, int maxResults, GoogleLeaderboardCollection collection, bool forceReload)
    {
        if (!SignedIn("LoadLeaderboardScores"))
        {
            HostRuntime.Post(() => GoogleGPGSAgent.RaiseLeaderboardScoresLoaded(leaderboardId, 0, null));
            return;
        }
        // The time span, collection and reload flag are ignored, so every stored score is
        // returned; Play Games filters by daily, weekly or all-time and by public or social
        // players.
        List<GoogleLeaderboardScore> scores = Ranked(Use(), leaderboardId);
        Debug.Log("[GoogleGPGS] LoadLeaderboardScores " + leaderboardId + ": " + scores.Count + " scores");
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseLeaderboardScoresLoaded(leaderboardId, scores.Count, scores.Take(maxResults).ToList()));
    }

    public void LoadCurrentPlayerLeaderboardScore(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, GoogleLeaderboardCollection collection)
    {
        // The time span and collection are dropped here too.
        LoadPlayerLeaderboardScore(leaderboardId, GetLocalPlayerId());
    }

    public void LoadPlayerLeaderboardScore(string leaderboardId, string playerId)
    {
        GoogleLeaderboardScore score = null;
        if (SignedIn("LoadPlayerLeaderboardScore"))
        {
            score = Ranked(Use(), leaderboardId).Find(s => s.playerId == playerId);
            Debug.Log("[GoogleGPGS] LoadPlayerLeaderboardScore " + leaderboardId + " " + playerId + ": " + (score == null ? "none" : "rank " + score.rank + ", " + score.score));
        }
        HostRuntime.Post(() => GoogleGPGSAgent.RaisePlayerLeaderboardScoreLoaded(leaderboardId, playerId, score));
    }

    /// <summary>The store holds no image: a player it knows gets a blank picture named after them.</summary>
    public void LoadPlayerPicture(string playerId)
    {
        string name = null;
        if (SignedIn("LoadPlayerPicture"))
        {
            Store store = Use();
            name = playerId == store.playerId ? store.playerName
                : store.leaderboards.Values.SelectMany(l => l).Where(s => s.playerId == playerId).Select(s => s.playerName).FirstOrDefault();
        }
        Texture2D picture = name == null ? null : new Texture2D(1, 1) { name = "picture of " + name };
        HostRuntime.Post(() => GoogleGPGSAgent.RaisePlayerPictureLoaded(playerId, picture));
    }

    public void ShowInvitationInbox() { Log("ShowInvitationInbox"); }
    public void StartQuickGame(int minOpponents, int maxOpponents, long exclusiveBitMask) { Log("StartQuickGame"); }
    public void InvitePlayersToRoom(int minOpponents, int maxOpponents) { Log("InvitePlayersToRoom"); }
    public GoogleRoom GetCurrentRoom() { return null; }
    public string GetSelfParticipantId() { return null; }
    public void LeaveRoom(string roomId) { Log("LeaveRoom"); }
    public void BroadcastReliableMessage(string roomId, byte[] data) { Log("BroadcastReliableMessage"); }
    public void BroadcastUnreliableMessage(string roomId, byte[] data) { Log("BroadcastUnreliableMessage"); }
    public void SendReliableMessage(string roomId, string participantId, byte[] data) { Log("SendReliableMessage"); }
    public void SendUnreliableMessage(string roomId, string participantId, byte[] data) { Log("SendUnreliableMessage"); }
    public void SaveDataToCloud(int stateKey, byte[] data, bool immediate) { Log("SaveDataToCloud"); }
    public void LoadDataFromCloud(int stateKey) { Log("LoadDataFromCloud"); }
    public void ShowSavedGames() { Log("ShowSavedGames"); }
    public void SaveGame(byte[] data, Texture2D coverImage, string description) { Log("SaveGame"); }
}
