/*
 * One tutorial step's id and completion flag, both XML attributes.
 */
using System.Xml.Serialization;

public class TutorialStepXML
{
    [XmlAttribute("step_id")]
    public string StepId { get; set; }

    [XmlAttribute("was_completed")]
    public bool WasCompleted { get; set; }
}
