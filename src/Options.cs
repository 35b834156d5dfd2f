/*
 * Keeps the sound, music, tutorial and app-rating settings in one component and stores them as XML
 * under the app's persistent data folder. Awake makes the first instance the shared Instance,
 * keeps it across scene loads and fills in defaults. Load then replaces these with the saved file
 * if one exists, and Save writes the current values back. The properties only change the in-memory
 * OptionsData, so changes reach disk only through Save.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class Options: MonoBehaviour
{
	private static readonly string OptionsFileName =
		"Options.xml";
	/// <summary>
	/// Set by the first Awake and null until then, so Instance must only be used after that.
	/// </summary>
	private static Options m_instance;

	private OptionsData
		m_optionsData;

	public static Options Instance
	{
		get { return m_instance; }
	}

	public float SoundVolume
	{
		get { return m_optionsData.SoundVolume; }
		set { m_optionsData.SoundVolume = value; }
	}

	public float MusicVolume
	{
		get { return m_optionsData.MusicVolume; }
		set { m_optionsData.MusicVolume = value; }
	}

	public bool IsTutorialEnabled
	{
		get { return m_optionsData.IsTutorialEnabled; }
		set { m_optionsData.IsTutorialEnabled = value; }
	}

	public bool DontAskForAppRating
	{
		get { return m_optionsData.DontAskForAppRating; }
		set { m_optionsData.DontAskForAppRating = value; }
	}

	private void Awake()
	{
		// Singleton
		if (m_instance != null) {
			return;
		}
		m_instance = this;

		DontDestroyOnLoad(this);

		// Default settings
		CreateDefaultSettings();
	}

	public void Load()
	{
		string path = Path.Combine(Application.persistentDataPath,
		                           OptionsFileName);
		// With no saved file, the defaults from Awake stay in place, so Awake must run before
		// Load.
		if (!File.Exists(path)) {
			return;
		}

		string xml = File.ReadAllText(path);

		XmlSerializer serializer =
			new XmlSerializer(typeof(OptionsData));
		StringReader reader = new StringReader(xml);

		// Replaces the whole object. Any element missing from the file takes OptionsData's type
		// default (0 or false), not the value from CreateDefaultSettings.
		m_optionsData =
			(OptionsData)serializer.Deserialize(reader);
	}

	public void Save()
	{
		string path = Path.Combine(Application.persistentDataPath,
		                           OptionsFileName);
		// Save current settings
		XmlHelper xml = new XmlHelper();
		xml.OpenElement("Options");
		// Invariant culture writes half volume as "0.5" rather than "0,5", which is the form the
		// XmlSerializer in Load can parse.
		xml.CreateElement("SoundVolume",
		                         m_optionsData.SoundVolume.ToString(CultureInfo.InvariantCulture));
		xml.CreateElement("MusicVolume",
		                         m_optionsData.MusicVolume.ToString(CultureInfo.InvariantCulture));
		xml.CreateElement("IsTutorialEnabled",
		                         m_optionsData.IsTutorialEnabled);
		xml.CreateElement("DontAskForAppRating",
		                         m_optionsData.DontAskForAppRating);
		xml.CloseElement();


		File.WriteAllText(path, xml.GetXmlCode());
	}

	private void CreateDefaultSettings()
	{
		m_optionsData = new OptionsData();
		m_optionsData.MusicVolume = 1f;
		m_optionsData.SoundVolume = 1f;
		m_optionsData.IsTutorialEnabled = true;
		m_optionsData.DontAskForAppRating = false;
	}
}

/// <summary>
/// These root and element names match the strings Save writes, so Load can read the saved file
/// back.
/// </summary>
[XmlRootAttribute("Options")]
public class OptionsData
{
	[XmlElement]
	public float SoundVolume { get; set; }

	[XmlElement]
	public float MusicVolume { get; set; }

	[XmlElement]
	public bool IsTutorialEnabled { get; set; }

	[XmlElement]
	public bool DontAskForAppRating { get; set; }
}
