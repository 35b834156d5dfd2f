// Races through the host: the first race, a won and a lost regular race, the intro caption, the pause menu and a level-up.
// The slingshot is a mouse drag to the left; jump and boost are presses on the HUD's JumpButton and BoostButton;
// "send FinishFlag NotifyFullCover" is the finish flag's animation event that opens the summary.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Hover puts the pointer where Pull presses before anything loads.
    /// </summary>
    private const string Hover = "mouse move 900 360\n";

    // Title screen -> main menu -> map -> the tier 1 "Run for Gold" pin -> the race scene.
    internal const string ToRace = Hover + "wait 10\nclick DesktopController/m_playAsGuestButton\nwait 3\nclick MainMenuController/NextButton\n" +
        "wait 8\nclick regullar1MapPin\nwait 1\nclick StartRaceButton\nwait 8\n";

    /// <summary>
    /// Pull leaves the button held. Each test chooses when to send mouse up: Win waits 2.9 s, and
    /// the lost race releases at once.
    /// </summary>
    private const string Pull = "mouse down 900 360\nmouse move 800 360\nmouse move 500 360\n";

    // Released at the end of the countdown (a perfect start), boost, and a jump timed at each of the three fences.
    internal const string Win = Pull + "wait 2.9\nmouse up 500 360\nwait 1\npress BoostButton\nwait 2.34\npress JumpButton\n" +
        "wait 2.93\npress JumpButton\nwait 2.9\npress JumpButton\nwait 10\n";

    /// <summary>
    /// The finish-flag event has to be sent before RaceSummaryView can be shown.
    /// </summary>
    private const string Summary = "send FinishFlag NotifyFullCover\nwait 2\nshow RaceSummaryView\n";

    /// <summary>
    /// A save past the first race with a tiger, the race tutorial and every tutorial step done, at level 2 (50) so the
    /// tutorial's own grant of level 2 leaves the experience alone.
    /// </summary>
    private static string NewSave(int experience = 50)
    {
        // Only the Experience value changes. For example, NewSave(145) puts the player 10 points
        // short of 155.
        string save = HostRun.PastFirstRace(new[] { "tiger" },
            xml => xml.Replace("<Experience>0</Experience>", "<Experience>" + experience + "</Experience>"));
        // Marking the race tutorial completed keeps it from running, which the won-race test
        // checks with its first show.
        File.WriteAllText(Path.Combine(save, "RaceTutorial.xml"), "<RaceTutorial><Progress is_completed=\"true\" /></RaceTutorial>");
        // The animal_upgrade step is added on top of the shared tutorial steps.
        HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps.Concat(new[] { "animal_upgrade" }).ToArray());
        return save;
    }

    /// <summary>The text of the first label under the named part of a shown object.</summary>
    private static string Label(string shown, string part)
    {
        // Starting at the part's line, the pattern lazily skips lines indented by four spaces
        // until it reaches the first m_label. Group 1 is the label's quoted text, or an empty
        // string when nothing matches, which then fails Assert.Equal.
        return Regex.Match(shown, part + "\\n(?:    .*\\n)*?    +m_label  \"([^\"]*)\"").Groups[1].Value;
    }

    [Fact]
    public void FirstRaceRunsTheTutorialThenTheOutroSavesTheFlagAndOpensTheShop()
    {
        // No save folder is given, so this is a new player's first race. The two skip clicks pass
        // the screens before it.
        HostRun run = HostRun.Start(Hover + "wait 10\nclick m_skipButton\nwait 3\nclick m_skipButton\nwait 6\n" + Pull +
            "wait 2.9\nmouse up 500 360\nwait 4\nshow RaceTutorial\npress m_jumpButton\nwait 3\npress m_boostButton\nwait 15\n" +
            "send FinishFlag NotifyFullCover\nwait 8\nshow FirstRaceBossOutroController\nmouse down 600 300\nmouse up 600 300\nwait 8\nshow ShopController\n");
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_jumpLesson", shows[1]);
        Assert.Contains("m_messageLabel", shows[2]);
        // The text right after "> show" is the rest of that command line, so the shop must be the
        // first object printed.
        Assert.StartsWith(" ShopController\nShopController", shows[3]);
        Assert.Contains("<IsFirstRaceCompleted>true</IsFirstRaceCompleted>", run.SavedFile("player.xml"));
        Assert.Contains("is_completed=\"true\"", run.SavedFile("RaceTutorial.xml"));
    }

    [Fact]
    public void FirstRaceOverAnUnreadableTutorialFileSavesTheTutorialDone()
    {
        string save = HostRun.NewSaveDir();
        // The file is cut off mid-tag, so it cannot be read as XML.
        File.WriteAllText(Path.Combine(save, "RaceTutorial.xml"), "<RaceTutorial><Progress");
        HostRun run = HostRun.Start(Hover + "wait 10\nclick m_skipButton\nwait 3\nclick m_skipButton\nwait 6\n" + Pull +
            "wait 2.9\nmouse up 500 360\nwait 4\npress m_jumpButton\nwait 3\npress m_boostButton\nwait 15\nsend FinishFlag NotifyFullCover\nwait 8\n", save);
        // The run has to overwrite the unreadable file with the completed tutorial.
        Assert.Contains("is_completed=\"true\"", run.SavedFile("RaceTutorial.xml"));
    }

    [Fact]
    public void WonRacePaysTheRewardStartAndGearBonusesThenNextLeadsToTheMenu()
    {
        HostRun run = HostRun.Start(ToRace + "show RaceTutorial\n" + Win + Summary + "click RaceSummaryView/m_nextButton\nwait 6\nshow\n", NewSave());
        string[] shows = run.Output.Split("> show");
        // No m_view under RaceTutorial confirms the tutorial did not run.
        Assert.DoesNotContain("m_view", shows[1]);
        Assert.Equal("&soft;50", Label(shows[2], "m_racePrize"));
        Assert.Equal("&soft;10", Label(shows[2], "m_perfectStartReward"));
        Assert.Equal("&soft;15", Label(shows[2], "m_perfectGearReard"));
        // The total is 50 + 10 + 15 = 75.
        Assert.Equal("&soft;75", Label(shows[2], "m_totalReward"));
        Assert.Contains("m_nickname  \"PLAYER\"\n    m_time  \"12.37 s\"\n    m_result  \"Winner\"", shows[2]);
        // A show with no name prints the scene, here the menu reached by Next.
        Assert.Contains("scene: MainMenu", shows[3]);
        string player = run.SavedFile("player.xml");
        // Money is 500 + 75 = 575, experience is 50 + 10 = 60, and energy drops from 10 to 9 for
        // the race.
        Assert.Contains("<Money>575</Money>", player);
        Assert.Contains("<Experience>60</Experience>", player);
        Assert.Contains("<Value>9</Value>", player);
    }

    [Fact]
    public void LostRaceAfterAnEarlyReleaseGivesDefeatExperienceAndNoStartBonus()
    {
        // The release comes right after the pull, during the countdown. The 40 s wait lets the
        // opponent finish.
        HostRun run = HostRun.Start(ToRace + Pull + "mouse up 500 360\nwait 0.5\nshow m_jumpNotificator\nwait 40\n" + Summary, NewSave());
        string[] shows = run.Output.Split("> show");
        Assert.Contains("[sprite CR_race_info_TOOEARLY_tag_A_big]", shows[1]);
        Assert.Equal("&soft;0", Label(shows[2], "m_totalReward"));
        Assert.Contains("m_nickname  \"PLAYER\"", shows[2]);
        // Cutting at m_opponentStats keeps only the player's own result.
        Assert.Contains("m_result  \"Loser\"", shows[2].Split("m_opponentStats")[0]);
        string player = run.SavedFile("player.xml");
        Assert.Contains("<Money>500</Money>", player);
        // A defeat adds 3 experience: 50 + 3 = 53. Money stays at 500.
        Assert.Contains("<Experience>53</Experience>", player);
    }

    [Fact]
    public void IntroCaptionShowsTheParkTheEventAndItsRound()
    {
        HostRun run = HostRun.Start(ToRace + "send m_eventDescription Initialize\nshow m_eventDescription\n", NewSave());
        Assert.Contains("m_tierName  \"THE CREATURESTONE PARK\"\n  m_eventName  \"Run for Gold\"\n  m_eventProgress  \"ROUND 1\"", run.Output);
    }

    [Fact]
    public void PauseStopsTheRaceResumeGoesOnAndRestartCostsEnergyAgain()
    {
        // Restart is clicked after the last show, so its ResetRace output falls into piece 2.
        HostRun run = HostRun.Start(ToRace + Pull + "wait 2.9\nmouse up 500 360\nwait 1\nclick PauseButton\nwait 2\nshow m_time\n" +
            "click ButtonsGrid/Resume\nwait 2\nshow m_time\nclick PauseButton\nclick ButtonsGrid/Restart\nwait 1\n", NewSave());
        string[] shows = run.Output.Split("> show");
        // The race clock is still at 999 ms after 2 s of pause.
        Assert.Contains("m_time  \"0:999\"", shows[1]);
        // After resume the clock has moved on to 3 s.
        Assert.Contains("m_time  \"3:0", shows[2]);
        Assert.Contains("ResetRace", shows[2]);
        // Energy falls from 10 to 8: one unit for the race and one for the restart.
        Assert.Contains("<Value>8</Value>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void EscapePausesTheRaceAndResumeGoesOn()
    {
        HostRun run = HostRun.Start(ToRace + Pull + "wait 2.9\nmouse up 500 360\nwait 1\nkey Escape\nwait 2\nshow m_time\n" +
            "click ButtonsGrid/Resume\nwait 2\nshow m_time\n", NewSave());
        string[] shows = run.Output.Split("> show");
        // After Escape the clock stays at 1 s while the game is paused.
        Assert.Contains("m_time  \"1:0", shows[1]);
        Assert.Contains("m_time  \"3:0", shows[2]);
    }

    [Fact]
    public void ExperiencePastALevelThresholdRaisesTheLevelUpPopupAndTheClaimAddsItsDiamonds()
    {
        // The win's 10 experience takes 145 to 155. The sends trigger the summary's post-race
        // check and the end of the progress fill, so the level-up popup's claim button becomes
        // available.
        HostRun run = HostRun.Start(ToRace + Win + Summary + "send RaceSummaryAnimRoot AnimationEvent_CheckForPostEvents\nwait 1\n" +
            "show PopupRoot\nsend m_effectController OnProgressFillFinished\nwait 1\nclick m_claimButton\nwait 1\n", NewSave(145));
        Assert.Contains("LevelUpPopup(Clone)", run.Output.Split("> show")[2]);
        string player = run.SavedFile("player.xml");
        Assert.Contains("<Experience>155</Experience>", player);
        // The 12 diamonds in the save include what the level-up claim added.
        Assert.Contains("<Diamonds>12</Diamonds>", player);
    }
}
