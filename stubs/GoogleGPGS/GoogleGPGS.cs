// Stand-in for the Google Play Games plugin (no Play services here): never signed in; a login fails on the
// next frame through GoogleGPGSAgent; every other call is logged and does nothing.
using System;
using System.Collections.Generic;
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

public static class GoogleGPGSAgent
{
    public static event Action OnUserLoggedIn;
    public static event Action<string> OnUserFailedToLogIn;
    public static event Action OnUserLoggedOut;
    public static event Action<string> OnAchievementUnlocked;
    public static event Action<string, string> OnFailedToUnlockAchievement;
    public static event Action<string> OnScoreSubmitted;
    public static event Action<string, string> OnFailedToSubmitScore;

    internal static void RaiseUserFailedToLogIn(string error)
    {
        if (OnUserFailedToLogIn != null)
            OnUserFailedToLogIn(error);
    }
}

public class GoogleGPGS
{
    private static GoogleGPGS s_instance;

    public static GoogleGPGS Instance()
    {
        if (s_instance == null)
            s_instance = new GoogleGPGS();
        return s_instance;
    }

    private static void Log(string call)
    {
        Debug.Log("[GoogleGPGS] " + call + ": not signed in");
    }

    public void Login()
    {
        Log("Login");
        HostRuntime.Post(() => GoogleGPGSAgent.RaiseUserFailedToLogIn("Google Play Games is not available"));
    }

    public bool IsUserLoggedIn() { return false; }
    public void Logout() { Log("Logout"); }
    public void ShowAchievements() { Log("ShowAchievements"); }
    public void UnlockAchievement(string achievementId) { Log("UnlockAchievement " + achievementId); }
    public void IncrementAchievement(string achievementId, int steps) { Log("IncrementAchievement " + achievementId); }
    public void LoadAchievements() { Log("LoadAchievements"); }
    public void ShowAllLeaderboards() { Log("ShowAllLeaderboards"); }
    public void SubmitScore(string leaderboardId, long score) { Log("SubmitScore " + leaderboardId + " " + score); }
    public void LoadLeaderboardMetadata(string leaderboardId) { Log("LoadLeaderboardMetadata"); }
    public void LoadLeaderboardScores(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, int maxResults, GoogleLeaderboardCollection collection, bool forceReload) { Log("LoadLeaderboardScores"); }
    public void LoadCurrentPlayerLeaderboardScore(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, GoogleLeaderboardCollection collection) { Log("LoadCurrentPlayerLeaderboardScore"); }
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
