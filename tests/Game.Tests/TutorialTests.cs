// The rigid tutorial's last step through the host: with the run-for-gold and boss steps done, the main menu highlights
// the garage button and pressing it completes the step, which is saved.
using System.IO;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void UpgradeStepHighlightsTheGarageButtonAndPressingItCompletesAndSavesTheStep()
    {
        string save = HostRun.PastFirstRace(new[] { "tiger" });
        HostRun.CompleteTutorialSteps(save, "run_for_cash_menu", "run_for_cash_map", "run_for_cash_race", "boss_menu", "boss_map", "boss_race");

        HostRun run = HostRun.Start("wait 8\nclick DesktopController/m_playAsGuestButton\nsend MainController/m_mainPanel AnimationEvent_OnAnimationFinished\n" +
            "wait 2\nshow SelectiveScreenLock\nclick EvolveButton\nwait 2\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("EvolveButton", shows[1]);
        Assert.Contains("\"Upgrade your animal\"", shows[1]);
        Assert.Contains("UpgradeTutorial Step=Upgrade Substep=Upgrade tutorial finished", shows[1]);
        Assert.Contains("Event logged: EnterUpgrade", shows[1]); // the garage opened
        Assert.Contains("step_id=\"animal_upgrade\" was_completed=\"true\"", run.SavedFile("tutorialProgress.xml"));
    }
}
