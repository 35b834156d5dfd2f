/*
 * Saves player data by writing it piece by piece through an XmlHelper into player.xml under
 * Unity's persistent data path, and loads the file with XmlSerializer, so the names written here
 * must match how PlayerData deserializes. Save creates the shared m_xml that the writer methods
 * append to, then runs them in a fixed order that sets the document's element order. The typed
 * value readers turn missing or malformed values into 0, false or null instead of failing.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using LitJson;

public class XmlPlayerDataStorage : IPlayerDataStorage
{
	/// <summary>
	/// The leading slash lets it be appended directly to Application.persistentDataPath, which has
	/// no trailing separator.
	/// </summary>
	private const string PlayerDataFilename = "/player.xml";
	/// <summary>
	/// Builder shared by every writer method; null until the first Save.
	/// </summary>
	private XmlHelper m_xml;

	public XmlPlayerDataStorage ()
	{
	}

	public bool Save (PlayerData playerData)
	{
		// A fresh helper per save keeps output from an earlier save out of this one.
		m_xml = new XmlHelper();
		GetPlayerDataAsXml(playerData);
		// WriteAllText replaces the whole file; a write failure throws, so true is returned only
		// after a completed write.
		File.WriteAllText(Application.persistentDataPath+PlayerDataFilename, m_xml.GetXmlCode());
		return true;
	}

	public PlayerData Load ()
	{

		// A missing or empty file yields null rather than a default PlayerData, so callers must
		// treat null as no saved progress.
		if (!File.Exists(Application.persistentDataPath + PlayerDataFilename)) 
		{
			Debug.Log ("Player doesn't have file with progress");
			return null;
		}

		string filePath = Application.persistentDataPath + PlayerDataFilename;

		Debug.Log (filePath);

		string code = File.ReadAllText(filePath);
		
		if (string.IsNullOrEmpty(code))
		{
			return null;
		}

		// XmlSerializer throws InvalidOperationException on malformed or mismatched XML, and that
		// exception is not caught here.
		return LoadUsingSerializer (code);
	}

	private PlayerData LoadUsingSerializer(string xml)
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(PlayerData));
		StringReader reader = new StringReader (xml);

		PlayerData player = (PlayerData)deserializer.Deserialize (reader);

		return player;
	}

	private void GetPlayerDataAsXml(PlayerData playerData)
	{
		// Everything below nests under Player, which the final CloseElement ends; each OpenElement
		// in these writers is paired with a CloseElement in the same method.
		m_xml.OpenElement("Player");

		m_xml.AddAttribute("version", playerData.Version.ToString());
		m_xml.CreateElement("RemoteId", playerData.RemoteId);
		m_xml.CreateElement("FacebookId", playerData.FacebookId);
		// Booleans are lowercased because bool.ToString gives True or False, while XML Schema
		// booleans, which XmlSerializer reads, accept only true, false, 1 or 0.
		m_xml.CreateElement("IsFirstRaceCompleted", playerData.IsFirstRaceCompleted.ToString().ToLower());
		m_xml.CreateElement("Money", playerData.Money.ToString());
		m_xml.CreateElement("Diamonds", playerData.Diamonds.ToString());
		m_xml.CreateElement("FacebookLoginBonusAwarded", playerData.FacebookLoginBonusAwarded);
		m_xml.CreateElement("FacebookEnabled", playerData.FacebookEnabled);

		// Energy and PlayerProgress, like Animals below, are skipped entirely when their object is
		// null.
		SaveEnergy(playerData.Energy_);
		SaveCollectiblesProgress(playerData.CollectiblesProgress);
		SavePlayerProgress(playerData.PlayerProgress_);
		// Cheats keeps its flag in an unlock_all_tiers attribute rather than as element text.
		m_xml.CreateElement("Cheats", null, "unlock_all_tiers", playerData.Cheats.UnlockAllTiers.ToString().ToLower());
		
		GetAnimalsAsXml(playerData.Animals);
		
		m_xml.CreateElement("ActiveAnimalType", playerData.ActiveAnimalType);
		m_xml.CreateElement("Experience", playerData.Experience.ToString());
		
		
		m_xml.OpenElement("Pet");
		m_xml.CreateElement("LastHappy", playerData.Pet.LastHappy.ToString());
		m_xml.CloseElement();
		
		m_xml.OpenElement("Statistics");
		m_xml.CreateElement("RacesCompleted", playerData.Statistics.RacesCompleted.ToString());
		m_xml.CloseElement();

		m_xml.CloseElement();
	}
	
	private void SaveCollectiblesProgress(PlayerData.Collectibles data)
	{
		m_xml.OpenElement("CollectiblesProgress");
		
		m_xml.CreateElement("NextAnimal", data.NextAnimal.ToString());
		m_xml.CreateElement("AnimalCount", data.AnimalCount.ToString());
		m_xml.CreateElement("NextAttachment", data.NextAttachment.ToString());
		m_xml.CreateElement("AttachmentCount", data.AttachmentCount.ToString());
		
		m_xml.CloseElement();
	}
	
	private void SavePlayerProgress(PlayerData.PlayerProgress progress)
	{
		if (progress == null)
		{
			return;
		}
		
		m_xml.OpenElement("PlayerProgress");
		
		// Written only for a non-empty list; LoadTierEvents returns an empty list for a missing
		// element, so there a null list and an empty one read back alike.
		if (progress.TierEvents != null && progress.TierEvents.Count > 0)
		{
			m_xml.OpenElement("TierEvents");
			
			for(int i = 0; i < progress.TierEvents.Count; i++)
			{
				// LoadTierEvents reads these same attribute names back, so renaming one means
				// changing both; races_completed carries RacesFinished.
				m_xml.CreateElement("TierEvent", null, 
				    "tier_type", progress.TierEvents[i].TierType,
				    "tier_event_type", progress.TierEvents[i].TierEventType,
				    "races_completed", progress.TierEvents[i].RacesFinished.ToString(),
				    "params", progress.TierEvents[i].Params);
				    
			}
			
			m_xml.CloseElement();
		}
		
		if (progress._OtherEvents != null)
		{
			m_xml.OpenElement("OtherEvents");
			
			m_xml.CreateElement("Difficulty1UnlockedPopup", null,
			    "value", progress._OtherEvents.Difficulty1UnlockedPopup.Value.ToString().ToLower());
			m_xml.CreateElement("Difficulty2UnlockedPopup", null,
			    "value", progress._OtherEvents.Difficulty2UnlockedPopup.Value.ToString().ToLower());
			m_xml.CreateElement("RewardBoxUsedOnce", null,
			    "value", progress._OtherEvents.RewardBoxUsedOnce.Value.ToString().ToLower());
			m_xml.CreateElement("LastTutorialRaceFinished", null,
			    "value", progress._OtherEvents.LastTutorialRaceFinished.Value.ToString().ToLower());
			
			
			m_xml.CloseElement();
		}
		
		// Here tier_type holds the numeric TierIndex, while in TierEvent it holds the TierType
		// string.
		if (progress.LastEvent != null)
		{m_xml.CreateElement("LastEvent", null,
			    "tier_type", progress.LastEvent.TierIndex.ToString(),
			    "tier_event_type", progress.LastEvent.TierEventType,
			    "difficulty", progress.LastEvent.LastSelectedDifficulty.ToString(),
			    "timestamp", progress.LastEvent.TimeStamp.ToString());
		}
		
		if (progress.LastBossFight != null)
		{
			m_xml.CreateElement("LastBossFight", null,
			    "tier_type", progress.LastBossFight.TierIndex.ToString(),
			    "timestamp", progress.LastBossFight.TimeStamp.ToString());
		}
		
		// PersonalBest, RacesPlayed and MPRacesPlayed are written on every save, unlike the
		// optional sections above.
		m_xml.CreateElement("PersonalBest", null,
		    "value", progress.PersonalBest.Value.ToString());
		    
		m_xml.CreateElement("RacesPlayed", progress.RacesPlayed.ToString());
		m_xml.CreateElement("MPRacesPlayed", progress.MPRacesPlayed.ToString());
		
		m_xml.CloseElement();
	}
	
	private void SaveEnergy(PlayerData.Energy energy)
	{
		if (energy == null)
		{
			return;
		}
		
		m_xml.OpenElement("Energy");
		
		// The two flags go in as attributes of Energy, and LoadEnergy reads them back with
		// GetAttributeBoolValue under the same names.
		m_xml.AddAttribute("free_refill_used", energy.FreeRefillUsed);
		m_xml.AddAttribute("hustled_to_login_for_food", energy.HustledToLoginForFood);
		
		m_xml.CreateElement("Value", energy.Value.ToString());
		// Timestamps are written with ToString and read back as long by LoadEnergy; text that does
		// not parse becomes 0.
		m_xml.CreateElement("RestoreStartTime", energy.RestoreStartTime.ToString());
		m_xml.CreateElement("AdForEnergyUsedTime", energy.AdForEnergyUsedTime.ToString());
		m_xml.CreateElement("AdsForEnergyLeft", energy.AdsForEnergyLeft.ToString());
		
		m_xml.CloseElement();
	}
	
	private void GetAnimalsAsXml(List<PlayerData.AnimalData> animals)
	{
		if (animals == null)
		{
			return;
		}
		
		// Null lists here and in the attachment and upgrade writers omit the element, while an
		// empty list still writes the container with no children.
		m_xml.OpenElement("Animals");
	
		foreach (var animal in animals)
		{
			m_xml.OpenElement("Animal");
		
			m_xml.CreateElement("AnimalType", animal.AnimalType);
			m_xml.CreateElement("ColorOption", animal.ColorOption.ToString());
			m_xml.CreateElement("ActiveAttachment", animal.ActiveAttachment);
			m_xml.CreateElement("DeliveryTime", animal.DeliveryTime.ToString());
			m_xml.CreateElement("TimeStamp", animal.TimeStamp.ToString());
		
			// Attachments and upgrades nest inside each Animal, attachments first.
			GetAvailableAttachements(animal.AvailableAttachments);
			GetUpgradesAsXml(animal.Upgrades);
		
			m_xml.CloseElement();
		}
	
		m_xml.CloseElement();
	}
	
	private void GetUpgradesAsXml(List<PlayerData.Upgrade> upgrades)
	{
		if (upgrades == null)
		{
			return;
		}
		
		m_xml.OpenElement("Upgrades");
		
		foreach (var upgrade in upgrades)
		{
			m_xml.OpenElement("Upgrade");
			
			m_xml.CreateElement("UpgradeType", upgrade.UpgradeType);
			m_xml.CreateElement("Level", upgrade.Level.ToString());
			m_xml.CreateElement("NextLevelTime", upgrade.NextLevelTime.ToString());
			
			m_xml.CloseElement();
		}
		
		m_xml.CloseElement();
	}
	
	private void GetAvailableAttachements(List<PlayerData.Attachment> attachements)
	{
		if (attachements == null)
		{
			return;
		}
		
		m_xml.OpenElement("AvailableAttachments");
		
		foreach (var attachment in attachements)
		{
			// Each attachment becomes an Attachment element carrying only a name attribute.
			m_xml.CreateElement("Attachment", null,
			    "name", attachment.Name);
		}
		
		m_xml.CloseElement();
	}
	
	/// <summary>
	/// Attributes are created through the element's OwnerDocument because a node made by another
	/// XmlDocument cannot be appended to it.
	/// </summary>
	private void AddAttribute(XmlElement xmlElement, string attrinuteName, string attributeValue)
	{
		XmlAttribute attribute = xmlElement.OwnerDocument.CreateAttribute(attrinuteName);
		attribute.Value = attributeValue;
		xmlElement.Attributes.Append(attribute);
	}
	
	/// <summary>
	/// Same OwnerDocument rule as AddAttribute; setting InnerText escapes markup characters in the
	/// value.
	/// </summary>
	private void AddElement(XmlElement xmlElement, string elementName, string elementValue)
	{
		XmlElement element = xmlElement.OwnerDocument.CreateElement(elementName);
		element.InnerText = elementValue;
		xmlElement.AppendChild(element);
	}
	
	/// <summary>
	/// Builds PlayerData from a Player element, reading the fields Save writes with defaults for
	/// missing ones; a null element gives null.
	/// </summary>
	private PlayerData LoadPlayerData(XmlElement xmlElement)
	{
		if (xmlElement == null)
		{
			return null;
		}
		
		// Unlike the other fields, version has no default: GetAttribute returns an empty string
		// when it is absent, and int.Parse then throws FormatException.
		int version = int.Parse (xmlElement.GetAttribute("version"));
		string remoteId = GetElementStringValue(xmlElement["RemoteId"]);
		string facebookId = GetElementStringValue(xmlElement["FacebookId"]);
		bool isFirstRaceCompleted = GetElementBoolValue(xmlElement["IsFirstRaceCompleted"]);
		float money = GetElementFloatValue(xmlElement["Money"]);
		float diamonds = GetElementFloatValue(xmlElement["Diamonds"]);
		bool facebookLoginBonusAwarded = GetElementBoolValue(xmlElement["FacebookLoginBonusAwarded"]);
		bool facebookEnabled = GetElementBoolValue(xmlElement["FacebookEnabled"]);
		
		string activeAnimalType = GetElementStringValue(xmlElement["ActiveAnimalType"]);
		int experience = GetElementIntValue(xmlElement["Experience"]);


		// Energy and progress are assigned after construction, and their loaders return default
		// objects rather than null when the element is missing.
		PlayerData playerData = new PlayerData(version, money, diamonds, activeAnimalType, experience, remoteId, facebookId, isFirstRaceCompleted);
			    
		playerData.Energy_ = LoadEnergy(xmlElement["Energy"]);
		playerData.PlayerProgress_ = LoadPlayerProgress(xmlElement["PlayerProgress"]);

		return playerData;
	}
	
	private PlayerData.Energy LoadEnergy(XmlElement xmlElement)
	{
		// Created before the null check so a missing Energy element still yields an object with
		// default values.
		PlayerData.Energy energy = new PlayerData.Energy();
		
		if (xmlElement == null)
		{
			return energy;
		}
		
		energy.FreeRefillUsed = GetAttributeBoolValue(xmlElement, "free_refill_used");
		energy.HustledToLoginForFood = GetAttributeBoolValue(xmlElement, "hustled_to_login_for_food");
		
		energy.Value = GetElementIntValue(xmlElement["Value"]);
		energy.RestoreStartTime = GetElementLongValue(xmlElement["RestoreStartTime"]);
		energy.AdForEnergyUsedTime = GetElementLongValue(xmlElement["AdForEnergyUsedTime"]);
		energy.AdsForEnergyLeft = GetElementIntValue(xmlElement["AdsForEnergyLeft"]);
		
		return energy;
	}
	
	private PlayerData.PlayerProgress LoadPlayerProgress(XmlElement xmlElement)
	{
		PlayerData.PlayerProgress playerProgres = new PlayerData.PlayerProgress();
		
		if (xmlElement == null)
		{
			return playerProgres;
		}
		
		playerProgres.TierEvents = LoadTierEvents(xmlElement["TierEvents"]);
		playerProgres._OtherEvents = LoadOtherEvents(xmlElement["OtherEvents"]);
		playerProgres.LastEvent = LoadLastTierEvent(xmlElement["LastEvent"]);
		playerProgres.LastBossFight = LoadLastBossFightData(xmlElement["LastBossFight"]);
		playerProgres.PersonalBest = LoadPersonalBest(xmlElement["PersonalBest"]);
		
		
		playerProgres.RacesPlayed = GetElementIntValue(xmlElement["RacesPlayed"]);
		
		return playerProgres;
	}
	
	private List<PlayerData.TierEvent> LoadTierEvents(XmlElement xmlElement)
	{
		List<PlayerData.TierEvent> tierEvents = new List<PlayerData.TierEvent>();
		
		if (xmlElement == null)
		{
			return tierEvents;
		}
		
		// GetElementsByTagName searches all descendants, not only direct children, so every
		// TierEvent under this element is collected in document order.
		XmlNodeList nodes = xmlElement.GetElementsByTagName("TierEvent");
		
		if (nodes == null)
		{
			return tierEvents;
		}
		
		foreach (XmlNode node in nodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			
			XmlElement subelement = (XmlElement)node;
			
			PlayerData.TierEvent tierEvent = new PlayerData.TierEvent();
			
			
			tierEvent.TierType = subelement.GetAttribute("tier_type");
			tierEvent.TierEventType = subelement.GetAttribute("tier_event_type");
			tierEvent.RacesFinished = GetAttributeIntValue(subelement, "races_completed");
			// GetAttribute returns an empty string, not null, for a missing attribute, so these
			// string fields are empty when absent.
			tierEvent.Params = subelement.GetAttribute("params");
			
			tierEvents.Add(tierEvent);
		}
		
		return tierEvents;
	}
	
	private PlayerData.OtherEvents LoadOtherEvents(XmlElement xmlElement)
	{
		return null;
	}
	
	private PlayerData.LastTierEvent LoadLastTierEvent(XmlElement xmlElement)
	{
		return null;
	}
	
	private PlayerData.LastBossFightData LoadLastBossFightData(XmlElement xmlElement)
	{
		return null;
	}
	
	private PlayerData._PersonalBest LoadPersonalBest(XmlElement xmlElement)
	{
		return null;
	}
	
	private string GetElementStringValue(XmlElement element)
	{
		if (element == null || element.InnerText == null)
		{
			return null;
		}
		
		return element.InnerText;
	}
	
	/// <summary>
	/// TryParse leaves 0 on failure, so absent, empty or malformed text all read as 0; for example
	/// 12.5 or abc both give 0.
	/// </summary>
	private int GetElementIntValue(XmlElement element)
	{
		if (element == null || element.InnerText == null)
		{
			return 0;
		}
		
		int outValue = 0;
		
		int.TryParse(element.InnerText, out outValue);
		
		return outValue;
	}
	
	private long GetElementLongValue(XmlElement element)
	{
		if (element == null || element.InnerText == null)
		{
			return 0;
		}
		
		long outValue = 0;
		
		// Same rule as GetElementIntValue, with the wider long range used for the timestamps.
		long.TryParse(element.InnerText, out outValue);
		
		return outValue;
	}
	
	private float GetElementFloatValue(XmlElement element)
	{
		if (element == null || element.InnerText == null)
		{
			return 0;
		}
		
		float outValue = 0;
		
		// Parses with the current culture's number format, so the decimal separator must match the
		// one ToString used when saving.
		float.TryParse(element.InnerText, out outValue);
		
		return outValue;
	}
	
	private bool GetElementBoolValue(XmlElement element)
	{
		if (element == null || element.InnerText == null)
		{
			return false;
		}
		
		bool outValue = false;
		
		// bool.TryParse ignores case, so both true and True read as true; anything else, including
		// 1, gives false.
		bool.TryParse(element.InnerText, out outValue);
		
		return outValue;
	}
	
	private bool GetAttributeBoolValue(XmlElement element, string attributeName)
	{
		if (element == null || !element.HasAttribute(attributeName))
		{
			return false;
		}
		
		bool outValue = false;
		
		bool.TryParse(element.GetAttribute(attributeName), out outValue);
		
		return outValue;
	}
	
	private int GetAttributeIntValue(XmlElement element, string attributeName)
	{
		if (element == null || !element.HasAttribute(attributeName))
		{
			return 0;
		}
		
		int outValue = 0;
		
		// A missing attribute returns 0 before parsing; unparsable text also leaves 0.
		int.TryParse(element.GetAttribute(attributeName), out outValue);
		
		return outValue;
	}
	
	private float GetAttributeFloatValue(XmlElement element, string attributeName)
	{
		if (element == null || !element.HasAttribute(attributeName))
		{
			return 0;
		}
		
		float outValue = 0;
		
		// Float counterpart of GetAttributeIntValue, with 0 for a missing or unparsable attribute.
		float.TryParse(element.GetAttribute(attributeName), out outValue);
		
		return outValue;
	}
}
