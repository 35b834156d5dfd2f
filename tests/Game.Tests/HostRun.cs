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

