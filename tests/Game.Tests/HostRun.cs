// Runs the game through the host, as a player does: a script of host commands on standard input, a save folder
// of its own, and what the game printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public sealed class HostRun
{
    public string SaveDir { get; private set; }
    public string Output { get; private set; }

    public static string RepoRoot
    {
        get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..")); }
    }

    private static string SourceFile([CallerFilePath] string path = null)
    {
        return path;
    }

    public static string NewSaveDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Runs the host on the script; a save folder given keeps the state of an earlier run. A working folder given (with a
    /// Resources folder of its own) takes the files tools write to "./" and the Resources the game loads.
    /// </summary>
    public static HostRun Start(string script, string saveDir = null, string workDir = null)
    {
        var run = new HostRun { SaveDir = saveDir ?? NewSaveDir() };
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = workDir ?? RepoRoot,
        };
        info.Environment["GAME_SAVE_DIR"] = run.SaveDir;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            run.Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
        }
        return run;
    }

    public string SavedFile(string name)
    {
        return File.ReadAllText(Path.Combine(SaveDir, name));
    }

    /// <summary>The forced tutorial's steps and the map's two later ones.</summary>
    public static readonly string[] TutorialSteps =
    {
        "run_for_cash_menu", "run_for_cash_map", "run_for_cash_race", "boss_menu", "boss_map", "boss_race", "daily", "tournament",
    };

    /// <summary>
    /// A new player's save folder (from a first run), marked past the first race and owning the animals given, the first
    /// one active; edit changes player.xml further.
    /// </summary>
    public static string PastFirstRace(string[] animals, Func<string, string> edit = null)
    {
        HostRun fresh = Start("wait 10\n");
        string owned = "";
        foreach (string animal in animals)
        {
            owned += "<Animal><AnimalType>" + animal + "</AnimalType><ColorOption>0</ColorOption><ActiveAttachment>v1</ActiveAttachment>"
                + "<DeliveryTime>0</DeliveryTime><TimeStamp>0</TimeStamp><AvailableAttachments><Attachment name=\"v1\"></Attachment>"
                + "</AvailableAttachments><Upgrades></Upgrades></Animal>";
        }
        string xml = fresh.SavedFile("player.xml").Replace("<IsFirstRaceCompleted>false", "<IsFirstRaceCompleted>true")
            .Replace("<Animals></Animals>", "<Animals>" + owned + "</Animals>");
        if (animals.Length > 0)
        {
            xml = xml.Replace("<ActiveAnimalType></ActiveAnimalType>", "<ActiveAnimalType>" + animals[0] + "</ActiveAnimalType>");
        }
        File.WriteAllText(Path.Combine(fresh.SaveDir, "player.xml"), edit == null ? xml : edit(xml));
        return fresh.SaveDir;
    }

    /// <summary>Marks these tutorial steps completed in the save's tutorialProgress.xml.</summary>
    public static void CompleteTutorialSteps(string saveDir, params string[] steps)
    {
        string xml = "";
        foreach (string id in steps)
        {
            xml += "<TutorialStep step_id=\"" + id + "\" was_completed=\"true\"></TutorialStep>";
        }
        File.WriteAllText(Path.Combine(saveDir, "tutorialProgress.xml"), "<TutorialProgress><TutorialSteps>" + xml + "</TutorialSteps></TutorialProgress>");
    }
}

/// <summary>In-process tests that use the engine stand-in share its static state: they run one at a time.</summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
    /// <summary>The save folder (persistentDataPath) of the in-process engine, set before its first use.</summary>
    public static readonly string SaveDir = SetSaveDir();

    private static string SetSaveDir()
    {
        string dir = HostRun.NewSaveDir();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
        HostRuntime.ResourcesRoot = Path.Combine(HostRun.RepoRoot, "Resources");
        return Application.persistentDataPath;
    }
}

