using System.IO;
using Multiplayer;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
    /// <summary>A new player's save, marked past the first race, owning a tiger (active) and a bunny.</summary>
    private static string SaveWithTigerAndBunny()
    {
        return HostRun.PastFirstRace(new[] { "tiger", "bunny" });
    }

    /// <summary>Title screen, play, then the multiplayer lobby once its search has run.</summary>
    private const string ToLobby = "wait 8\nclick DesktopController/m_playAsGuestButton\nwait 3\nload MultiplayerLobby\nwait 6\n";

    /// <summary>That save past the tutorials, signed in to Google Play Games as Tester (g1), with these scores on the MULTIPLAYER board.</summary>
    private static string LobbySave(string scores)
    {
        string save = SaveWithTigerAndBunny();
        HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps);
        File.WriteAllText(Path.Combine(save, "RaceTutorial.xml"), "<RaceTutorial><Progress is_completed=\"true\" /></RaceTutorial>");
        File.WriteAllText(Path.Combine(save, "googlegpgs.json"), "{\"playerId\":\"g1\",\"playerName\":\"Tester\",\"leaderboards\":{"
            + "\"YOUR_LEADERBOARD_ID_MULTIPLAYER\":[" + scores + "]}}");
        return save;
    }

    [Fact]
    public void MyPetsFromTheMenuPagesOwnedAnimalsAndChoosingTheOtherMakesItActive()
    {
        HostRun run = HostRun.Start("wait 8\nclick DesktopController/m_playAsGuestButton\nwait 3\nclick m_myAnimalsButton\nwait 4\n"
            + "show Grid0\nshow Grid1\nclick Grid0/Button1/m_animalButton\nwait 4\nshow MainMenuController\nshow m_animalPanel/m_animalName\n",
            SaveWithTigerAndBunny());
        string[] shows = run.Output.Split("> show");
        Assert.Contains("\"TIGER\"", shows[1]);
        Assert.Contains("\"BUNNY\"", shows[1]);
        Assert.Contains("m_unavailableLabel", shows[2]);
        Assert.DoesNotContain("m_unavailableLabel", shows[1].Split("Button2")[0]);
        Assert.Contains("m_mainMenuPanelView", shows[3]);
        Assert.Contains("\"BUNNY\"", shows[4]);
        Assert.Contains("<ActiveAnimalType>bunny</ActiveAnimalType>", run.SavedFile("player.xml"));
    }

    /// <summary>
    /// The lobby signs in (the leaderboard holds the player's 200 points and a rival's 150: the points are taken back from it)
    /// and finds the test opponent; a lost race costs 58 points, the summary submits 142 and reads back rank 2, and its Next
    /// leads to the lobby, whose leaderboard lists the stored scores.
    /// </summary>
    [Fact]
    public void LostRaceFromTheLobbySubmitsThePointsAndTheSummaryReadsTheRankBack()
    {
        string save = LobbySave("{\"playerId\":\"g1\",\"playerName\":\"Tester\",\"score\":200},{\"playerId\":\"g2\",\"playerName\":\"Rival\",\"score\":150}");
        HostRun run = HostRun.Start("mouse move 900 360\n" + ToLobby
            + "show m_localPlayerView\nclick m_startButton\nwait 8\nmouse down 900 360\nmouse move 800 360\nmouse move 500 360\nmouse up 500 360\n"
            + "wait 30\nsend FinishFlag NotifyFullCover\nwait 2\nclick RaceSummaryView/m_nextButton\nwait 8\nshow MultiplayerSummaryModel\n"
            + "click m_nextButton\nwait 8\nsend MultiplayerLobbySceneController/m_leaderboards/m_model RequestLoadPlayers\nwait 1\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_name  \"Tester\"", shows[1]);
        Assert.Contains("m_rank  \"Rank: #1\"", shows[1]);
        Assert.Contains("m_wonLost  \"You lost\"", shows[2]);
        Assert.Contains("m_pointsDifference  \"-58 points\"", shows[2]);
        Assert.Contains("m_currentScore  \"142\"", shows[2]);
        Assert.Contains("m_currentRank  \"Rank 2 ([FF0000]-1[-])\"", shows[2]);
        Assert.Contains("\"playerId\":\"g1\",\"playerName\":\"Tester\",\"score\":142", run.SavedFile("googlegpgs.json"));
        Assert.Contains("##### Context: 18, Animal: tiger", run.Output.Split("> send")[2]);
    }

    /// <summary>An animal of the highest tier races for that tier's coins like any other.</summary>
    [Fact]
    public void TheLobbyOffersCoinsForAnAnimalOfTheHighestTier()
    {
        string save = LobbySave("{\"playerId\":\"g1\",\"playerName\":\"Tester\",\"score\":200},{\"playerId\":\"g2\",\"playerName\":\"Rival\",\"score\":150}");
        File.WriteAllText(Path.Combine(save, "player.xml"), File.ReadAllText(Path.Combine(save, "player.xml")).Replace("tiger", "wolf"));
        HostRun run = HostRun.Start(ToLobby + "show m_rewardValue\n", save);
        Assert.Matches("m_rewardValue  \"[1-9]\\d*\"", run.Output.Split("> show")[1]);
    }

    /// <summary>
    /// The lobby's leaderboard button lists one row a player, the player's own highlighted, and hides the lobby's animal;
    /// closing it shows the animal again and clears the rows (opened again, each player is listed once).
    /// </summary>
    [Fact]
    public void LeaderboardButtonListsThePlayersAndClosingBringsTheAnimalBack()
    {
        HostRun run = HostRun.Start(ToLobby + "click m_leaderboardButton\n"
            + "wait 2\nshow m_leaderboardRows\nshow m_animalCamera\nsend m_leaderboards Close\nwait 2\nshow m_animalCamera\nclick m_leaderboardButton\n"
            + "wait 2\nshow m_leaderboardRows\n", LobbySave("{\"playerId\":\"g2\",\"playerName\":\"Ann\",\"score\":300,\"context\":18},"
            + "{\"playerId\":\"g1\",\"playerName\":\"Tester\",\"score\":200,\"context\":18},{\"playerId\":\"g3\",\"playerName\":\"Bob\",\"score\":150,\"context\":2}"));
        string[] shows = run.Output.Split("> show");
        string[] rows = shows[1].Split("LeaderboardsRow");
        Assert.Equal(4, rows.Length);
        Assert.Contains("Name  \"Tester\"", rows[2]);
        Assert.Contains("Highlight", rows[2]);
        Assert.DoesNotContain("Highlight", rows[1] + rows[3]);
        Assert.Contains("Place  \"3\"", rows[3]);
        Assert.Contains("Score  \"150\"", rows[3]);
        Assert.Contains("[sprite boar]", rows[3]);
        Assert.Contains("[texture picture of Bob]", rows[3]);
        Assert.Contains("m_animalCamera  [camera off]", shows[2]);
        Assert.DoesNotContain("[camera off]", shows[3]);
        Assert.Equal(4, shows[4].Split("LeaderboardsRow").Length);
    }
}

/// <summary>MultiplayerPointsCalc in-process; it reads the player's active animal only for the coins.</summary>
[Collection("Engine")]
public class MultiplayerPointsCalcTests
{
    private static MultiplayerPointsCalc.Reward Calc(bool won, int playerRank, int playerRating, int opponentRank, int opponentRating)
    {
        GameObject player = Player.Instance == null ? new GameObject("Player", typeof(Player)) : null;
        try
        {
            return MultiplayerPointsCalc.CalcPoints(won, playerRank, playerRating, opponentRank, opponentRating);
        }
        finally
        {
            if (player != null) Object.DestroyImmediate(player);
        }
    }

    [Fact]
    public void EvenPlayersWin110PointsAndTwoExperienceAndLoseHalfAsMany()
    {
        Assert.Equal(110, Calc(true, 500, 300, 500, 300).Points);
        Assert.Equal(2, Calc(true, 500, 300, 500, 300).Exp);
        Assert.Equal(-55, Calc(false, 500, 300, 500, 300).Points);
        Assert.Equal(0, Calc(false, 500, 300, 500, 300).Exp);
    }

    [Fact]
    public void ChancesWeighRatingFourTimesRankWithinClampsSoTheFavouriteWinsLessAndLosesMore()
    {
        // rating 50 or more above and rank 1000 or more better (lower): chance 1
        Assert.Equal(10, Calc(true, 1, 400, 5000, 300).Points);
        Assert.Equal(-105, Calc(false, 1, 400, 5000, 300).Points);
        // the underdog: chance -1
        Assert.Equal(210, Calc(true, 5000, 300, 1, 400).Points);
        Assert.Equal(-5, Calc(false, 5000, 300, 1, 400).Points);
        // rating alone (+25 of 50): 0.8 * 0.5 = 0.4; rank alone (500 better of 1000): 0.2 * 0.5 = 0.1
        Assert.Equal(70, Calc(true, 500, 325, 500, 300).Points);
        Assert.Equal(100, Calc(true, 500, 300, 1000, 300).Points);
    }
}
