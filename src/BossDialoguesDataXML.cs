/*
 * Gives the boss dialogue structure concrete classes that XmlSerializer reads and writes: a
 * BossDialogues root with a version attribute, tiers with a tier attribute, and message text held
 * in attributes. Constructors create empty lists, so a list whose element is missing from the XML
 * stays empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute("BossDialogues")]
public class BossDialoguesDataXML
{
	public BossDialoguesDataXML ()
	{
		Tiers = new List<Bosses>();
	}
	
	[XmlArray("Tiers")]	
	public List<Bosses> Tiers { get; set; }	
	
	[XmlAttribute("version")]	
	public int Version { get; set; }	

	public class Bosses
	{
		public Bosses()
		{
			MiniBosses = new List<MiniBoss>();
		}

		[XmlAttribute("tier")]		
		public int Tier { get; set; }		
		
		[XmlArray("MiniBosses")]		
		public List<MiniBoss> MiniBosses { get; set; }		
		
		/// <summary>
		/// MainBoss is not created in the constructor, so it stays null unless the XML supplies it.
		/// </summary>
		[XmlElement("MainBoss")]		
		public Boss MainBoss { get; set; }		
	}	

	public class MiniBoss
	{
		public MiniBoss()
		{
			Introduction = new List<Message>();
			PlayerWins = new List<Message>();
			PlayerLoses = new List<Message>();
		}

		[XmlAttribute("type")]		
		public string Type { get; set; }		
		
		[XmlArray("Introduction")]		
		public List<Message> Introduction { get; set; }		
		
		[XmlArray("PlayerWins")]		
		public List<Message> PlayerWins { get; set; }		
		
		[XmlArray("PlayerLoses")]		
		public List<Message> PlayerLoses { get; set; }		
	}	

	/// <summary>
	/// Boss inherits the type and the three mini-boss lists and adds only the tutorial list.
	/// </summary>
	public class Boss : MiniBoss
	{
		public Boss()
		{
			TutorialCharacter = new List<Message>();
		}

		[XmlArray("TutorialCharacter")]		
		public List<Message> TutorialCharacter { get; set; }
	}	

	public class Message	
	{
		[XmlAttribute("text")]		
		public string Text { get; set; }		
	}	
}
