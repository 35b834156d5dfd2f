using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Threading.Tasks;
using Parse;
using System.Xml.Serialization;

/// <summary>
/// Klasa ładuje recource global settings z internetu (adres z parse) w xmlu.
/// 
/// </summary>
public class GlobalSettingsStorageHTTP : IGlobalSettingsStorage
{
	/// <summary>
	/// Do tej scieżki zapisuje pobraną konfigurację.
	/// </summary>
	private string TmpPath;
	
	/// <summary>
	/// Klasa do ładowania konfiguracji z xmla.
	/// </summary>
	GlobalSettingsStorageXML m_xmlStorage;
	
	public override event EventHandler VersionLoaded;
	public override event EventHandler SettingsLoaded;
	public override event EventHandler SettingsSaved;

	public override GlobalSettingsData GlobalSettingsData 
	{
		get { return m_data; }
	}
	private GlobalSettingsData m_data;
	
	/// <summary>
	/// Zawartość pliku z xmla.
	/// </summary>
	string m_file;

	private void Start()
    {
		TmpPath = Path.Combine(Application.temporaryCachePath,"tmp.xml");
		// The XML component is added to the same GameObject and keeps its own fault flag, which
		// IsFaulted combines with this class's flag.
		m_xmlStorage = this.gameObject.AddComponent(typeof(GlobalSettingsStorageXML)) as GlobalSettingsStorageXML;
    }
	public override bool IsFaulted
	{
		get { return is_faulted || m_xmlStorage.IsFaulted; }
	}
	private bool is_faulted = false;
	
	

	public override int Version
	{
		get
		{
			return m_data.Version;
		}
	}

	public override void LoadVersion()
	{
		throw new NotImplementedException();
	}

	private string m_url;

	/// <summary>
	/// Pobiera z parse url, na którym znajduje się konfiguracja, i ładuje z niego konfigurację.
	/// </summary>
	public override System.Collections.IEnumerator Load()
	{
		// Runs as the continuation of the query task and leaves its result only in m_url, where
		// "faulted" is the marker that the coroutine checks after its polling loop.
		Action<Task<System.Collections.Generic.IEnumerable<ParseObject>>> loadContinuation = delegate(Task<System.Collections.Generic.IEnumerable<ParseObject>> t) {
			
			if (t.IsFaulted || t.IsCanceled)
			{
				Debug.Log ("GlobalSettingsStorageHTTP url result faulted.");
				m_url = "faulted";
				return;
			}
			
			System.Collections.Generic.IEnumerable<ParseObject> list = t.Result;
			
			// With Limit(1) there is at most one object. When none matches the slot, m_url keeps
			// its earlier value (null on a first load), and the empty check below reports the
			// failure.
			foreach (var ob in list)
			{
				var url = string.Empty;
				if (!ob.TryGetValue ("url", out url))
				{
					Debug.Log ("Failed to obtain configuration url from parse.");
					m_url = "faulted";
					return;
				}
				
				m_url = url;
			}
			
		};
		
		var slot_query = ParseObject.GetQuery("ConfigurationURL")
			.WhereEqualTo("slot", GlobalSettingsSlot.Slot)
			.OrderByDescending("createdAt")
			.Limit(1)
				.FindAsync()
					.ContinueWith(loadContinuation);

		while (!slot_query.IsCompleted) yield return null;
		
		if ( string.IsNullOrEmpty(m_url) || m_url == "faulted" )
		{
			Debug.LogError("Nie mogłem podłaczyć się do parse");
            if (slot_query.Exception != null)
            {
                Debug.LogError("Exception: " + slot_query.Exception.ToString());
            }
			is_faulted = true;
			yield break;
		}
		
		Debug.Log("Downloading GlobalSettings.xml from "+m_url);
		WWW www = new WWW(m_url);
		yield return www;
		
		if ( ! string.IsNullOrEmpty( www.error ) )
		{
			Debug.LogError("Nie moglem sie podlaczyc do strony z GlobalSettings");
			Debug.LogError( www.error );
			is_faulted = true;
			yield break;
		}
		
		m_file = www.text;
	
		// The downloaded text is kept in m_file so that Save can later write the same XML to the
		// XML component's persistent path.
		File.WriteAllText(TmpPath, m_file);
			
		// If parsing fails, the XML component sets its fault flag and keeps its earlier data (null
		// on a first load), so IsFaulted is the value to check when SettingsLoaded fires.
		yield return StartCoroutine(m_xmlStorage.Load(TmpPath));
		m_data = m_xmlStorage.GlobalSettingsData;
		if ( SettingsLoaded != null ) SettingsLoaded(this);
		
	}

   /// <summary>
    /// Zapisuje konfinguracje do pliku.
    /// </summary>
    public override void Save()
    {
		m_xmlStorage.Write(m_file);
		if ( SettingsSaved != null ) SettingsSaved(this);
    }
   /// <summary>
    /// Usuwa konfiguracje.
    /// </summary>
    public override void DeleteAll()
    {
        throw new UnityException("Not implemented");
    }
}
