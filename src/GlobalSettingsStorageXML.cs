using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Używane do szybkiego testowania struktury xmla (dokładne informacje o rodzajach danych) oraz do odczytywania xmla, który przyszedł od serwera.
/// </summary>
public class GlobalSettingsStorageXML : IGlobalSettingsStorage
{
	public override event EventHandler VersionLoaded;
	public override event EventHandler SettingsLoaded;
	public override event EventHandler SettingsSaved;
	
	/// <summary>
	/// Tutaj sie znajduje kongifuracja.
	/// </summary>
	private GlobalSettingsData m_globalSettings;

	public override GlobalSettingsData GlobalSettingsData
	{
		get
		{
			return this.m_globalSettings;
		}
	}

	/// <summary>
	/// Pokazuje, czy ładowanie nie skończyło się na żadnym niepowodzeniu.
	/// </summary>
	public override bool IsFaulted
	{
		get { return m_isFaulted; }
	}
	private bool m_isFaulted = false;

	private bool m_isCompleted = false;
	
	/// <summary>
    /// Wersja konfiguracji.
    /// </summary>
	public override int Version
	{
		get
		{
			if (m_globalSettings == null)
			{
				throw new Exception("First load xml settings");
			}
			return m_globalSettings.Version;
		}
	}


	private int m_version;
	
	private static string GlobalSettingsPath;

	private void Awake()
    {
		GlobalSettingsPath = Path.Combine(Application.persistentDataPath, "GlobalSettings.xml");
	}

	public override void LoadVersion()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Ładuje konfigurację z xmla. 
	/// </summary>
	/// <param name="path">Ścieżka do xmla z konfiguracją.</param>
	public IEnumerator Load(string path)
	{
		
        m_isFaulted = false;
		if (!System.IO.File.Exists(path))
		{
			m_isFaulted = true;
			Debug.LogError("Couldn't find file GlobalSettings");
			yield break;
		}
		GlobalSettingsDataXML data=null;
        if (!m_isFaulted)
        {

            StreamReader sr = new StreamReader(path);
            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(GlobalSettingsDataXML), CreateXmlOverrides());
                data = (GlobalSettingsDataXML)xmls.Deserialize(sr);
            }
            catch (Exception ex)
            {
                m_isFaulted = true;
                Debug.LogError(ex.ToString());
            }
            finally
            {
                sr.Close();
            }

            if (data == null)
            {
                m_isFaulted = true;
                Debug.LogError("Couldn't deserialize GlobalSettings");
                yield break;
            }


            if (!FillInFartPresets(data))
            {
                m_isFaulted = true;
                Debug.LogError("Fart presets error");
                yield break;
            }
        }
        m_globalSettings = data;
		if ( SettingsLoaded != null ) SettingsLoaded(this);
    }

	/// <summary>
	/// GlobalSettingsData and its nested classes only declare what the XML classes map: the
	/// serializer skips their members and gives them XML type names the XML classes don't use.
	/// </summary>
	private static XmlAttributeOverrides CreateXmlOverrides()
	{
		XmlAttributeOverrides overrides = new XmlAttributeOverrides();
		List<Type> types = new List<Type>(typeof(GlobalSettingsData).GetNestedTypes());
		types.Add(typeof(GlobalSettingsData));
		foreach (Type type in types)
		{
			if (type.IsEnum) continue;
			overrides.Add(type, new XmlAttributes { XmlType = new XmlTypeAttribute("Base" + type.Name) });
			foreach (System.Reflection.PropertyInfo property in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
			{
				overrides.Add(type, property.Name, new XmlAttributes { XmlIgnore = true });
			}
		}
		return overrides;
	}

	public override System.Collections.IEnumerator Load ()
	{
		return Load( GlobalSettingsPath );
	}

	public void Write( string file )
	{
		File.WriteAllText(GlobalSettingsPath, file);
		
	}
	
   /// <summary>
    /// Zapisuje konfinguracje do pliku.
    /// </summary>
    public override void Save()
    {
		throw new NotImplementedException();
    }
	
	/// <summary>
	/// Dodaje informacje o presetach kolorow spalin
	/// </summary>
	/// <returns><c>true</c>, if fart presets was filled, <c>false</c> otherwise.</returns>
	/// <param name="data">Data.</param>
	public bool FillInFartPresets (GlobalSettingsDataXML data)
	{
		Dictionary<string, UnityEngine.Color[]> presets = data.FartPressets;
		if (presets.Count==0) return true;
		try
        {
            data.DefaultFartColor = presets[data.DefaultFartColorProxy];
            foreach (var el in data.Animals)
            {
                if (!el.HasFartColor) continue;
                var Type = el as GlobalSettingsDataXML.Animal;
                el.FartColor = presets[Type.FartPreset];
            }
			
            return true;
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogError("Couldn't fill out fart colors from xml: preset not found: "+ex.Message);
        }
		
		return false;
	}
   /// <summary>
    /// Usuwa konfiguracje.
    /// </summary>
    public override void DeleteAll()
    {
        throw new UnityException("Not implemented");
    }
}
