/*
 * Drives the game through scripted host runs and checks the title screen's services from the run's
 * output and saved files: options, credits, quit confirmation, the rate-me popup, the social
 * popup, pause notifications, remote saving with online settings, and analytics. Each test builds
 * a save folder with TitleSave or HostRun.PastFirstRace and starts a run from a newline-separated
 * command script. It then splits Output at echoed commands such as "> show", so each assertion
 * looks only at the text that followed that command. Files the run wrote are read back through
 * SavedFile. ServicesEngineTests instead checks achievement counters in-process, in the Engine
 * collection.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SocialPlatforms;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>A save folder that reaches the title screen: first race done, a tiger owned, the given energy.</summary>
    private static string TitleSave(int energy = 10)
    {
        // Energy is set by replacing the literal <Value>10</Value> in the player XML, so it
        // changes only where that exact element appears; with the default of 10 the replacement
        // leaves the file as it was.
        return HostRun.PastFirstRace(new[] { "tiger" }, xml => xml.Replace("<Value>10</Value>", "<Value>" + energy + "</Value>"));
    }

    [Fact]
    public void OptionsAreSavedOnCloseAndLoadedBackNextStart()
    {
        // Both runs share this folder, so the second run starts from the Options.xml the first one
        // wrote.
        string save = TitleSave();
        // The wait of 8 lets start-up reach the title screen before the clicks; the show placed
        // before the exit click dumps the popup tree while the options popup is still open.
        HostRun run = HostRun.Start("wait 8\nclick m_optionsButton\nclick m_musicButton\nclick m_policyButton\nshow PopupRoot\nclick m_exitButton\n", save);
        Assert.Contains("OpenURL: http://publisher.example/privacy-policy/", run.Output);
        // Index 1 is the text after the first show command, which is the popup dump taken with the
        // options popup open.
        Assert.Contains("OptionsPopup(Clone)", run.Output.Split("> show")[1]);
        // Music was toggled once and saved as 0, while sound, never clicked, stays at 1.
        Assert.Contains("<MusicVolume>0</MusicVolume>", run.SavedFile("Options.xml"));
        Assert.Contains("<SoundVolume>1</SoundVolume>", run.SavedFile("Options.xml"));

        // The back key closes and saves too; the music setting of the first run was loaded back.
        run = HostRun.Start("wait 8\nclick m_optionsButton\nclick m_effectsButton\nkey Escape\n", save);
        // This run never presses the music button, so music still being 0 shows that the first
        // run's options were loaded back; only sound is toggled now.
        Assert.Contains("<MusicVolume>0</MusicVolume>", run.SavedFile("Options.xml"));
        Assert.Contains("<SoundVolume>0</SoundVolume>", run.SavedFile("Options.xml"));
    }

    [Fact]
    public void CreditsScrollTheEntriesAndTheBackKeyReturnsToTheTitleScreen()
    {
        // Eight seconds after opening the credits, the first dump shows the controller and its
        // entries; after Escape and one more second, a bare show dumps the whole scene.
        HostRun run = HostRun.Start("wait 8\nclick m_creditsButton\nwait 8\nshow CreditsController\nkey Escape\nwait 1\nshow\n", TitleSave());
        string[] shows = run.Output.Split("> show");
        Assert.Contains("\"Made by\"", shows[1]);
        Assert.Contains("\"The Team\"", shows[1]);
        // shows[2] follows the bare show and must be the title scene, with the social button
        // labelled for Google Play.
        Assert.Contains("scene: MainMenu", shows[2]);
        Assert.Contains("m_socialButtonLabel  \"GOOGLE PLAY\"", shows[2]);
    }

    [Fact]
    public void BackKeyOnTheTitleScreenAsksBeforeQuitting()
    {
        // Escape opens a quit popup; Cancel must dismiss it without quitting, and a second Escape
        // followed by Confirm ends the application.
        HostRun run = HostRun.Start("wait 8\nkey Escape\nshow PopupRoot\nclick Cancel\nkey Escape\nclick Confirm\n", TitleSave());
        Assert.Contains("Title  \"QUIT\"", run.Output.Split("> show")[1]);
        string afterCancel = run.Output.Split("> click Cancel")[1];
        // Only the text between the Cancel and Confirm clicks is searched, so the quit message
        // that Confirm produces does not fail this check.
        Assert.DoesNotContain("Application quit.", afterCancel.Split("> click Confirm")[0]);
        // After trailing whitespace is trimmed, the quit message must be the very last output.
        Assert.EndsWith("Application quit.", run.Output.Trim());
    }

    [Fact]
    public void RateMeAsksOnceSeventeenRacesArePlayedAndDontAskAgainIsSaved()
    {
        // Past the forced tutorial, 15 races played; a won race (as in RaceTests), then its summary's next button.
        string save = HostRun.PastFirstRace(new[] { "tiger" },
            xml => xml.Replace("<Experience>0<", "<Experience>50<").Replace("<RacesPlayed>0<", "<RacesPlayed>15<"));
        // Race tutorial progress is written as completed, so the scripted race runs without it.
        File.WriteAllText(Path.Combine(save, "RaceTutorial.xml"), "<RaceTutorial><Progress is_completed=\"true\" /></RaceTutorial>");
        // Completes every listed tutorial step plus animal_upgrade, so no tutorial step is pending
        // when the menu is reached.
        HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps.Concat(new[] { "animal_upgrade" }).ToArray());
        // Plays one won race: guest sign-in, the menu's next button, the map pin, start, a swipe
        // drag, a boost and three timed jumps, then the finish flag message. It ends on the
        // summary's next button followed by a popup dump.
        string wonRace = "mouse move 900 360\nwait 10\nclick DesktopController/m_playAsGuestButton\nwait 3\nclick MainMenuController/NextButton\n"
            + "wait 8\nclick regullar1MapPin\nwait 1\nclick StartRaceButton\nwait 8\nmouse down 900 360\nmouse move 800 360\nmouse move 500 360\n"
            + "wait 2.9\nmouse up 500 360\nwait 1\npress BoostButton\nwait 2.34\npress JumpButton\nwait 2.93\npress JumpButton\nwait 2.9\n"
            + "press JumpButton\nwait 10\nsend FinishFlag NotifyFullCover\nwait 2\nclick RaceSummaryView/m_nextButton\nshow PopupRoot\n";
        // This run takes the count from 15 to 16 and must not ask yet; the second run starts from
        // what this one saved, so it plays race seventeen.
        Assert.DoesNotContain("RateMePopup", HostRun.Start(wonRace, save).Output.Split("> show")[1]);
        // On race seventeen the script ticks don't-ask-again, cancels, presses next again and
        // dumps the scene after six seconds.
        HostRun run = HostRun.Start(wonRace + "click DontAskAgain/Button\nclick Cancel\nclick RaceSummaryView/m_nextButton\nwait 6\nshow\n", save);
        Assert.Contains("Title  \"RATE US\"", run.Output.Split("> show")[1]);
        Assert.Contains("[GameAnalytics] design RateMe:Action:CloseDontAsk", run.Output);
        // The choice is persisted in Options.xml, and shows[2] confirms the run then returns to
        // the main menu.
        Assert.Contains("<DontAskForAppRating>true</DontAskForAppRating>", run.SavedFile("Options.xml"));
        Assert.Contains("scene: MainMenu", run.Output.Split("> show")[2]);
    }

    /// <summary>
    /// Signed in at the start, the title's social popup shows the achievements and leaderboards Google Play Games stores: the
    /// achievement for owning an animal, earned on loading the player, and the coins submitted as the richest trainer's score.
    /// </summary>
    [Fact]
    public void SocialPopupSignedInShowsTheStoredAchievementsAndLeaderboards()
    {
        // Opens the social popup and presses achievements, then leaderboards; each list is checked
        // only in the output after its own click.
        HostRun run = HostRun.Start("wait 8\nclick m_socialButton\nclick m_achievementsButton\nclick m_leaderboardsButton\n", TitleSave());
        Assert.Contains("[GoogleGPGS]   YOUR_ACHIEVEMENT_ID_ANIMAL_TRAINER unlocked", run.Output.Split("> click m_achievementsButton")[1]);
        // The leaderboard entry is ranked first, carries the local user name and has the score
        // 500.
        Assert.Contains("[GoogleGPGS]   YOUR_LEADERBOARD_ID_RICHEST_TRAINER\n[GoogleGPGS]     1. " + System.Environment.UserName + " 500",
            run.Output.Split("> click m_leaderboardsButton")[1]);
        // Earned achievements persist in googlegpgs.json in the save folder.
        Assert.Contains("YOUR_ACHIEVEMENT_ID_ANIMAL_TRAINER", run.SavedFile("googlegpgs.json"));
        Assert.Contains("dontAskAgain\t0", run.SavedFile("playerprefs.txt"));
    }

    [Fact]
    public void PauseSchedulesNotificationsFromThePlayersStateAndResumeCancelsThem()
    {
        // Energy 7 is set through TitleSave, so the delay of the energy notification is known.
        HostRun run = HostRun.Start("wait 8\npause\nresume\n", TitleSave(energy: 7));
        // Keeps only the output between pause and resume, where the notifications are registered.
        string paused = run.Output.Split("> pause")[1].Split("> resume")[0];
        // The pattern 8639 followed by one digit accepts delays from 86390 to 86399 seconds, just
        // under one day, which leaves room for time spent during the run.
        Assert.Matches(@"RegisterNotification\(null, 6, Creature Racer, Tiger misses you!, 8639\d\.", paused);
        // 43199 followed by one digit accepts 431990 to 431999 seconds, just under five days.
        Assert.Matches(@"RegisterNotification\(null, 7, Creature Racer, Tiger wants to race again!, 43199\d\.", paused);
        // Energy 7 of 10, one unit per 60 s: full again in 3 minutes.
        Assert.Matches(@"RegisterNotification\(null, 5, Creature Racer, Your energy is full again!, (17\d|180)\.", paused);
        string resumed = run.Output.Split("> resume")[1];
        // Resume must cancel every id from 1 to 8, including ids this pause did not register.
        for (int id = 1; id <= 8; id++) Assert.Contains("CancelScheldugedNotification(null, " + id + ")", resumed);
    }

    [Fact]
    public void UnknownRemoteIdIsReplacedAndUnreachableOnlineSettingsKeepTheCache()
    {
        string save = TitleSave();
        string player = Path.Combine(save, "player.xml");
        // The stored RemoteId is swapped for one the store does not hold, so the run must detect
        // this and obtain a new id.
        File.WriteAllText(player, Regex.Replace(File.ReadAllText(player), "<RemoteId>.*</RemoteId>", "<RemoteId>WrongId123</RemoteId>"));
        string parse = Path.Combine(save, "parse.json");
        string rows = File.ReadAllText(parse);
        // Cuts parse.json at its last closing brace and appends a ConfigurationURL row plus the
        // closing braces, so the store offers an online settings address whose download the test
        // expects to fail.
        File.WriteAllText(parse, rows.Remove(rows.LastIndexOf('}')) + ",\"ConfigurationURL\":{\"cfg1\":{\"slot\":0,"
            + "\"createdAt\":\"2026-01-01T00:00:00Z\",\"url\":\"http://settings.example/GlobalSettings.xml\"}}}");
        HostRun run = HostRun.Start("wait 8\nsleep 3\n", save); // real time for the store's and the download's threads
        Assert.Contains("Player with remote id = WrongId123 doesn't exist", run.Output);
        // The id is taken from the log line of the remote save and must match the one written to
        // player.xml.
        string id = Regex.Match(run.Output, "Sucessfully saved player data on Parse.com with id=(\\w+)").Groups[1].Value;
        Assert.Contains("<RemoteId>" + id + "</RemoteId>", run.SavedFile("player.xml"));
        Assert.Contains("Downloading GlobalSettings.xml from http://settings.example/GlobalSettings.xml", run.Output);
        // A failed download keeps the cached settings and logs the failed interstitial
        // configuration as an event.
        Assert.Contains("Couldn't load GlobalSettings from online storage.", run.Output);
        Assert.Contains("Event logged: InterstitialConfigurationFailed", run.Output);
    }

    [Fact]
    public void TrackedEventsReachBothAnalyticsProviders()
    {
        HostRun run = HostRun.Start("wait 8\nclick m_moreAppsButton\n", TitleSave());
        foreach (string name in new[] { "ApplicationStart", "ApplicationEnter", "EnterMoreApps" })
        {
            // Each event's "Event logged" line must be directly followed by a GameAnalytics line
            // and then a PSDK analytics line, so the event reaches both providers in that order.
            Assert.Matches("Event logged: " + name + "\\n\\[GameAnalytics\\] [^\\n]*\\n\\[PSDK analytics\\] ", run.Output);
        }
    }
}

/// <summary>The rule the achievement job rests on, in-process.</summary>
[Collection("Engine")]
public class ServicesEngineTests
{
    [Fact]
    public void AchievementCountersAreKeptInPlayerPrefs()
    {
        // Confirms that the Engine collection prepared a save directory before PlayerPrefs are
        // used.
        Assert.NotNull(EngineCollection.SaveDir);
        // A SocialManager is added to a scene object before SocialManager.Instance is read below.
        new GameObject("SocialManager").AddComponent<SocialManager>();
        var achievements = new ValueLockedAchievements();
        achievements.Initialize();
        // Resets the counter so the increments sum from zero: 0 + 1 + 2 = 3.
        PlayerPrefs.SetInt("Winner", 0);
        // Both calls return false, yet the counter still accumulates.
        Assert.False(achievements.IncrementAchievement(SocialManager.EAchievementType.Winner, 1));
        Assert.False(achievements.IncrementAchievement(SocialManager.EAchievementType.Winner, 2));
        Assert.Equal(3, PlayerPrefs.GetInt("Winner"));
        // Signed out, the game's own calls leave the counter alone.
        Assert.False(SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Winner, 1));
        Assert.Equal(3, PlayerPrefs.GetInt("Winner"));
    }
}
