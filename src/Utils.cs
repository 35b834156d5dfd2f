using System;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Utils
{
    /// <summary>
    /// Acceleration that takes speed v0 to v1 over the distance: a = (v1² - v0²) / (2d).
    /// </summary>
    public static float CalcAcceleration(float v0, float v1, float distance)
    {
        return (v1 * v1 - v0 * v0) / (2f * distance);
    }

    public static float CalcTimeOnDistance(float speed, float distance)
    {
        return distance / speed;
    }

    /// <summary>
    /// The horizontal unit vector at a right angle to dir, on its right side (forward gives right).
    /// </summary>
    public static Vector3 GetPerpVectorOnAxisY(Vector3 dir)
    {
        return new Vector3(dir.z, 0f, -dir.x).normalized;
    }

    /// <summary>
    /// Picks an index with chance proportional to its weight; the weights need not add up to 1.
    /// </summary>
    public static int GetRandomIndex(float[] probabilities)
    {
        float sum = 0f;
        foreach (float probability in probabilities)
        {
            sum += probability;
        }
        float value = Random.value * sum;
        for (int i = 0; i < probabilities.Length; i++)
        {
            value -= probabilities[i];
            if (value < 0f)
            {
                return i;
            }
        }
        return probabilities.Length - 1;
    }

    /// <summary>
    /// Groups the digits of the whole part in threes: "1234567.5" gives "1,234,567.5", "" stays "".
    /// </summary>
    public static string FormatCurrency(string value)
    {
        int end = value.IndexOf('.');
        if (end < 0)
        {
            end = value.Length;
        }
        int start = value.StartsWith("-") ? 1 : 0;
        for (int i = end - 3; i > start; i -= 3)
        {
            value = value.Insert(i, ",");
        }
        return value;
    }

    /// <summary>
    /// The version attribute of the root element.
    /// </summary>
    public static int GetXmlVersion(string xml)
    {
        using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
        {
            reader.MoveToContent();
            return int.Parse(reader.GetAttribute("version"), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// "r,g,b,a" with invariant floats 0..1, e.g. "1,0.5,0,1".
    /// </summary>
    public static Color String2Color(string text)
    {
        float[] values = ParseFloatArray(text);
        return new Color(values[0], values[1], values[2], values[3]);
    }

    public static string Color2String(Color color)
    {
        return FloatArrayToString(new float[] { color.r, color.g, color.b, color.a });
    }

    /// <summary>
    /// Comma-separated invariant floats, e.g. "0.5,0.3,0.2"; "" gives an empty array.
    /// </summary>
    public static float[] ParseFloatArray(string text)
    {
        string[] parts = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
        }
        return values;
    }

    public static string FloatArrayToString(float[] values)
    {
        string[] parts = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
        }
        return string.Join(",", parts);
    }

    public static Texture2D CopyTexture(Texture2D source)
    {
        Texture2D copy = new Texture2D(source.width, source.height);
        copy.SetPixels(source.GetPixels());
        copy.Apply();
        return copy;
    }

    /// <summary>
    /// The SceneType named like the loaded scene, ignoring case ("ladder" gives Ladder), else None.
    /// </summary>
    public static SceneType GetCurrentSceneType()
    {
        SceneType type;
        if (Enum.TryParse(Application.loadedLevelName, true, out type))
        {
            return type;
        }
        return SceneType.None;
    }
}
