using UnityEngine;
using System.IO;

/// <summary>
/// Pozwala zapamiętać, z którego slotu GlobalSettings wczytuje konfigurację.
/// Musi być załadowany w initialization/rozdzielczościach. Jak się załaduje za wcześnie, to nie wczyta dobrze plików.
/// </summary>
public class GlobalSettingsSlot
{
    private static int m_slot=-1;
    private static string m_slotFileName = "slot.txt";
	private const int DefaultSlot = 0;
	
	private static int m_lastSlot;
	
	private static bool m_slotChanged;
	
	
    /// <summary>
    /// Na którym slocie jest zapisana konfiguracja?
    /// </summary>
    public static int Slot
    {
		get { if ( m_slot == -1 ) Load(); return m_slot;}
		set { m_lastSlot = m_slot; m_slot = value; Save(); }
    }
	
	public static bool SlotChanged
	{
		get { if ( m_slot == -1 ) Load(); return m_slotChanged; }
	}
	
	
    private static void Load()
    {
		string path = Path.Combine(Application.persistentDataPath,m_slotFileName);
		if ( !File.Exists( path ) )
		{
			Debug.Log("Nie istnieje plik ze slotem");
			m_slot = DefaultSlot;
			m_lastSlot = -1;
			m_slotChanged = true;
			Save();
		}
		
		StreamReader sr = File.OpenText( path );
		m_slot = int.Parse( sr.ReadLine() );
        m_lastSlot = int.Parse( sr.ReadLine() );
		sr.Close();
		
		if ( m_slot != m_lastSlot )
		{
			m_slotChanged = true;
    	    m_lastSlot = m_slot;
			Save();
		}
    }
	
    private static void Save()
    {
		string path = Path.Combine(Application.persistentDataPath,m_slotFileName);
		File.WriteAllText( path, m_slot + System.Environment.NewLine + m_lastSlot );
    }
}
