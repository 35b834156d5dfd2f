/*
 * Tests two XML storage layers. The repository's settings file is loaded by draining its
 * coroutine, then checked field by field, with colours and float lists converted back to strings.
 * A player save written by a hosted run is loaded, saved again and compared byte for byte with the
 * original.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
    [Fact]
    public void GlobalSettingsXmlLoadsIntoTypedSettingsWithColoursAndFloatListsRoundTripping()
    {
        var storage = new GameObject("settings", typeof(GlobalSettingsStorageXML)).GetComponent<GlobalSettingsStorageXML>();
        IEnumerator load = storage.Load(Path.Combine(HostRun.RepoRoot, "Resources", "GlobalSettings.xml"));
        // MoveNext is pumped until it returns false, so the whole load finishes on this thread
        // before the asserts.
        while (load.MoveNext()) { }

        Assert.False(storage.IsFaulted);
        GlobalSettingsData data = storage.GlobalSettingsData;
        Assert.Equal("tiger", data.Animals[0].Type);
        Color preview = data.Animals[0].ColorOptions[0].PreviewColor;
        Assert.Equal("1,0.6,0.1,1", Utils.Color2String(preview));
        Assert.Equal(new Color(0.6f, 0.8f, 0.3f, 1f), data.DefaultFartColor[0]);
        float[] gears = data.Tiers[0].Events[0].Opponents[0].Ai.GearProbability;
        Assert.Equal(new[] { 0.5f, 0.3f, 0.2f }, gears);
        Assert.Equal("0.5,0.3,0.2", Utils.FloatArrayToString(gears));
    }

    [Fact]
    public void PlayerSavedByTheGameLoadsBackEqual()
    {
        HostRun run = HostRun.Start("wait 8\n");
        string saved = run.SavedFile("player.xml");
        string copy = Path.Combine(EngineCollection.SaveDir, "player.xml");
        File.WriteAllText(copy, saved);
        PlayerData loaded = new XmlPlayerDataStorage().Load();
        // Removing the copy makes the comparison read only what Save writes.
        File.Delete(copy);
        new XmlPlayerDataStorage().Save(loaded);
        Assert.Equal(saved, File.ReadAllText(copy));
    }
}
