/*
 * Keeps which tutorial steps the player has completed, as a list read from and written to an XML
 * file. Load deserializes through XmlSerializer, whose attributes here and on TutorialStepXML map
 * the TutorialProgress root, the TutorialSteps wrapper and each TutorialStep's step_id and
 * was_completed attributes. Save writes that same shape by hand through XmlHelper, so the names in
 * both places must match for a saved file to load back.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRootAttribute("TutorialProgress")]
public class TutorialProgressXML
{
    [XmlArray("TutorialSteps"), XmlArrayItem("TutorialStep")]
    public List<TutorialStepXML> TutorialSteps { get; set; }

    public TutorialProgressXML()
    {
        TutorialSteps = new List<TutorialStepXML>();
    }

    /// <summary>
    /// Never null: a missing or unreadable file gives an empty list.
    /// </summary>
    public static TutorialProgressXML Load(string path)
    {
        TutorialProgressXML progress = new TutorialProgressXML();
        if (!File.Exists(path))
        {
            return progress;
        }

        StreamReader reader = new StreamReader(path);
        try
        {
            progress = (TutorialProgressXML)new XmlSerializer(typeof(TutorialProgressXML)).Deserialize(reader);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally
        {
            reader.Close();
        }
        return progress;
    }

    public static void Save(TutorialProgressXML progress, string path)
    {
        XmlHelper xmlHelper = new XmlHelper();
        xmlHelper.OpenElement("TutorialProgress");
        xmlHelper.OpenElement("TutorialSteps");
        foreach (TutorialStepXML step in progress.TutorialSteps)
        {
            // ToLower turns bool.ToString's "True"/"False" into "true"/"false", since
            // XmlSerializer reads xs:boolean and rejects the capitalized form.
            xmlHelper.CreateElement("TutorialStep", null, "step_id", step.StepId, "was_completed", step.WasCompleted.ToString().ToLower());
        }
        xmlHelper.CloseElement();
        xmlHelper.CloseElement();

        File.WriteAllText(path, xmlHelper.GetXmlCode());
    }
}
