/*
 * Drives the game's Facebook features through hosted runs against a facebook.json that the test
 * writes into the save folder, holding the account, friends, app requests and an optional access
 * token. Each test builds a save with Save and Request, then runs a script that reaches the menu
 * and usually triggers a fetch by pausing and resuming. It then reads the dumped popups and the
 * files the run saved. Several tests start a second run on the same save to check what lasts
 * across restarts.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The Facebook jobs through the host, on a facebook.json the test writes as a friend's game would have left it.</summary>
public class FacebookTests
{
    /// <summary>
    /// The main panel's animation-finished event is sent by hand to settle the menu.
    /// </summary>
    private const string ToMenu = "wait 8\nclick DesktopController/m_playAsGuestButton\nwait 3\nsend MainController/m_mainPanel AnimationEvent_OnAnimationFinished\n";

    /// <summary>Leaving the game and coming back: the menu fetches me/apprequests; a second pause saves the send-back lists.</summary>
    private const string Collect = "pause\nresume\nwait 1\n";

    /// <summary>A save at the title screen (energy 7 of 10) with the account Pat (id 100), the friends and requests given.</summary>
    private static string Save(string friends = "", string requests = "", bool loggedIn = true)
    {
        // Every <Value>10</Value> becomes 7, which gives the energy of 7 the summary names.
        string save = HostRun.PastFirstRace(new[] { "tiger" }, xml => xml.Replace("<Value>10</Value>", "<Value>7</Value>"));
        // With loggedIn false the JSON has no access_token, and the tests using it expect a login
        // first.
        File.WriteAllText(Path.Combine(save, "facebook.json"), "{\"account\": {\"id\": \"100\", \"name\": \"Pat\", \"last_name\": \"Lee\"},"
            + " \"friends\": [" + friends + "], \"apprequests\": [" + requests + "]" + (loggedIn ? ", \"access_token\": \"t1\"}" : "}"));
        return save;
    }

    private const string Friends = "{\"id\": \"201\", \"name\": \"Ann\"}, {\"id\": \"202\", \"name\": \"Bob\"}";

    private static string Request(string id, string fromId, string fromName, string data)
    {
        // Every request goes to Pat (id 100). Its data field is "gift" or "request" here, and that
        // decides whether collecting pays a reward or keeps the request for an answer.
        return "{\"id\": \"" + id + "\", \"from\": {\"id\": \"" + fromId + "\", \"name\": \"" + fromName + "\"}, \"to\": {\"id\": \"100\", \"name\": \"Pat\"},"
            + " \"message\": \"meat\", \"data\": \"" + data + "\", \"created_time\": \"2026-01-05T10:00:00+00:00\"}";
    }

    [Fact]
    public void LoginFromTheTitleMakesTheAccountAwardsTheBonusOnceAndWelcomesThePlayer()
    {
        string save = HostRun.PastFirstRace(new[] { "tiger" });
        HostRun run = HostRun.Start("wait 8\nclick m_fbLoginButton\nwait 1\nshow PopupRoot\nshow DesktopFacebookManager\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Text  \"You got 3 for logging in.\"", shows[1]);
        // This save has no facebook.json, so the welcome and the session log name the OS user
        // rather than Pat.
        Assert.Contains("m_messageLabel  \"WELCOME " + Environment.UserName.ToUpper() + "\"", shows[2]);
        // 13 diamonds: the bonus of 3 on top of the save's 10.
        Assert.Contains("<Diamonds>13</Diamonds>", run.SavedFile("player.xml"));
        // The account id comes from the login, so it is read back from the saved facebook.json.
        string id = System.Text.Json.JsonDocument.Parse(run.SavedFile("facebook.json")).RootElement.GetProperty("account").GetProperty("id").GetString();
        Assert.Contains("<FacebookId>" + id + "</FacebookId>", run.SavedFile("player.xml"));
        Assert.Contains("[texture picture of " + id + "]", shows[2]);

        // The session lasts into the next run; logging out and in again gives no second bonus.
        run = HostRun.Start("wait 8\nshow DesktopFacebookManager\nsend DesktopFacebookManager OnFbLogoutButtonClicked x\nshow DesktopFacebookManager\n"
            + "click m_fbLoginButton\nwait 1\nshow PopupRoot\nshow DesktopFacebookManager\n", save);
        shows = run.Output.Split("> show");
        Assert.Contains("m_playButton", shows[1]);
        Assert.Contains("m_fbLoginButton", shows[2]);
        Assert.Contains("[Facebook] session opened for " + Environment.UserName + " (" + id + ")", run.Output);
        Assert.DoesNotContain("SingleOptionPopup", shows[3]);
        Assert.Contains("m_playButton", shows[4]);
        Assert.Contains("<Diamonds>13</Diamonds>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void AskingFriendsForFoodLogsInPaysTheFirstLoginBonusAndStoresARequestToEachFriend()
    {
        string save = Save(Friends, loggedIn: false);
        HostRun run = HostRun.Start(ToMenu + "click EnergyPanel\nclick AskFriends\nshow PopupRoot\nwait 1\nshow PopupRoot\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Text  \"You got 3 for logging in.\"", shows[1]);
        Assert.Contains("Title  \"REQUEST SENT\"", shows[2]);
        Assert.Contains("<Diamonds>13</Diamonds>", run.SavedFile("player.xml"));
        var requests = System.Text.Json.JsonDocument.Parse(run.SavedFile("facebook.json")).RootElement.GetProperty("apprequests");
        // One request per friend, 201 first, then 202.
        Assert.Equal(2, requests.GetArrayLength());
        Assert.Equal("202", requests[1].GetProperty("to").GetProperty("id").GetString());
        Assert.Equal("Pat", requests[1].GetProperty("from").GetProperty("name").GetString());
        Assert.Equal("request", requests[0].GetProperty("data").GetString());
        Assert.Contains("Request Meat dialog completed with apprequests?to[0]=201&to[1]=202&request=", run.Output);
        Assert.Contains("Sending ask-for-food push notification to 2 persons...", run.Output);

        // The session carried into the next start: the push names the account.
        run = HostRun.Start(ToMenu + "click EnergyPanel\nclick AskFriends\nwait 1\n", save);
        // The second start reuses the stored account, so the push names Pat Lee and both friend
        // ids.
        Assert.Contains("SendPushForFoodRequest not available: userName=Pat Lee, userFbIds=201,202", run.Output);
    }

    [Fact]
    public void AskingForFoodWithoutFriendsSendsNoRequestAndShowsNoConfirmation()
    {
        HostRun run = HostRun.Start(ToMenu + "click EnergyPanel\nclick AskFriends\nwait 1\nshow PopupRoot\n", Save());
        // The dialog result ends right after the question mark: there are no recipients.
        Assert.Contains("Request Meat dialog completed with apprequests?\n", run.Output);
        Assert.DoesNotContain("REQUEST SENT", run.Output.Split("> show")[1]);
        Assert.Contains("EnergyPopup(Clone)", run.Output.Split("> show")[1]);
    }

    [Fact]
    public void CollectingGivesTheGiftsRewardKeepsTheRequestAndSavesBothSendBackLists()
    {
        string save = Save(Friends, Request("r1", "201", "Ann", "gift") + ", " + Request("r2", "202", "Bob", "request"));
        // Collect pauses and resumes to fetch; the final pause saves the send-back lists that the
        // second run reads.
        HostRun run = HostRun.Start(ToMenu + Collect + "show MeatReceiver/m_friendPicker/m_grid\nshow MeatSender/m_friendPicker/m_grid\npause\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_nameLabel  \"Ann\"", shows[1]);
        Assert.Contains("m_nameLabel  \"Bob\"", shows[2]);
        // Ann's gift raises the energy from 7 to 8; Bob's request pays nothing.
        Assert.Contains("<Value>8</Value>", run.SavedFile("player.xml"));
        // Both requests are cleared from the account's list once collected, and Bob's is kept only
        // in the send-back list.
        Assert.Contains("\"apprequests\": []", run.SavedFile("facebook.json"));

        // The lists come back on the next start, before any fetch.
        run = HostRun.Start(ToMenu + "show MeatReceiver/m_friendPicker/m_grid\nshow MeatSender/m_friendPicker/m_grid\n", save);
        shows = run.Output.Split("> show");
        Assert.Contains("m_nameLabel  \"Ann\"", shows[1]);
        Assert.Contains("m_nameLabel  \"Bob\"", shows[2]);
    }

    [Fact]
    public void SendingMeatAnswersAFriendsRequestWithAGift()
    {
        // Bob is the only friend to send back to, so the first entry in the grid is his.
        HostRun run = HostRun.Start(ToMenu + Collect + "click MeatSender/m_friendPicker/m_grid/m_friendEntryViewPrefab\n"
            + "click MeatSender/m_friendPicker/m_inviteButton\nwait 1\nshow PopupRoot\nshow MeatSender/m_friendPicker/m_grid\npause\n",
            Save(Friends, Request("r2", "202", "Bob", "request")));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Title  \"GIFT SENT\"", shows[1]);
        Assert.DoesNotContain("Bob", shows[2]);
        Assert.Contains("[Facebook] apprequests gift sent to 1: 202", run.Output);
        Assert.Matches("\"to\": \\{\\s*\"id\": \"202\",\\s*\"name\": \"Bob\"", run.SavedFile("facebook.json"));
        // Answering removes Bob from the saved list of requests from friends.
        Assert.DoesNotContain("Bob", run.SavedFile("savedFbRequestsFromFriends.xml"));
    }

    [Fact]
    public void ThePickersLastPageGoesBackButNotOn()
    {
        string requests = Request("r1", "201", "F1", "request");
        // Seven requesters, F1 to F7, fill more than the picker's first page.
        for (int i = 2; i <= 7; i++)
        {
            requests += ", " + Request("r" + i, "20" + i, "F" + i, "request");
        }
        HostRun run = HostRun.Start(ToMenu + Collect + "click MeatSender/m_friendPicker/m_nextButton\nshow MeatSender/m_friendPicker\n", Save("", requests));
        string page = run.Output.Split("> show")[1];
        // The last page lists F7 and shows a back button, with no next button between invite and
        // back.
        Assert.Contains("m_nameLabel  \"F7\"\n  m_inviteButton\n  m_prevButton\n  m_cancelButton\n", page);
    }

    [Fact]
    public void FriendsShowWithNameAndPicture()
    {
        HostRun run = HostRun.Start(ToMenu + Collect + "show MeatReceiver/m_friendPicker/m_grid\n", Save(Friends, Request("r1", "201", "Ann", "gift")));
        Assert.Contains("m_pictureTexture  [texture picture of 201]\n    m_nameLabel  \"Ann\"", run.Output.Split("> show")[1]);
    }

    [Fact]
    public void RequestsOfOneFriendMergeOnlyWhenTheirDataIsEqual()
    {
        // Ann's gift twice and her request: one reward, and the request is kept for an answer.
        HostRun run = HostRun.Start(ToMenu + Collect + "show MeatSender/m_friendPicker/m_grid\n",
            Save(Friends, Request("r1", "201", "Ann", "gift") + ", " + Request("r4", "201", "Ann", "gift") + ", " + Request("r2", "201", "Ann", "request")));
        // Ann's two equal gifts merge into one reward (energy 7 to 8). Her request has different
        // data, so it is kept separate and shown for an answer.
        Assert.Contains("m_nameLabel  \"Ann\"", run.Output.Split("> show")[1]);
        Assert.Contains("<Value>8</Value>", run.SavedFile("player.xml"));
        Assert.Contains("\"apprequests\": []", run.SavedFile("facebook.json"));
    }
}
