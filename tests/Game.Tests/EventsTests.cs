// The map's other events through the host: a save past the first race with a tiger, the main menu's Next to
// the map, a pin, then the event's own scene. "send EventPanel UpdateInfo" is the event panel's change animation event.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EventsTests
{
    /// <summary>
    /// Script from a cold start to the tier map: a guest login, then the main menu's Next, with a
    /// wait after each step so the next scene is up before the next click.
    /// </summary>
    internal const string ToMap = "wait 10\nclick DesktopController/m_playAsGuestButton\nwait 3\nclick MainMenuController/NextButton\nwait 8\n";

    private static string Pin(string pin)
    {
        // Sends the panel's change animation event by hand after the click, then dumps the panel,
        // so each Pin adds exactly one section to the output when it is split on "> show".
        return "click " + pin + "\nwait 1\nsend EventPanel UpdateInfo\nshow EventPanel\n";
    }

    /// <summary>A save past the first race with a tiger; tutorialDone marks every tutorial step completed.</summary>
    internal static string NewSave(Func<string, string> edit, bool tutorialDone = true)
    {
        // PastFirstRace applies the edit to the player XML. With tutorialDone false,
        // CompleteTutorialSteps is skipped: RaceSave can then mark a longer list itself, and the
        // map tutorial test sees the tutorial unfinished.
        string save = HostRun.PastFirstRace(new[] { "tiger" }, edit);
        if (tutorialDone)
        {
            HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps);
        }
        return save;
    }

    /// <summary>A save for racing: the race tutorial, every step with the animal upgrade done, and level 2 (no level-up).</summary>
    internal static string RaceSave(Func<string, string> edit)
    {
        // Experience goes from 0 to 50 before the caller's edit runs, so an edit that matches on
        // experience sees 50. tutorialDone is false because the steps are marked below, with
        // animal_upgrade added.
        string save = NewSave(x => edit(x.Replace("<Experience>0</Experience>", "<Experience>50</Experience>")), false);
        // The race tutorial file is written outright as completed, overwriting whatever the save
        // held.
        File.WriteAllText(Path.Combine(save, "RaceTutorial.xml"), "<RaceTutorial><Progress is_completed=\"true\" /></RaceTutorial>");
        HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps.Concat(new[] { "animal_upgrade" }).ToArray());
        return save;
    }

    /// <summary>
    /// Presses at x 900, y 360 and drags left to x 500 without releasing; each caller adds the
    /// release after its own wait.
    /// </summary>
    private const string Pull = "mouse down 900 360\nmouse move 800 360\nmouse move 500 360\n";

    /// <summary>A perfect start, boost, a jump timed at each fence (seconds after the last), the finish flag's cover.</summary>
    private static string Win(params double[] jumps)
    {
        // Each jump value is the wait before that press, counted from the step before it.
        // Win(2.34, 2.93, 2.9) yields wait 2.34, press JumpButton, wait 2.93, press JumpButton,
        // wait 2.9, press JumpButton, and then NotifyFullCover is sent to the finish flag by hand.
        return Pull + "wait 2.9\nmouse up 500 360\nwait 1\npress BoostButton\n" + string.Concat(jumps.Select(j => "wait " + j + "\npress JumpButton\n")) +
            "wait 10\nsend FinishFlag NotifyFullCover\nwait 2\n";
    }

    /// <summary>An animal's upgrade at its top level.</summary>
    private static string Upgrade(string type)
    {
        return "<Upgrade><UpgradeType>" + type + "</UpgradeType><Level>3</Level><NextLevelTime>0</NextLevelTime></Upgrade>";
    }

    private static string Event(string xml, string tier, string type, int races, string parameters = null)
    {
        string head = "tier_type=\"" + tier + "\" tier_event_type=\"" + type + "\" races_completed=\"";
        // Only an event whose races_completed is still 0 matches, so a count can be set once per
        // event. The params are kept from the match unless new ones are given, and passing 0 with
        // params replaces just the params. Event(x, "tier1", "boss", 2) turns races_completed="0"
        // into "2" in the element with tier_type="tier1" and tier_event_type="boss".
        return Regex.Replace(xml, head + "0\" params=\"([^\"]*)\"", m => head + races + "\" params=\"" + (parameters ?? m.Groups[1].Value) + "\"");
    }

    private static string NoEnergy(string xml)
    {
        // Replace changes every occurrence: each <Value>10< in the save becomes 0, and the free
        // refill is marked as already used.
        return xml.Replace("free_refill_used=\"false\"", "free_refill_used=\"true\"").Replace("<Value>10<", "<Value>0<");
    }

    private static string Daily(DateTime started, DateTime won, int daysInARow)
    {
        // Builds the daily's params from the raw ticks of the start and the win, plus the streak
        // count.
        return "ride_timestamp=" + started.Ticks + ";ride_won_timestamp=" + (won == default(DateTime) ? 0 : won.Ticks) + ";days_in_a_row=" + daysInARow;
    }

    [Fact]
    public void BossPinShowsTheBossIntroLinesThenNextLoadsTheRace()
    {
        HostRun run = HostRun.Start(ToMap + "click boss1MapPin\nwait 1\nclick StartRaceButton\nwait 6\nshow BossController\n" +
            "click NextButton\nshow BossController\nclick NextButton\nwait 6\nshow RacingGameController\n", NewSave(x => x));
        // Splitting on "> show" leaves the output before the first show in shows[0]. So shows[n]
        // is the n-th dump and begins with the shown path, which the StartsWith checks rely on.
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_mainBossName  \"SANDY CLAWS\"", shows[1]);
        Assert.Contains("m_progressLabel  \"ROUND 1/5:\"", shows[1]);
        Assert.Contains("m_mainBossMessage  \"Boss 1 of 5 is waiting.\"", shows[1]);
        Assert.Contains("m_mainBossMessage  \"Show what you can do!\"", shows[2]);
        Assert.Contains("finishing...", shows[2]);
        Assert.StartsWith(" RacingGameController\nRacingGameController", shows[3]);
    }

    [Fact]
    public void LadderPinShowsTheOpponentLadderThenGoLoadsTheRace()
    {
        // The VS widget's finish is sent by hand before GoButton is clicked.
        HostRun run = HostRun.Start(ToMap + "click ladder1MapPin\nwait 1\nclick StartRaceButton\nwait 10\nshow LadderController\n" +
            "send LadderController HandleVSWidgetFinished 0\nclick GoButton\nwait 6\nshow RacingGameController\n", NewSave(x => x));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("VsWidget", shows[1]);
        Assert.Contains("m_quaters", shows[1]); // three opponents left: the quarter-finals
        Assert.Equal(2, Regex.Matches(shows[1], @"m_smallEnemyPrefab\(Clone\)").Count);
        Assert.StartsWith(" RacingGameController\nRacingGameController", shows[2]);
    }

    [Fact]
    public void DailyPinShowsTheDaysRewardAndStartsARaceAgainstTheDaysOpponent()
    {
        HostRun run = HostRun.Start(ToMap + Pin("daily1MapPin") + "click StartRaceButton\nwait 6\nshow RacingGameController\n", NewSave(x => x));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_rewardLabel  \"&soft;100\"", shows[1]);
        Assert.Contains("itemId: Daily Race", run.Output);
        Assert.StartsWith(" RacingGameController\nRacingGameController", shows[2]);
    }

    [Fact]
    public void MapShowsTheDifficultyUnlockTheLockedTierAndTheEnergyPopup()
    {
        // Tier 1's boss count is 2 and there is no energy. The first show catches the difficulty
        // popup, the third the grey-out on tier 2's pin, and the fifth the refill popup after
        // Start.
        string save = NewSave(x => NoEnergy(Event(x, "tier1", "boss", 2)));
        HostRun run = HostRun.Start(ToMap + "show PopupRoot\nclick Confirm\nkey RightArrow\nwait 2\n" + Pin("regullar2MapPin") +
            "show m_greyOut\nkey LeftArrow\nwait 2\n" + Pin("regullar1MapPin") + "click StartRaceButton\nwait 1\nshow PopupRoot\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Title  \"MEDIUM RIVALS\"", shows[1]);
        Assert.Contains("m_text  \"Beat Sandy Claws to open this land.\"", shows[3]);
        Assert.Contains("Not enought energy to start a race", run.Output);
        Assert.Contains("Title  \"REFILL ENERGY?\"", shows[5]);
        Assert.Contains("<Difficulty1UnlockedPopup value=\"true\">", run.SavedFile("player.xml"));
    }

    [Fact]
    public void MediumChosenOnTheMapRacesForTheMediumRewardAndIsSaved()
    {
        // MedButton is clicked after the Pin's dump, so shows[2] holds the difficulty and reward
        // labels and shows[3] the race prize after the win.
        HostRun run = HostRun.Start("mouse move 900 360\n" + ToMap + "click Confirm\n" + Pin("regullar1MapPin") + "click MedButton\nwait 1\n" +
            "show m_difficultyAndReward\nclick StartRaceButton\nwait 8\n" + Win(2.34, 2.93, 2.9) + "show m_racePrize\n", RaceSave(x => Event(x, "tier1", "boss", 2)));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_difficultyLabel  \"Medium\"\n  m_rewardLabel  \"&soft;80\"", shows[2]);
        Assert.Contains("m_label  \"&soft;80\"", shows[3]);
        // The chosen difficulty is saved as 1 for Medium.
        Assert.Contains("tier_event_type=\"regullar\" difficulty=\"1\"", run.SavedFile("player.xml"));
    }

    [Fact]
    public void MapTutorialStepHighlightsTheStartButtonAndIsSavedWhenItIsPressed()
    {
        // With tutorialDone false, the tutorial steps stay as PastFirstRace wrote them, so the map
        // step is still pending when the map opens.
        HostRun run = HostRun.Start(ToMap + "show SelectiveScreenLock\nclick StartRaceButton\nwait 1\n", NewSave(x => x, false));
        Assert.Contains("StartRaceButton", run.Output.Split("> show")[1]);
        Assert.Contains("m_descriptionLabel  \"Race!\"", run.Output.Split("> show")[1]);
        // Pressing Start completes the map step, while the race step is still saved as not
        // completed.
        Assert.Contains("step_id=\"run_for_cash_map\" was_completed=\"true\"", run.SavedFile("tutorialProgress.xml"));
        Assert.Contains("step_id=\"run_for_cash_race\" was_completed=\"false\"", run.SavedFile("tutorialProgress.xml"));
    }

    [Fact]
    public void AvailabilityReportsAPreviousBossBeforeNoFuelAndNoFuelBeforeTheAnimalsTier()
    {
        // Five boss wins in tier 1 and no energy. shows[1] is boss2's panel, shows[2] is
        // regullar3's panel one tier further, and shows[3] is its grey-out.
        HostRun run = HostRun.Start(ToMap + "key RightArrow\nwait 2\n" + Pin("boss2MapPin") + "key RightArrow\nwait 2\n" + Pin("regullar3MapPin") + "show m_greyOut\n",
            NewSave(x => NoEnergy(Event(x, "tier1", "boss", 5))));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_available", shows[1]); // no fuel still offers the start (the energy popup follows)
        Assert.DoesNotContain("You need a tier 2 animal", shows[1]);
        Assert.DoesNotContain("m_available", shows[2]);
        Assert.Contains("m_header  \"Locked\"", shows[3]);
    }

    [Fact]
    public void FiveBossWinsOpenTheNextTier()
    {
        // Alongside the five boss wins, the last event is rewritten from a regular race to a boss
        // race.
        HostRun run = HostRun.Start(ToMap + "show TierNavigator\n" + Pin("boss2MapPin"),
            NewSave(x => Event(x, "tier1", "boss", 5).Replace("<LastEvent tier_type=\"0\" tier_event_type=\"regullar\"", "<LastEvent tier_type=\"0\" tier_event_type=\"boss\"")));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_tierName  \"Jungle\"", shows[1]);
        Assert.Contains("m_unavailLabel  \"You need a tier 2 animal\"", shows[2]); // open, but for a tier 2 animal
    }

    [Fact]
    public void DailyRewardGrowsWithTheStreakAndAStartedDailyCoolsDown()
    {
        DateTime yesterday = DateTime.Now.AddDays(-1), wonToday = DateTime.Now.AddSeconds(-5);
        // Tier 1's daily was started and won yesterday with a two-day streak. Tier 2's was started
        // ten seconds ago and not won. Tier 3's was won five seconds ago.
        string save = NewSave(x => Event(Event(Event(Event(Event(x, "tier1", "boss", 5), "tier2", "boss", 5), "tier1", "daily", 0, Daily(yesterday, yesterday, 2)),
            "tier2", "daily", 0, Daily(DateTime.Now.AddSeconds(-10), default(DateTime), 0)), "tier3", "daily", 0, Daily(wonToday, wonToday, 1)));
        HostRun run = HostRun.Start(ToMap + Pin("daily1MapPin") + "key RightArrow\nwait 2\n" + Pin("daily2MapPin") + "key RightArrow\nwait 2\n" + Pin("daily3MapPin"), save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_rewardLabel  \"&soft;200\"", shows[1]); // two days in a row, yesterday's among them: the third reward
        // The pattern accepts 40 to 59 seconds left, allowing for the time spent reaching the map.
        Assert.Matches("Message  \"Next daily race in 0h 0m [45]\\ds\"", shows[2]); // one minute after a started race
        Assert.DoesNotContain("m_available", shows[2]);
        TimeSpan toMidnight = DateTime.Today.AddDays(1) - DateTime.Now; // won today: the next one tomorrow
        Assert.Contains("Message  \"Next daily race in " + toMidnight.Hours + "h ", shows[3]);
    }

    [Fact]
    public void BossWonShowsTheLoseLinesAndCountsTheRoundThenALostFightShowsTheTauntAndIsStored()
    {
        // From the map into the first boss race: the pin, Start, then two Nexts past the intro
        // lines.
        const string ToBoss = "click boss1MapPin\nwait 1\nclick StartRaceButton\nwait 6\nclick NextButton\nclick NextButton\nwait 8\n";
        // The second fight releases the pull at once, with no boost or jumps. After 40 seconds the
        // finish flag is asked for the boss popup by hand.
        HostRun run = HostRun.Start("mouse move 900 360\n" + ToMap + ToBoss + Win(1.5, 3.26, 2.94, 2.26) + "click RaceSummaryView/m_nextButton\nwait 6\n" +
            "show BossController\nclick NextButton\nclick NextButton\nwait 6\nclick MainMenuController/NextButton\nwait 8\n" + ToBoss + Pull +
            "mouse up 500 360\nwait 40\nsend FinishFlag CheckForBossPopup\nwait 1\nshow BossWinPopup\n", RaceSave(x => x));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("m_mainBossMessage  \"Not bad, newcomer.\"", shows[1]);
        Assert.Contains("m_progressLabel  \"ROUND 1/5:\"", shows[1]);
        Assert.Contains("Text  \"Boss 2 of 5 beat you.\"", shows[2]);
        string player = run.SavedFile("player.xml");
        Assert.Contains("tier_event_type=\"boss\" races_completed=\"1\"", player);
        // The lost fight's timestamp must be nonzero, which is checked by its first digit.
        Assert.Matches("<LastBossFight tier_type=\"0\" timestamp=\"[1-9]", player);
    }

    [Fact]
    public void LadderFinalWonShowsTheTrophyThenTheSummaryAndKeepsTheProgress()
    {
        HostRun run = HostRun.Start("mouse move 900 360\n" + ToMap + "click ladder1MapPin\nwait 1\nclick StartRaceButton\nwait 10\n" +
            "send LadderController HandleVSWidgetFinished 0\nclick GoButton\nwait 8\n" + Win(2.66, 2.78, 2.62) + "show TrophyController\nkey Space\nwait 5\nshow RaceSummaryView\n",
            RaceSave(x => Event(x, "tier1", "ladder", 2).Replace("<Upgrades></Upgrades>", "<Upgrades>" + Upgrade("muscles") + Upgrade("reflex") + "</Upgrades>")));
        string[] shows = run.Output.Split("> show");
        Assert.Contains("[sprite tier_tag_1]", shows[1]);
        Assert.Contains("m_result  \"Winner\"", shows[2]);
        Assert.Contains("tier_event_type=\"ladder\" races_completed=\"3\"", run.SavedFile("player.xml"));
    }

    [Fact]
    public void DailyWonPaysTheDaysRewardShowsTheStreakAndGoesToTheMenuThenTheDailyIsOnCooldown()
    {
        // The day's rival (whose twin the player rides) is drawn from the day of the year and the daily's races count: a
        // count giving one of the tier 3 animals, which share their engine, keeps the jump timings on any day.
        int races = Enumerable.Range(0, 50).First(k =>
        {
            // Replays the draw: the seed is the day of the year plus ten per completed race, then
            // an integer from 0 to 20 is taken, and values 15 to 20 are kept. First throws if no k
            // below 50 qualifies.
            UnityEngine.Random.seed = DateTime.Now.DayOfYear + k * 10;
            return UnityEngine.Random.Range(0, 21) >= 15;
        });
        HostRun run = HostRun.Start("mouse move 900 360\n" + ToMap + Pin("daily1MapPin") + "click StartRaceButton\nwait 8\n" + Win(2.82, 3.70, 2.86) +
            "show RaceSummaryView\nclick RaceSummaryView/m_nextButton\nwait 6\nshow DailyController\nclick DailyController/m_goButton\nwait 6\nshow\n" +
            "click MainMenuController/NextButton\nwait 8\n" + Pin("daily1MapPin") + "click StartRaceButton\n", RaceSave(x => Event(x, "tier1", "daily", races)));
        string[] shows = run.Output.Split("> show");
        // Takes the first m_label nested under m_racePrize in the summary dump.
        Assert.Equal("&soft;100", Regex.Match(shows[2], "m_racePrize\\n(?:    .*\\n)*?    +m_label  \"([^\"]*)\"").Groups[1].Value);
        Assert.Contains("Day  \"TODAY\"\n      Checkmark", shows[3]);
        Assert.Contains("RewardLabel  \"&soft; 150\"\n      Day  \"TOMORROW\"", shows[3]);
        Assert.Contains("scene: MainMenu", shows[4]);
        Assert.Contains("Message  \"Next daily race in ", shows[5]);
        // After the win the Start button is gone from the pin's panel, so the last click reports
        // this.
        Assert.Contains("No active object or GUI button 'StartRaceButton'", shows[5]);
        Assert.Contains("days_in_a_row=1", run.SavedFile("player.xml"));
    }
}
