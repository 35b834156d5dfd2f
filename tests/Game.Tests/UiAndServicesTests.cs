/*
 * Covers button behaviour and remote saving. A host run checks that Confirm closes the pet shop's
 * welcome popup, an in-process test checks that a disabled ButtonBehavior raises no Clicked event,
 * and two chained runs check the remote id kept in the store's parse.json.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ButtonTests
{
    [Fact]
    public void ClickOnAPopupsConfirmButtonClosesIt()
    {
        string save = HostRun.PastFirstRace(new string[0]);

        // With no animal yet, play leads to the pet shop and its welcome popup.
        HostRun run = HostRun.Start("wait 8\nclick DesktopController/m_playAsGuestButton\nwait 2\nshow PopupRoot\nclick Confirm\nwait 2\nshow PopupRoot\n", save);
        string[] shows = run.Output.Split("> show");
        Assert.Contains("\"WELCOME!\"", shows[1]);
        Assert.DoesNotContain("SingleOptionPopup", shows[2]);
    }
}

[Collection("Engine")]
public class DisabledButtonTests
{
    [Fact]
    public void DisabledButtonRaisesNothing()
    {
        var button = new GameObject("button", typeof(ButtonBehavior)).GetComponent<ButtonBehavior>();
        int clicks = 0;
        button.Clicked += sender => clicks++;
        button.SetEnabled(false);
        // The click is sent as the OnClick message; Clicked must fire only after SetEnabled(true),
        // giving a count of 0 and then 1.
        HostRuntime.SendMessage(button.gameObject, "OnClick");
        Assert.Equal(0, clicks);
        button.SetEnabled(true);
        HostRuntime.SendMessage(button.gameObject, "OnClick");
        Assert.Equal(1, clicks);
    }
}

public class RemoteSaveTests
{
    [Fact]
    public void FirstSaveGivesARemoteIdAndAnIdTheStoreLostIsReplaced()
    {
        HostRun first = HostRun.Start("wait 8\nsleep 1\n"); // real time for the store's threads
        string id = System.Text.RegularExpressions.Regex.Match(first.SavedFile("player.xml"), "<RemoteId>(\\w+)<").Groups[1].Value;
        // The captured remote id must be ten word characters long and must also appear in the
        // store file.
        Assert.Equal(10, id.Length);
        Assert.Contains(id, first.SavedFile("parse.json"));

        // Emptying parse.json leaves the saved id unknown to the store, so the next run must reset
        // it and save a different id.
        File.WriteAllText(Path.Combine(first.SaveDir, "parse.json"), "{}");
        HostRun second = HostRun.Start("wait 8\nsleep 1\n", first.SaveDir);
        Assert.Contains("Reseting player's remote id and saving...", second.Output);
        string newId = System.Text.RegularExpressions.Regex.Match(second.SavedFile("player.xml"), "<RemoteId>(\\w+)<").Groups[1].Value;
        Assert.NotEqual(id, newId);
        Assert.Contains(newId, second.SavedFile("parse.json"));
    }
}
