/*
 * Draws an immediate-mode grid of buttons, three per row, and each button calls one GoogleGPGS
 * operation: sign-in, leaderboards, achievements, real-time rooms and messaging, cloud data and
 * saved games. OnGUI runs on every GUI event, so a button's action fires on the event in which it
 * is clicked. Every call goes through GoogleGPGS.Instance() rather than a stored reference. The
 * room buttons fetch the current room at click time and do nothing when there is none. Escape
 * quits the application.
 */
using UnityEngine;

public class GoogleGPGSTest : MonoBehaviour
{
	/// <summary>
	/// Used by every leaderboard load and by the score submission below, and can be set in the
	/// Inspector.
	/// </summary>
	public string leaderboardId = "your_leaderboard_id";

	public string achievementIdToBeUnlocked = "achievement_id_to_be_unlocked";

	public string achievementIdToBeIncremented = "achievement_id_to_be_incremented";

	/// <summary>
	/// Sized so three columns with 10-pixel margins and gaps fit the shorter screen side. With 700
	/// pixels the width is 220 and the right column ends at 690. It is computed once, when the
	/// component is created.
	/// </summary>
	private float _buttonWidth = (Mathf.Min(Screen.height, Screen.width) - 40f) / 3f;

	private float _buttonHeight = 60f;

	private void OnGUI()
	{
		// Columns sit at x 10, 20 + width and 30 + 2 × width. Rows sit at y 10, 80, 150 and so on,
		// 70 apart for 60-pixel buttons.
		if (GUI.Button(new Rect(10f, 10f, _buttonWidth, _buttonHeight), "Login"))
		{
			GoogleGPGS.Instance().Login();
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 10f, _buttonWidth, _buttonHeight), "Logout"))
		{
			GoogleGPGS.Instance().Logout();
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 10f, _buttonWidth, _buttonHeight), "Load Leaderboard\nMetadata"))
		{
			GoogleGPGS.Instance().LoadLeaderboardMetadata(leaderboardId);
		}
		if (GUI.Button(new Rect(10f, 80f, _buttonWidth, _buttonHeight), "Load Leaderboard\nScores"))
		{
			// Uses the all-time span and the social collection. The count and flag arguments go to
			// GoogleGPGS unchanged.
			GoogleGPGS.Instance().LoadLeaderboardScores(leaderboardId, GoogleLeaderboardTimeSpan.ALL, 20, GoogleLeaderboardCollection.SOCIAL, true);
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 80f, _buttonWidth, _buttonHeight), "Load Current Player's\nScore Data"))
		{
			GoogleGPGS.Instance().LoadCurrentPlayerLeaderboardScore(leaderboardId, GoogleLeaderboardTimeSpan.ALL, GoogleLeaderboardCollection.SOCIAL);
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 80f, _buttonWidth, _buttonHeight), "Load Achievements"))
		{
			GoogleGPGS.Instance().LoadAchievements();
		}
		if (GUI.Button(new Rect(10f, 150f, _buttonWidth, _buttonHeight), "Show All\nLeaderboards"))
		{
			GoogleGPGS.Instance().ShowAllLeaderboards();
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 150f, _buttonWidth, _buttonHeight), "Show Achievements"))
		{
			GoogleGPGS.Instance().ShowAchievements();
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 150f, _buttonWidth, _buttonHeight), "IsUserLoggedIn"))
		{
			// Only logs the result; nothing on screen shows it.
			Debug.Log("IsUserLoggedIn: " + GoogleGPGS.Instance().IsUserLoggedIn());
		}
		if (GUI.Button(new Rect(10f, 220f, _buttonWidth, _buttonHeight), "Submit Score"))
		{
			// Submits a fixed score of 100 to leaderboardId.
			GoogleGPGS.Instance().SubmitScore(leaderboardId, 100L);
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 220f, _buttonWidth, _buttonHeight), "Unlock\nAchievement"))
		{
			GoogleGPGS.Instance().UnlockAchievement(achievementIdToBeUnlocked);
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 220f, _buttonWidth, _buttonHeight), "Increment\nAchievement"))
		{
			// Adds one step per click.
			GoogleGPGS.Instance().IncrementAchievement(achievementIdToBeIncremented, 1);
		}
		if (GUI.Button(new Rect(10f, 290f, _buttonWidth, _buttonHeight), "Show Invitation Inbox"))
		{
			GoogleGPGS.Instance().ShowInvitationInbox();
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 290f, _buttonWidth, _buttonHeight), "Start QuickGame"))
		{
			GoogleGPGS.Instance().StartQuickGame(1, 1, 0);
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 290f, _buttonWidth, _buttonHeight), "Invite Players\nto Room"))
		{
			GoogleGPGS.Instance().InvitePlayersToRoom(1, 1);
		}
		if (GUI.Button(new Rect(10f, 360f, _buttonWidth, _buttonHeight), "Leave Room"))
		{
			// The room is read at click time, so with no current room the click does nothing.
			GoogleRoom currentRoom = GoogleGPGS.Instance().GetCurrentRoom();
			if (currentRoom != null)
			{
				GoogleGPGS.Instance().LeaveRoom(currentRoom.roomId);
			}
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 360f, _buttonWidth, _buttonHeight), "Broadcast\nReliable Message"))
		{
			GoogleRoom currentRoom2 = GoogleGPGS.Instance().GetCurrentRoom();
			if (currentRoom2 != null)
			{
				// Sends the same eight fixed bytes that the other message buttons and the save
				// buttons use.
				GoogleGPGS.Instance().BroadcastReliableMessage(currentRoom2.roomId, new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 });
			}
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 360f, _buttonWidth, _buttonHeight), "Send\nReliable Message"))
		{
			GoogleRoom currentRoom3 = GoogleGPGS.Instance().GetCurrentRoom();
			if (currentRoom3 != null)
			{
				string selfParticipantId = GoogleGPGS.Instance().GetSelfParticipantId();
				// Needs the local participant id and at least one participant, so the loop can
				// skip the local player.
				if (selfParticipantId != null && currentRoom3.participants != null && currentRoom3.participants.Count > 0)
				{
					// Sends to the first non-null participant whose id differs from the local one,
					// then stops. With participants [self, A, B], only A receives the message. If
					// every entry is null or is the local player, nothing is sent.
					for (int i = 0; i < currentRoom3.participants.Count; i++)
					{
						GoogleParticipant googleParticipant = currentRoom3.participants[i];
						if (googleParticipant == null)
						{
							continue;
						}
						string participantId = googleParticipant.participantId;
						if (participantId != null && !participantId.Equals(selfParticipantId))
						{
							GoogleGPGS.Instance().SendReliableMessage(currentRoom3.roomId, participantId, new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 });
							break;
						}
					}
				}
			}
		}
		if (GUI.Button(new Rect(10f, 430f, _buttonWidth, _buttonHeight), "Broadcast\nUnreliable Message"))
		{
			GoogleRoom currentRoom4 = GoogleGPGS.Instance().GetCurrentRoom();
			if (currentRoom4 != null)
			{
				GoogleGPGS.Instance().BroadcastUnreliableMessage(currentRoom4.roomId, new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 });
			}
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 430f, _buttonWidth, _buttonHeight), "Send\nUnreliable Message"))
		{
			GoogleRoom currentRoom5 = GoogleGPGS.Instance().GetCurrentRoom();
			if (currentRoom5 != null)
			{
				string selfParticipantId2 = GoogleGPGS.Instance().GetSelfParticipantId();
				if (selfParticipantId2 != null && currentRoom5.participants != null && currentRoom5.participants.Count > 0)
				{
					// Picks the recipient the same way as the reliable send: only the first
					// participant other than the local one.
					for (int j = 0; j < currentRoom5.participants.Count; j++)
					{
						GoogleParticipant googleParticipant2 = currentRoom5.participants[j];
						if (googleParticipant2 == null)
						{
							continue;
						}
						string participantId2 = googleParticipant2.participantId;
						if (participantId2 != null && !participantId2.Equals(selfParticipantId2))
						{
							GoogleGPGS.Instance().SendUnreliableMessage(currentRoom5.roomId, participantId2, new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 });
							break;
						}
					}
				}
			}
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 430f, _buttonWidth, _buttonHeight), "Save Data\nto the Cloud"))
		{
			// The save here and the load below both pass 0 as their first argument.
			GoogleGPGS.Instance().SaveDataToCloud(0, new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 }, true);
		}
		if (GUI.Button(new Rect(10f, 500f, _buttonWidth, _buttonHeight), "Load Data\nfrom the Cloud"))
		{
			GoogleGPGS.Instance().LoadDataFromCloud(0);
		}
		if (GUI.Button(new Rect(20f + _buttonWidth, 500f, _buttonWidth, _buttonHeight), "Show Saved Games"))
		{
			GoogleGPGS.Instance().ShowSavedGames();
		}
		if (GUI.Button(new Rect(30f + 2f * _buttonWidth, 500f, _buttonWidth, _buttonHeight), "Save Game"))
		{
			GoogleGPGS.Instance().SaveGame(new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 }, null, "Saved game");
		}
	}

	private void Update()
	{
		// Unity maps the Android back button to Escape, so pressing back also exits.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
