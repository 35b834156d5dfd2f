using Xunit;

public class StartTests
{
    [Fact]
    public void SplashScreenAdvancesOnTimeoutThenLoadsPsdkInitialization()
    {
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
