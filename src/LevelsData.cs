/*
 * Maps a levels XML file through XmlSerializer attributes: the root carries a version attribute
 * and nested Tier, Event and Param types.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRoot("Levels")]
public class LevelsData
{
	public class Tier
	{
		[XmlAttribute("name")]public string Name;
		[XmlAttribute("type")]public string Type;
		[XmlAttribute("level")]public int Level;
		[XmlArray] public List<Event> Events;		
	}
	public class Event
	{
		[XmlAttribute("type")]public string Type;
		[XmlAttribute("name")]public string Name;
		[XmlArray] public List<Param> Params;		
	}
	public class Param
	{
		[XmlAttribute("type")]public string Type;
		/// <summary>
		/// The XML value attribute is read into the field named Name.
		/// </summary>
		[XmlAttribute("value")]public string Name;
	}	
	
	[XmlAttribute("version")]public int Version;
}
