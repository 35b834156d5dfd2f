// The host: plays the Unity player's part for the game's scripts. It registers a builder for each scene
// (Scenes.cs), loads SplashScreen, runs frames at a fixed step and reads commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One simulated frame lasts 0.02 s, so one second of game time is 50 frames. Wait, sleep and
    /// the final quit step all use this value.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static int Main(string[] args)
    {
        // Both the default for new threads and the current thread use the invariant culture, so
        // numbers such as "1.5" parse and print the same on any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.RegisterAll();
        // The first command-line argument, if given, names the starting scene instead of
        // SplashScreen.
        HostRuntime.Start(args.Length > 0 ? args[0] : "SplashScreen");
        // One frame runs before any command is read, so the first scene is built and started.
        RunFrames(1);
        string line;
        // The loop ends on a quit request, at the end of input, or when Execute returns false.
        while (!HostRuntime.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed before its output, so the transcript shows which command
            // caused what.
            Console.WriteLine("> " + line);
            try
            {
                if (!Execute(line)) break;
            }
            catch (Exception e)
            {
                // A bad argument or a failed lookup is reported, and the loop goes on to the next
                // line.
                Console.WriteLine("Host error: " + e.Message);
            }
        }
        if (HostRuntime.QuitRequested)
        {
            HostRuntime.Step(FrameTime); // the frame a command's quit came in ends: OnApplicationQuit reaches the scripts
            Console.WriteLine("Application quit.");
        }
        return 0;
    }

    public static void RunFrames(int count)
    {
        // This stops early once a frame requests quit, so no frames run after it.
        for (int i = 0; i < count && !HostRuntime.QuitRequested; i++)
        {
            HostRuntime.Step(FrameTime);
        }
    }

    public static void Wait(float seconds)
    {
        // The frame count is seconds / FrameTime, rounded to even and at least 1. For example,
        // 0.05 s gives 2.5, which rounds to 2 frames, and 0.01 s gives 0.5, which rounds to 0 and
        // is raised to 1.
        RunFrames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));
    }

    /// <summary>Runs one command line; false ends the run.</summary>
    public static bool Execute(string line)
    {
        // The line splits into a command word and the untrimmed rest. Main only passes non-empty
        // trimmed lines.
        string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0].ToLowerInvariant();
        string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (command)
        {
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "sleep":
                // Lets real time pass (for the game's DateTime-based timers) while frames run.
                DateTime until = DateTime.Now.AddSeconds(double.Parse(rest, CultureInfo.InvariantCulture));
                while (DateTime.Now < until && !HostRuntime.QuitRequested)
                {
                    RunFrames(1);
                    // Each frame is followed by about 20 ms of real sleep, so frames and
                    // wall-clock time advance together.
                    Thread.Sleep((int)(FrameTime * 1000));
                }
                break;
            case "click":
                Message(rest, "OnClick");
                break;
            case "press":
                Message(rest, "OnPress", true);
                break;
            case "release":
                Message(rest, "OnPress", false);
                break;
            case "key":
                // Key names match KeyCode members, ignoring case.
                HostRuntime.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                RunFrames(1);
                break;
            case "mouse":
                string[] m = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var position = new Vector3(float.Parse(m[1], CultureInfo.InvariantCulture), float.Parse(m[2], CultureInfo.InvariantCulture), 0f);
                // "down" presses, "up" releases, and any other first word only moves the mouse.
                // For example, "mouse down 100 200" presses at (100, 200).
                HostRuntime.SetMouse(position, m[0] == "down" ? true : m[0] == "up" ? (bool?)false : null);
                RunFrames(1);
                break;
            case "send":
                string[] s = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                // The optional third word becomes the single message argument.
                object[] sendArgs = s.Length > 2 ? new object[] { ParseArgument(s[2]) } : new object[0];
                Message(s[0], s[1], sendArgs);
                break;
            case "load":
                Application.LoadLevel(rest);
                RunFrames(1);
                break;
            case "pause":
                // Pausing runs no frame, while resuming runs one so the scripts react.
                HostRuntime.ApplicationPause(true);
                break;
            case "resume":
                HostRuntime.ApplicationPause(false);
                RunFrames(1);
                break;
            case "show":
                Show.Print(rest, Console.Out);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        return true;
    }

    private static object ParseArgument(string text)
    {
        int i;
        // For example, "5" becomes the int 5, while "5.0" or "abc" stays a string.
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        return text;
    }

    private static void Message(string name, string method, params object[] args)
    {
        GameObject target = Show.Find(name);
        // Only clicks fall back to a GUI button.
        if (target == null && method == "OnClick")
        {
            // No object of that name: a GUI button of that text, pressed in the next frame's OnGUI.
            HostRuntime.GUIClick = name;
            RunFrames(1);
            // If GUIClick is still set after the frame, no OnGUI button took the click.
            if (HostRuntime.GUIClick != null)
            {
                Console.WriteLine("No active object or GUI button '" + name + "'");
            }
            // GUIClick is cleared in both cases, so a later frame cannot press the button.
            HostRuntime.GUIClick = null;
            return;
        }
        if (target == null)
        {
            Console.WriteLine("No active object '" + name + "'");
            return;
        }
        HostRuntime.SendMessage(target, method, args);
        // One frame runs after the message, so its effects show in later commands.
        RunFrames(1);
    }
}
