/*
 * Persisted completion flag for the race tutorial. Load deserializes it with XmlSerializer, or
 * falls back to defaults when the file is missing or unreadable. Save writes the same element and
 * attribute shape by hand through XmlHelper.
 */
using System.Xml.Serialization;
using System;
using System.IO;
using UnityEngine;

[XmlRootAttribute("RaceTutorial")]
public class RaceTutorialXML 
{
	[XmlElementAttribute("Progress")]
	public ProgressXML Progress { get; set; }

	public static RaceTutorialXML Load(string path)
    {
		RaceTutorialXML tutorial = null;
		if (!File.Exists(path))
		{
			tutorial = new RaceTutorialXML();
			tutorial.LoadDefaults();
			return tutorial;
		}
		
        StreamReader reader = new StreamReader(path);
        XmlSerializer serializer = new XmlSerializer(typeof(RaceTutorialXML));
        try
        {
            // Any parse error is logged and replaced by defaults, so a corrupt file resets
            // progress to not completed.
            tutorial = (RaceTutorialXML)serializer.Deserialize(reader);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            tutorial = new RaceTutorialXML();
            tutorial.LoadDefaults();
        }
        finally
        {
            reader.Close();
        }
        return tutorial;
    }

    public void LoadDefaults()
	{
		Progress = new ProgressXML();
		Progress.IsCompleted = false;
	}
		
	public void Save(string path)
	{
		XmlHelper xmlHelper = new XmlHelper();
		xmlHelper.OpenElement("RaceTutorial");
		// ToLower turns "True" into "true", the form XmlSerializer reads back for the bool
		// is_completed attribute.
		xmlHelper.CreateElement("Progress", null, new string[]{"is_completed", this.Progress.IsCompleted.ToString().ToLower()});
		xmlHelper.CloseElement();
		
		File.WriteAllText(path, xmlHelper.GetXmlCode());
	}
	
	public class ProgressXML
	{
        [XmlAttribute("is_completed")]
		public bool IsCompleted { get; set; } 
	}
}
