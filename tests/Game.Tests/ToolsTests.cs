/*
 * Runs the game's developer scenes in host runs and checks what they write: the HSL texture
 * converter, the speed tweak, the Google GPGS test GUI, the balance simulation batch and the debug
 * screen. Scenes that read Resources get a fresh temporary working folder holding a full copy of
 * the game's Resources, so a test can overwrite one file, such as Balance.xml or a texture,
 * without touching the repository. RunBatch writes SmallBalance with its WORST placeholder
 * replaced by the target time, loads the batch scene and presses Calc.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// With WORST set to 14, the batch is expected to write two rows, near 14 and near 13,
    /// following time_decrement 1 and number_of_decrements 2.
    /// </summary>
    private const string SmallBalance = @"<BalanceTool>
  <TrackLength>190</TrackLength>
  <Obstacles><Obstacle location=""0.5"" accuracy=""1, 0""/></Obstacles>
  <StartRaceBonuses><StartRaceBonus fail_min=""-1"" fail_max=""1"" start_speed=""20"" end_speed=""12"" distance=""10""/></StartRaceBonuses>
  <ObstacleSettings><SlowdownBad>0.5</SlowdownBad><SlowdownGood>0.85</SlowdownGood><SlowdownPerfect>1</SlowdownPerfect>
    <BoostSlowdownBad>0.7</BoostSlowdownBad><BoostSlowdownGood>0.95</BoostSlowdownGood><BoostSlowdownPerfect>1</BoostSlowdownPerfect></ObstacleSettings>
  <DNA acc_param=""0.1"" speed_param=""26"" boost_time=""2.2"" boost_acc_bonus=""1.9"" boost_speed_bonus=""1.08""/>
  <LimitsMin acc_param=""0.05"" speed_param=""15"" boost_time=""1"" boost_acc_bonus=""1"" boost_speed_bonus=""1""/>
  <LimitsMax acc_param=""0.2"" speed_param=""40"" boost_time=""4"" boost_acc_bonus=""3"" boost_speed_bonus=""1.3""/>
  <Steer start_time=""0"" boost_location=""0.39""/>
  <Settings worst_time=""WORST"" time_decrement=""1"" number_of_decrements=""2""/>
</BalanceTool>";

    /// <summary>
    /// Runs the batch from its Calc button in a working folder of its own (the tool writes ./RzygiBalansa.txt) whose
    /// Resources are the game's with the small balance file.
    /// </summary>
    private static HostRun RunBatch(float worstTime, out string workDir)
    {
        workDir = WorkDirWithResources();
        File.WriteAllText(Path.Combine(workDir, "Resources", "BalanceTool", "Balance.xml"),
            SmallBalance.Replace("WORST", worstTime.ToString(CultureInfo.InvariantCulture)));
        // No save folder is given; the run works in workDir, where the tool writes its table, and
        // the wait of 10 lets start-up finish before load switches scenes.
        return HostRun.Start("wait 10\nload SimulationBatchScene\nwait 0.5\nclick m_calcButton\nshow m_log\n", null, workDir);
    }

    /// <summary>A working folder of its own with a copy of the game's Resources.</summary>
    private static string WorkDirWithResources()
    {
        // A hyphen-free GUID makes the folder name unique for each call, so tests never share
        // files.
        string workDir = Path.Combine(Path.GetTempPath(), "game-tools-" + Guid.NewGuid().ToString("N"));
        string resources = Path.Combine(HostRun.RepoRoot, "Resources");
        foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
        {
            // GetRelativePath keeps the subfolder layout inside the copy's Resources.
            string copy = Path.Combine(workDir, "Resources", Path.GetRelativePath(resources, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return workDir;
    }

    [Fact]
    public void HslTextureConverterWritesTheHueSaturationAndLightnessOfTheLoadedTexturesPixels()
    {
        string workDir = WorkDirWithResources();
        var red = new Texture2D(1, 1);
        red.SetPixel(0, 0, Color.red);
        // Replaces the tiger0 texture with one pure red pixel, whose hue, saturation and lightness
        // are known.
        File.WriteAllBytes(Path.Combine(workDir, "Resources", "AnimalTextures", "tiger0.png"), red.EncodeToPNG());
        HostRun run = HostRun.Start("wait 10\nload HSLTextureConverter\nwait 1\n", null, workDir);
        var converted = new Texture2D(1, 1);
        // The converted texture is read from the run's save folder, not from the working folder.
        converted.LoadImage(File.ReadAllBytes(Path.Combine(run.SaveDir, "tiger0.png")));
        // hue 0 in red and green, saturation 1 in blue, lightness 0.5 in alpha
        Color32 pixel = converted.GetPixels32()[0];
        // Lightness 0.5 becomes 0.5 × 255 = 127.5 in the byte channel and is stored as 127.
        Assert.Equal(new[] { 0, 0, 255, 127 }, new int[] { pixel.r, pixel.g, pixel.b, pixel.a });
        Directory.Delete(workDir, true);
    }

    [Fact]
    public void SpeedTweakSavesTheSelectedAnimalsLoadedSpeeds()
    {
        string save = HostRun.NewSaveDir();
        // Each line holds an animal name followed by six numbers; F5 must write the loaded values
        // back unchanged.
        File.WriteAllText(Path.Combine(save, "animal_speed.txt"), "tiger 2 3 9 5 11 6\n");
        HostRun run = HostRun.Start("wait 10\nload SpeedTweak\nwait 1\nkey F5\n", save);
        Assert.Contains("tiger 2 3 9 5 11 6\n", run.SavedFile("animal_speed.txt"));
    }

    [Fact]
    public void GoogleGpgsTestsGuiButtonsSignInSubmitAScoreAndShowItOnItsLeaderboard()
    {
        HostRun run = HostRun.Start("wait 10\nload GoogleGPGSTest\nwait 1\nclick Login\nwait 1\nclick Submit Score\nwait 1\n" +
            "click Show All Leaderboards\n");
        Assert.Contains("OnUserLoggedIn", run.Output);
        Assert.Contains("OnScoreSubmitted", run.Output);
        // The score of 100 from the test GUI must be listed under its leaderboard id with the
        // local user name, looking only after the show-all click.
        Assert.Contains("[GoogleGPGS]   your_leaderboard_id\n[GoogleGPGS]     1. " + Environment.UserName + " 100",
            run.Output.Split("> click Show All Leaderboards")[1]);
    }

    [Fact]
    public void SimulationBatchBisectsTheDnaToEachTargetTimeAndWritesItsTable()
    {
        string workDir;
        HostRun run = RunBatch(14f, out workDir);
        Assert.Contains("\"Pomyslnie zakonczono symulacje\\n\"", run.Output);
        // Skip(1) drops the header line, and the first tab-separated column of each row is the
        // time reached.
        string[] rows = File.ReadAllLines(Path.Combine(workDir, "RzygiBalansa.txt")).Skip(1).ToArray();
        Assert.Equal(2, rows.Length);
        float[] times = rows.Select(r => float.Parse(r.Split('\t')[0], CultureInfo.InvariantCulture)).ToArray();
        // The assertions allow 0.05 s on either side of the targets 14 and 13.
        Assert.InRange(times[0], 13.95f, 14.05f);
        Assert.InRange(times[1], 12.95f, 13.05f);
        Directory.Delete(workDir, true);
    }

    [Fact]
    public void SimulationBatchReportsCannotFindBoundsForTimesNoEngineWithinTheLimitsReaches()
    {
        string workDir;
        // A worst time of 4 lies beyond what the DNA limits can reach, so the batch reports the
        // bounds error and writes no table.
        HostRun run = RunBatch(4f, out workDir);
        Assert.Contains("\"Nie mozna ustalic granic dla przedzialu czasu (2, 4)\\n\"", run.Output);
        Assert.False(File.Exists(Path.Combine(workDir, "RzygiBalansa.txt")));
        Directory.Delete(workDir, true);
    }

    [Fact]
    public void DebugScreenResetFirstWipesThePlayerThenMovesToTheTutorialStage()
    {
        // Unlocks the animals and adds money, then presses reset once; the second press, after the
        // dump, performs the next stage.
        HostRun run = HostRun.Start("wait 10\nload DebugScreenController\nwait 0.5\nclick m_unlockAnimals\nclick m_money\n"
            + "click m_resetPlayerProgress\nshow DebugScreenController\nclick m_resetPlayerProgress\nshow m_resetPlayerProgress\n");
        string[] shows = run.Output.Split("> show");
        // The first press reports "Reset!" and relabels the button to reset tutorial progress;
        // shows[2] shows the second press relabelling it to replay the race tutorial.
        Assert.Contains("m_sendStatusLabel  \"Reset!\"", shows[1]);
        Assert.Contains("Label  \"Reset tutorial progress\"", shows[1]);
        Assert.Contains("Label  \"Replay race tutorial\"", shows[2]);
        string player = run.SavedFile("player.xml");
        // After the reset, the player is back to 500 money, 10 diamonds and no animal, despite the
        // earlier unlock and money clicks.
        Assert.Contains("<Money>500</Money>", player);
        Assert.Contains("<Diamonds>10</Diamonds>", player);
        Assert.DoesNotContain("<AnimalType>", player);
    }
}
