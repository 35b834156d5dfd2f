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
    /// Google Play Games never signs in here, so the lobby's search fails and the game says so; the summary (loaded as a
    /// debug start would) shows the lost race and its Next leads to the lobby, whose popup leads back to the menu.
    /// </summary>
    [Fact]
    public void SummaryNextGoesToTheLobbyWhoseFailedSignInPopupLeadsBackToTheMenu()
    {
        HostRun run = HostRun.Start("wait 8\nload MultiplayerSummary\nwait 2\nshow MultiplayerSummaryModel\nclick m_nextButton\nwait 6\n"
            + "show SingleOptionPopup(Clone)/Interface\nclick SingleOptionPopup(Clone)/Interface/Confirm\nwait 4\nshow MainMenuController\n",
            SaveWithTigerAndBunny());
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_wonLost  \"You lost\"", shows[1]);
        Assert.Contains("m_pointsDifference  \"+0 points\"", shows[1]);
        Assert.Contains("[Multiplayer] LoginToGcCoroutine finished with result: Failure", shows[1]);
        Assert.Contains("\"Multiplayer cannot start now.\"", shows[2]);
        Assert.Contains("m_mainMenuPanelView", shows[3]);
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
