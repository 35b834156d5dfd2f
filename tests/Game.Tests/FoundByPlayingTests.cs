// Wrong results found by playing, each through the host as it was seen, with the result the code means.
using System;
using System.Text.RegularExpressions;
using Xunit;

public class FoundByPlayingTests
{
    private const string Level = "show StatusBarView/m_animalPanel/m_animalLevel\n";

    private static string Rating(string output)
    {
        // Returns the first number shown as m_animalLevel, or an empty string when none appears.
        return Regex.Match(output, "m_animalLevel  \"(\\d+)\"").Groups[1].Value;
    }

    [Fact]
    public void ARestartRemindsOfTheLastLostBossFightNotOfTheLastRace()
    {
        // A save with no lost boss fight: after a race, a restart paused at the title must not
        // remind of a rematch.
        string save = EventsTests.NewSave(x => x);
        HostRun.Start(RaceTests.ToRace, save);
        Assert.DoesNotContain("waiting for a rematch", HostRun.Start("wait 10\npause\n", save).Output);

        long lostAnHourAgo = DateTime.Now.AddHours(-1).Ticks;
        // The stored boss fight is moved to tier_type 1 and to an hour ago. The reminder must name
        // that boss, not anything from the race just run.
        save = EventsTests.NewSave(x => x.Replace("<LastBossFight tier_type=\"0\" timestamp=\"0\">", "<LastBossFight tier_type=\"1\" timestamp=\"" + lostAnHourAgo + "\">"));
        HostRun.Start(RaceTests.ToRace, save);
        Assert.Contains("Big Leaf is waiting for a rematch!", HostRun.Start("wait 10\npause\n", save).Output);
    }

    [Fact]
    public void RunForGoldOnboardingIsSentOnlyWhileTheTutorialsRaceStepIsOpen()
    {
        // PastFirstRace alone leaves the tutorial's race step open, while NewSave completes it, so
        // only the first run logs the onboarding event.
        HostRun inTutorial = HostRun.Start(EventsTests.ToMap + "click StartRaceButton\nwait 8\n", HostRun.PastFirstRace(new[] { "tiger" }));
        Assert.Contains("Event logged: OnboardingRunForGold", inTutorial.Output);
        Assert.DoesNotContain("OnboardingRunForGold", HostRun.Start(RaceTests.ToRace, EventsTests.NewSave(x => x)).Output);
    }

    [Fact]
    public void PurchaseAttemptOfTheCoinPackCountsItsCoinsAsGold()
    {
        HostRun run = HostRun.Start("wait 10\nclick m_buyMoneyButton\nwait 3\nclick m_storeItemControlPrefab/m_buyButton#0\nwait 1\n",
            HostRun.PastFirstRace(new[] { "tiger" }));
        // The attempt is logged with the pack's coins counted as gold, no gems and level 1.
        Assert.Contains("PurchaseAttempt ItemId=com.norsano.creatureracer_coinspacktwo gold=11000 gems=0 level=1", run.Output);
    }

    [Fact]
    public void StatusBarShowsTheRatingOfAFinishedUpgradeAsTheNextStartDoes()
    {
        string save = HostRun.PastFirstRace(new[] { "tiger" });
        HostRun run = HostRun.Start(MainMenuTests.Enter + Level + "click MainMenuController/EvolveButton\nwait 2\nclick GarageController/m_upgradeForMoneyButton\nwait 1\n"
            + "click GarageController/m_upgradeNowButton\nwait 1\n" + Level, save);
        string[] shows = run.Output.Split("> show");
        // The rating must change once the bought upgrade is finished at once, and must match the
        // rating a fresh start reads from the saved file.
        Assert.NotEqual(Rating(shows[1]), Rating(shows[2]));
        Assert.Equal(Rating(HostRun.Start(MainMenuTests.Enter + Level, save).Output), Rating(shows[2]));
    }

    [Fact]
    public void MyPetsAsksForAnAnimalOnItsWayOnceAfterTheViewsChange()
    {
        // The bunny's delivery time is set an hour ahead, so it is still on its way.
        string save = HostRun.PastFirstRace(new[] { "tiger", "bunny" }, x => x.Replace("bunny</AnimalType><ColorOption>0</ColorOption><ActiveAttachment>v1</ActiveAttachment><DeliveryTime>0<",
            "bunny</AnimalType><ColorOption>0</ColorOption><ActiveAttachment>v1</ActiveAttachment><DeliveryTime>" + DateTime.Now.AddHours(1).Ticks + "<"));
        HostRun.CompleteTutorialSteps(save, HostRun.TutorialSteps);
        // The display is switched twice, back to the first view, before the bunny is clicked and
        // the popup confirmed.
        HostRun run = HostRun.Start(MainMenuTests.Enter + "click m_myAnimalsButton\nwait 4\nclick m_changeDisplayButton\nwait 1\nclick m_changeDisplayButton\nwait 1\n"
            + "click Grid0/Button1/m_animalButton\nwait 1\nclick YesNoPopup(Clone)/Interface/Confirm\nwait 1\nshow PopupRoot\n", save);
        Assert.DoesNotContain("YesNoPopup", run.Output.Split("> show")[1]);
        Assert.Contains("<Diamonds>8</Diamonds>", run.SavedFile("player.xml")); // 10 less bunny's 2, once
    }

    [Fact]
    public void MyPetsShowsEveryAnimalOnItsTiersPageAndNoArrowPastTheLast()
    {
        HostRun run = HostRun.Start(MainMenuTests.Enter + "click m_myAnimalsButton\nwait 4\nclick m_rightArrow\nwait 2\nclick m_rightArrow\nwait 2\n"
            + "show m_listOfAnimalsView\nshow Grid2/Button6\nshow m_rightArrow\n", EventsTests.NewSave(x => x));
        string[] shows = run.Output.Split("> show");
        // 21 labels in the list view, one for each animal across the tiers' pages.
        Assert.Equal(21, Regex.Matches(shows[1], "m_label  \"").Count);
        Assert.Contains("\"UNICORN\"", shows[2]);
        Assert.Contains("No active object 'm_rightArrow'", shows[3]);
    }

    [Fact]
    public void TiersUnlockedOnTheDebugScreenStayUnlockedAfterARestart()
    {
        string save = EventsTests.NewSave(x => x);
        // The first run only unlocks the tiers; the second, a fresh start on the same save, checks
        // that a tier 2 pin is offered.
        HostRun.Start("wait 10\nload DebugScreenController\nwait 0.5\nclick m_unlockTiers\nwait 0.5\n", save);
        HostRun run = HostRun.Start(EventsTests.ToMap + "key RightArrow\nwait 2\nclick regullar2MapPin\nwait 1\nsend EventPanel UpdateInfo\nshow EventPanel\n", save);
        Assert.Contains("m_available", run.Output.Split("> show")[1]);
    }
}
