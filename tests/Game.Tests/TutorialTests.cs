// The rigid tutorial's last step through the host: with the run-for-gold and boss steps done, the main menu highlights
// the garage button and pressing it completes the step, which is saved.
using System.IO;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void UpgradeStepHighlightsTheGarageButtonAndPressingItCompletesAndSavesTheStep()
    {
        HostRun fresh = HostRun.Start("wait 8\n");
        string xml = fresh.SavedFile("player.xml").Replace("<IsFirstRaceCompleted>false", "<IsFirstRaceCompleted>true")
            .Replace("<Animals></Animals>", "<Animals><Animal><AnimalType>tiger</AnimalType><ColorOption>0</ColorOption>" +
                "<ActiveAttachment>v1</ActiveAttachment><DeliveryTime>0</DeliveryTime><TimeStamp>0</TimeStamp></Animal></Animals>")
            .Replace("<ActiveAnimalType></ActiveAnimalType>", "<ActiveAnimalType>tiger</ActiveAnimalType>");
        File.WriteAllText(Path.Combine(fresh.SaveDir, "player.xml"), xml);
        string steps = "";
        foreach (string id in new[] { "run_for_cash_menu", "run_for_cash_map", "run_for_cash_race", "boss_menu", "boss_map", "boss_race" })
        {
            steps += "<TutorialStep step_id=\"" + id + "\" was_completed=\"true\"></TutorialStep>";
        }
        File.WriteAllText(Path.Combine(fresh.SaveDir, "tutorialProgress.xml"), "<TutorialProgress><TutorialSteps>" + steps + "</TutorialSteps></TutorialProgress>");

        HostRun run = HostRun.Start("wait 8\nclick DesktopController/m_playAsGuestButton\nsend MainController/m_mainPanel AnimationEvent_OnAnimationFinished\n" +
            "wait 2\nshow SelectiveScreenLock\nclick EvolveButton\nwait 2\n", fresh.SaveDir);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("EvolveButton", shows[1]);
        Assert.Contains("\"Upgrade your animal\"", shows[1]);
        Assert.Contains("UpgradeTutorial Step=Upgrade Substep=Upgrade tutorial finished", shows[1]);
        Assert.Contains("Event logged: EnterUpgrade", shows[1]); // the garage opened
        Assert.Contains("step_id=\"animal_upgrade\" was_completed=\"true\"", run.SavedFile("tutorialProgress.xml"));
    }
}
