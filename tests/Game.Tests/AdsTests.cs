// Rewarded ads and ad locations through the host: the PSDK stand-in always has an ad to play; it plays for a
// short game time and ends watched. The reward box's animation events are sent by the host ("send BoxController ...").
using System.Text.RegularExpressions;
using Xunit;

public class AdsTests
{
    [Fact]
    public void RaceRewardBoxPlaysAnAdThenTheLidGivesTheSettingsRewardAndSavesIt()
    {
        // Past every tutorial and its last race, at level 2: a won race shows the box (the first one always).
        string save = EventsTests.RaceSave(x => x.Replace("LastTutorialRaceFinished value=\"false\"", "LastTutorialRaceFinished value=\"true\""));
        string tap = "mouse down 600 300\nmouse up 600 300\n";
        HostRun run = HostRun.Start(RaceTests.ToRace + RaceTests.Win + "send FinishFlag NotifyFullCover\nwait 1\nclick m_guiPadlockButton\nsend BoxController AnimationEvent_PreOpening\nwait 3\n"
            + "show TapToOpen\n" + tap + tap + tap + tap + "send BoxController AnimationEvent_LidOpens\n"
            + "send BoxController AnimationEvent_AnimationFinished\nwait 3\nshow\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("[PSDK] rewarded ad watched to the end", shows[0]);
        Assert.Contains("mechanicInfo  \"TAP TO OPEN!\"", shows[1]);
        Assert.Contains("RewardBoxOpened RewardType=Coins RewardValue=100", shows[1]);   // the first box: the last reward
        Assert.DoesNotContain("m_raceRewardBox", shows[2]);                              // closed, the summary goes on
        string player = run.SavedFile("player.xml");
        Assert.Contains("<Money>675</Money>", player);                                   // 500 + 75 race + 100 box
        Assert.Contains("RewardBoxUsedOnce value=\"true\"", player);
    }

    [Fact]
    public void EnergyPanelAdAddsOneEnergyAndAPressWhileItPlaysIsRefused()
    {
        HostRun run = HostRun.Start(MainMenuTests.Enter + "click EnergyPanel\nclick EnergyPopup(Clone)/Interface/Options/WatchAd\nwait 0.5\n"
            + "click EnergyPanel\nclick EnergyPopup(Clone)/Interface/Options/WatchAd\nshow PopupRoot\nwait 3\nshow PopupRoot\n",
            MainMenuTests.Save(true, "<Value>10</Value>", "<Value>3</Value>"));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Text  \"The video could not be played.\"", shows[1]);
        Assert.Contains("Text  \"You got 1 energy.\"", shows[2]);
        Assert.Single(Regex.Matches(run.Output, "Energy changed"));
        Assert.Contains("<Value>4</Value>", run.SavedFile("player.xml"));
        Assert.Contains("<AdsForEnergyLeft>4</AdsForEnergyLeft>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void CustomizeColourIsPaidWithAWatchedAdOnASecondVisit()
    {
        // A colour previewed on the first visit and left unchosen is not chosen by a bare Choose on the second.
        HostRun run = HostRun.Start(MainMenuTests.Enter + "click MainMenuController/m_customizeButton\nwait 2\nclick m_colorOptionButtonPrefab(Clone)#1\n"
            + "click MainController/m_backButton\nwait 2\nclick MainMenuController/m_customizeButton\nwait 2\nclick CustomizeController/m_chooseButton\nwait 3\n"
            + "click m_colorOptionButtonPrefab(Clone)#1\nclick CustomizeController/m_chooseButton\nwait 3\n", EventsTests.RaceSave(x => x));
        Assert.DoesNotContain("rewarded ad playing", run.Output.Split("> click m_colorOptionButtonPrefab(Clone)#1")[1]);
        Assert.DoesNotContain("Ad unavaliable", run.Output);
        Assert.Contains("[PSDK] rewarded ad watched to the end\nAd finished", run.Output);
        Assert.Contains("Ad played successfully, changing color to 1", run.Output);
        Assert.Contains("[PSDK analytics] RewardedAd Source=skin", run.Output);
        Assert.Contains("<ColorOption>1</ColorOption>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void SessionStartAndMoreAppsLocationsShowThenClose()
    {
        HostRun run = HostRun.Start("wait 8\nclick m_moreAppsButton\nwait 0.1\n", MainMenuTests.Save(true));
        Assert.Contains("[PSDK] location sessionStart shown\nchartbooss is snown, blocking input\n[Chartboost] Showing chartboost ad, status: LOCP_OK", run.Output);
        Assert.Contains("[PSDK] location sessionStart closed\nchartboost is closed, unblocking input", run.Output);
        Assert.Contains("[PSDK] location moreApps shown\n[PSDK] location moreApps closed", run.Output.Split("> click")[1]);
    }

    [Fact]
    public void RewardedAdsTestShowsAReadyAdAndPlaysOne()
    {
        HostRun run = HostRun.Start("wait 8\nload RewardedAdsTestController\nwait 1\nclick m_isAdReadyButton\nshow m_statusLabel\n"
            + "click m_playButton\nclick m_isAdPlayingButton\nshow m_statusLabel\nwait 3\nshow m_statusLabel\n");
        string[] shows = run.Output.Split("> show");
        Assert.Contains("\"IsAdReady: True\"", shows[1]);
        Assert.Contains("\"IsAdPlaying: True\"", shows[2]);
        Assert.Contains("\"Ad watched True\"", shows[3]);
    }
}
