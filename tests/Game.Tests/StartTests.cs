/*
 * Checks how the game starts through host runs: the splash screens switch on a timer and then load
 * the next scene, a fresh save leads to the first race intro, and a returning save leads to the
 * title screen and the menu.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashScreenAdvancesOnTimeoutThenLoadsPsdkInitialization()
    {
        // At 0.5 s only the first splash shows and at 2.5 s only the second; LoadNextScene must be
        // logged during the final 4.5 s wait.
        HostRun run = HostRun.Start("wait 0.5\nshow SplashScreenController\nwait 2\nshow SplashScreenController\nwait 4.5\n");
        string[] shows = run.Output.Split("> show");
        Assert.Contains("Splash1", shows[1]);
        Assert.DoesNotContain("Splash2", shows[1]);
        Assert.Contains("Splash2", shows[2]);
        Assert.DoesNotContain("Splash1", shows[2]);
        Assert.Contains("SplashScreenController.LoadNextScene", shows[2].Split("> wait")[1]);
        Assert.Contains("Initializing Psdk...", run.Output);
    }
}

public class StartChainTests
{
    [Fact]
    public void NewPlayerReachesFirstRaceIntroAndReturningPlayerTheTitleScreenThenTheMenu()
    {
        // With no save folder given, the run creates a new player, saved with 500 money.
        HostRun first = HostRun.Start("wait 8\nshow\n");
        Assert.Contains("scene: FirstRaceBossIntro", first.Output);
        Assert.Contains("<Money>500</Money>", first.SavedFile("player.xml"));

        string save = HostRun.PastFirstRace(new[] { "tiger" });

        HostRun back = HostRun.Start("wait 8\nshow DesktopController\nclick DesktopController/m_playAsGuestButton\nwait 2\nshow MainMenuController\nshow m_animalName\n", save);
        string[] shows = back.Output.Split("> show");
        Assert.Contains("m_playAsGuestButton", shows[1]);
        Assert.Contains("m_animalViewPrefab(Clone)", shows[2]);
        Assert.Contains("\"TIGER\"", shows[3]);
    }
}
