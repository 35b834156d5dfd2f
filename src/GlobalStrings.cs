/*
 * Loads localized strings once from the GlobalStrings XML resource into a dictionary and serves
 * them by key. Awake keeps a single persistent instance, deserializes the asset, then builds the
 * dictionary. While building, it flattens accented letters and turns the 8=> marker into a
 * newline. After each level load, every UILabel whose text starts with '#' is replaced with the
 * first string stored under the rest of its text.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GlobalStrings : MonoBehaviour
{
    private static GlobalStrings m_instance;

    #region Instance

    public static GlobalStrings Instance
    {
        get { return m_instance; }
    }

    #endregion

    private bool m_isFaulted;
    private GlobalStringsXML m_data;
    private Dictionary<string, List<string>> m_dictOfStrings; //each key == list of bindings (first binding is required)

    public Dictionary<string, List<string>> DictOfStrings
    {
        get { return m_dictOfStrings; }
    }

    #region MonoBehaviour Methods

    private void OnLevelWasLoaded(int level)
    {
        FillLabels();
    }

    /// <summary>
    /// Ordinal substring match over the keys that returns each matching entry's whole list. An
    /// empty keyPart matches every key.
    /// </summary>
    public List<List<string>> GetStringsByKeyPart(string keyPart)
    {
        List<List<string>> foundKeys = new List<List<string>>();

        foreach (string key in DictOfStrings.Keys)
        {
            if (key.Contains(keyPart))
            {
                foundKeys.Add(DictOfStrings[key]);
            }
        }

        return foundKeys;
    }


    void Awake()
    {
        // Marks the object persistent before the duplicate check. A second instance destroys its
        // own object and throws, so the first stays as Instance.
        DontDestroyOnLoad(this);

        if (m_instance != null)
        {
            Destroy(gameObject);
            throw new UnityException("GlobalStrings.Awake() is called second time");
        }
        m_instance = this;

        TextAsset textAsset = (TextAsset) Resources.Load("GlobalStrings");
        Load(textAsset);
        BuildDictionary();
    }

    #endregion

    public void FillLabels()
    {
        //iterate through all UILabels
        Object[] labels = Resources.FindObjectsOfTypeAll(typeof(UILabel));

        // FindObjectsOfTypeAll also returns inactive labels, so hidden labels are translated too.
        foreach (UILabel l in labels)
        {
            if (l.text != string.Empty && l.text[0] == '#')
            {
                l.text = GetString(l.text);
            }
        }
    }

    public string GetString(string pattern)
    {
        // For example, "#boss-tutorial-mapTitle" looks up boss-tutorial-mapTitle. A key not in the
        // dictionary throws KeyNotFoundException.
        string key = pattern.Substring(1); //remove '#'
        return DictOfStrings[key][0];
    }

    #region Private Methods

    private void BuildDictionary()
    {
        // If Load failed, m_data is null and the dictionary stays empty, so every later GetString
        // throws.
        m_dictOfStrings = new Dictionary<string, List<string>>();

        if (m_data == null)
        {
            return;
        }

        foreach (GlobalStringsXML.Text textXML in m_data.texts)
        {
            //remove polish chars
            string text = ReplacePolishChars(textXML.text);

            List<string> stringsList = new List<string>();
            //add the first binding (format it before adding)
            string firstBinding = FormatString(text);
            stringsList.Add(firstBinding);

            //check if it's a long text
            if (textXML.text2 != string.Empty)
            {
                // Only entries with a non-empty text2 attribute get a second list item, because
                // text2 defaults to an empty string.
                stringsList.Add(FormatString(ReplacePolishChars(textXML.text2)));
            }
            
            // A duplicate id makes Add throw ArgumentException.
            m_dictOfStrings.Add(textXML.id, stringsList);
        }
    }

    #endregion

    #region Load

    private void Load(TextAsset textAsset)
    {
        GlobalStringsXML result = null;

        // Any exception or a null result sets m_isFaulted and leaves m_data unassigned.
        if (!m_isFaulted)
        {
            StringReader reader = new StringReader(textAsset.text);
            XmlSerializer serializer = new XmlSerializer(typeof(GlobalStringsXML));

            try
            {
                result = (GlobalStringsXML) serializer.Deserialize(reader);
            }
            catch (System.Exception e)
            {
                m_isFaulted = true;
                Debug.LogError(e.ToString());
            }

            if (result == null)
            {
                m_isFaulted = true;
                Debug.LogError("Couldn't deserialize Global Strings");
            }
        }

        if (!m_isFaulted)
        {
            m_data = result;
        }
    }

    #endregion

    /// <summary>
    /// replaces the new line pattern with a new line character
    /// </summary>
    /// <returns>
    /// The string.
    /// </returns>
    /// <param name='text'>
    /// Text.
    /// </param>
    string FormatString(string text)
    {
        //new line replace
        text = text.Replace("8=>", "\n");

        return text;
    }

    #region Private Methods

    private string ReplacePolishChars(string text)
    {
        // Maps each listed accented letter to its plain ASCII letter; for example, ż and ź both
        // become z.
        text = text.Replace("ą", "a");
        text = text.Replace('Ą', 'A');
        text = text.Replace('ć', 'c');
        text = text.Replace('Ć', 'C');
        text = text.Replace('ę', 'e');
        text = text.Replace('Ę', 'E');
        text = text.Replace('ł', 'l');
        text = text.Replace('Ł', 'L');
        text = text.Replace('ń', 'n');
        text = text.Replace('Ń', 'N');
        text = text.Replace('ó', 'o');
        text = text.Replace('Ó', 'O');
        text = text.Replace('ś', 's');
        text = text.Replace('Ś', 'S');
        text = text.Replace('ż', 'z');
        text = text.Replace('Ż', 'Z');
        text = text.Replace('ź', 'z');
        text = text.Replace('Ź', 'Z');

        return text;
    }

    #endregion
}
