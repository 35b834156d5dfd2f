/*
 * Tracks one upgrade type of one animal: its level, that level's cost and an optional timed wait
 * for the next level. StartUpgrading stores a finish moment as local-clock ticks and tells the
 * Player. ApplyNextLevel later clears that moment and raises the level, and the Level setter sends
 * the finished notice. Prices, limits and engine values are looked up in GlobalSettings by animal
 * type, upgrade type and level.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Upgrade
{
	private string m_upgradeType;
	private string m_animalType;
	private int m_level;
	
	/// <summary>
	/// Local DateTime ticks at which the running upgrade ends; zero means no upgrade is running.
	/// </summary>
	private long m_nextLevelTime;
	
	public Upgrade(string upgradeType, string animalType, int level)
	{
		m_upgradeType = upgradeType;
		m_animalType = animalType;
		m_level = level;
	}
	
	/// <summary>
	/// Restores saved state, including a pending finish time, without sending any notice.
	/// </summary>
	public Upgrade( string animalType, PlayerData.Upgrade upgrade )
	{
		m_animalType = animalType;
		m_upgradeType = upgrade.UpgradeType;
		m_level = upgrade.Level;
		m_nextLevelTime = upgrade.NextLevelTime;
	}

	public string UpgradeType
	{
		get { return m_upgradeType; }
	}
	
	public string AnimalType
	{
		get { return m_animalType; }
	}

	public long NextLevelTime
	{
		get { return m_nextLevelTime; }
	}
	
	public int Level
	{
		get { return m_level; }
		set
		{
			// Notifies only on a real change, so setting the same level again is silent.
			if ( m_level != value )
			{
				m_level = value;
				Player.Instance.GetAnimal( m_animalType ).ClearOverallRating();
				Player.Instance.NotifyUpgradeFinished( this );
			}
		}
	}	

	public static string GetIcon( string upgradeType )
	{
		string icon = "upgrade_icon_";
		
		if ( upgradeType == "muscles" )
		{
			return icon + "muscles";
		}
		else if ( upgradeType == "lung" )
		{
			return icon + "lung";
		}
	 	else if ( upgradeType == "reflex" )
		{
			return icon + "heart";
		}
		else if ( upgradeType == "boost" )
		{
			return icon + "belly";
		}
		else if ( upgradeType == "boost2" )
		{
			return icon + "buttocks";
		}
		
		// Unknown types give an empty string.
		return string.Empty;
	}
	
	public float Price
	{
		get
		{
			// Level 0 costs nothing and skips the settings lookup; otherwise the current level's
			// price is read.
			if ( Level == 0 )
			{
				return 0.0f; 
			}
			
			return GlobalSettings.Instance.GetUpgradeLevel( m_animalType, m_upgradeType, m_level ).Price;
		}
	}
	
	public float Diamonds
	{
		get
		{
			if ( Level == 0 )
			{
				return 0.0f; 
			}
			return GlobalSettings.Instance.GetUpgradeLevel( m_animalType, m_upgradeType, m_level ).Diamonds;
		}
	}

	public float DeliveryDiamonds
	{
		get
		{
			if ( Level == 0 )
			{
				return 0.0f; 
			}
			return GlobalSettings.Instance.GetUpgradeLevel( m_animalType, m_upgradeType, m_level ).DeliveryDiamonds;
		}
	}
	
	public bool IsUpgrading
	{
		get { return m_nextLevelTime != 0; }
	}
	
	public TimeSpan TimeLeftToNextLevel
	{
		get 
		{
			long currentTime = DateTime.Now.Ticks;
			// Also covers the idle state: a stored zero is always in the past, so the result is
			// zero.
			if ( currentTime >= m_nextLevelTime )
			{
				return TimeSpan.Zero;
			}
			
			return TimeSpan.FromTicks( m_nextLevelTime - currentTime );
		}
	}
	
	public bool IsMaxLevel
	{
		get { return m_level >= GlobalSettings.Instance.GetMaxUpgradeLevel( m_animalType, m_upgradeType ); }
	}
	
	public void StartUpgrading()
	{
		if ( IsMaxLevel )
		{
			Debug.LogWarning( "Couldn't start upgrading, already on max" );
			return;
		}
		
		// The wait comes from the level being reached; a 30 second WaitingTime puts the finish
		// 300,000,000 ticks after now.
		float timeTolvlUp = GlobalSettings.Instance.GetUpgradeLevel( m_animalType, m_upgradeType, m_level + 1 ).WaitingTime;
		
		m_nextLevelTime = ( DateTime.Now + TimeSpan.FromSeconds( timeTolvlUp ) ).Ticks;
	
		Debug.Log( string.Format( "Starting upgrade of {0}. It will take {1} seconds.", m_upgradeType, timeTolvlUp ) );
		
		Player.Instance.NotifyUpgradeStarted( this );
	}
	
	public void ApplyNextLevel()
	{
		// Cleared before the level changes, so anything reacting to the finished notice already
		// sees IsUpgrading as false.
		m_nextLevelTime = 0L;
		
		if ( !IsMaxLevel )
		{
			Level++;
		}
		else
		{
			Debug.LogWarning( "Couldn't apply upgrade level, already on max" );
		}
		
		Debug.Log( string.Format( "Upgrade {0} completed. Now it has level {1}", m_upgradeType, Level ) );
	}
	
	public Upgrade GetNextLevel()
	{
		if ( IsMaxLevel )
		{
			return null;
		}
		
		// A preview at the next level with no timer; this constructor takes the upgrade type
		// before the animal type.
		return new Upgrade( m_upgradeType, m_animalType, m_level + 1 );
	}
	
	public float GetTotalUpgradeValue( EnginePropertyType enginePropertyType )
	{
		// Unlike GetUpgradeValue, this has no level-0 shortcut and always asks GlobalSettings.
		return GlobalSettings.Instance.GetTotalUpgradeValue( m_animalType, m_upgradeType, enginePropertyType, Level );
	}
	
	public float GetUpgradeValue( EnginePropertyType enginePropertyType )
	{
		if ( Level == 0 )
		{
			return 0.0f;
		}
		
		return GlobalSettings.Instance.GetUpgradeChangeValue( m_animalType, m_upgradeType, enginePropertyType, Level );
	}
}
