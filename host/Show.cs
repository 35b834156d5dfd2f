// The host's view of the running scene: finds active objects by name or path, and prints them with what their
// labels, sprites and textures show.
using System.IO;
using System.Linq;
using UnityEngine;

public static class Show
{
    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The active object with that name, or whose path ends with that path; the newest one wins, or with
    /// "NAME#N" the N-th (from 0, oldest first), for copies of one prefab.</summary>
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#'), index;
        if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out index)) index = -1;
        else name = name.Substring(0, hash);
        var matches = HostRuntime.AllObjects
            .Where(o => o != null && o.activeInHierarchy && (o.name == name || PathOf(o.transform).EndsWith("/" + name) || PathOf(o.transform) == name))
            .ToList();
        return index < 0 ? matches.LastOrDefault() : matches.ElementAtOrDefault(index);
    }

    public static void Print(string name, TextWriter output)
    {
        if (string.IsNullOrEmpty(name))
        {
            output.WriteLine("scene: " + HostRuntime.LoadedScene);
            foreach (GameObject root in HostRuntime.AllObjects.Where(o => o != null && o.transform.parent == null && o.activeInHierarchy).ToList())
            {
                Print(root.transform, 0, output);
            }
            return;
        }
        GameObject target = Find(name);
        if (target == null)
        {
            output.WriteLine("No active object '" + name + "'");
            return;
        }
        Print(target.transform, 0, output);
    }

    private static void Print(Transform t, int depth, TextWriter output)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + t.name;
        var label = t.GetComponents<UILabel>().FirstOrDefault();
        if (label != null && !string.IsNullOrEmpty(label.text)) line += "  \"" + label.text.Replace("\n", "\\n") + "\"";
        var sprite = t.GetComponents<UISprite>().FirstOrDefault();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) line += "  [sprite " + sprite.spriteName + "]";
        var texture = t.GetComponents<UITexture>().FirstOrDefault();
        if (texture != null && texture.mainTexture != null) line += "  [texture " + texture.mainTexture.name + "]";
        var camera = t.GetComponents<Camera>().FirstOrDefault();
        if (camera != null && !camera.enabled) line += "  [camera off]";
        output.WriteLine(line);
        foreach (Transform child in t)
        {
            Print(child, depth + 1, output);
        }
    }
}
