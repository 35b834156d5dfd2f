using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Przechowywuje konfiguracje z plików konfiguracyjnych. Klasy pochodne odpowiedzialne za odczytywanie poszczególnych plików.
/// </summary>
public abstract class IGlobalSettingsStorage : MonoBehaviour 
{
	/// <summary>
	/// Pokazuje, czy ładowanie nie skończyło się na żadnym niepowodzeniu.
	/// </summary>
	public abstract bool IsFaulted
	{
		get;
	}
	
    /// <summary>
    /// Abstrakcyjna wersja konfiguracji.
    /// </summary>
    public abstract int Version {get; }

	

	public abstract event EventHandler VersionLoaded;
	public abstract event EventHandler SettingsLoaded;
	public abstract event EventHandler SettingsSaved;
	
	public abstract GlobalSettingsData GlobalSettingsData
	{
		get;
	}
	
	public abstract void LoadVersion();

	public abstract IEnumerator Load();


    /// <summary>
    /// Zapisuje konfinguracje do pliku.
    /// </summary>
    public abstract void Save();


    /// <summary>
    /// Usuwa konfiguracje.
    /// </summary>
    public abstract void DeleteAll();
}
