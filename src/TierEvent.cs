/*
 * Base for one race event in a tier: the constructor looks up the tier and event definitions in
 * GlobalSettings once, and the race counters then track play. CompleteRace raises the completed
 * count and reports this object to PlayerProgress. GetDataToSave stores the completed count and
 * the two type strings. Reward and experience queries all go through GetCurrentOpponent, so a
 * subclass that overrides it changes all three. CheckAvailability tests its gates in a fixed order
 * and returns the first one that fails.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class TierEvent
{
	/// <summary>
	/// Results of CheckAvailability; the base check only ever returns Available, NoFuel,
	/// PreviousBossNotCompleted or AlreadyCompleted.
	/// </summary>
	public enum Availability
	{
		Available,
		NoFuel,
		AnimalFromDifferentTier,
		PreviousBossNotCompleted,
		PreviousLadderNotCompleted,
		DailyCooldown,
		AlreadyCompleted
	};
	
	protected PlayerProgress m_playerProgress;
	protected GlobalSettingsData.Tier m_gsTier;
	protected GlobalSettingsData.Event m_gsTierEvent;
	protected List<GlobalSettingsData.Obstacle> m_eventObstacles;
	
	protected int m_racesCompleted;
	protected int m_racesStarted;
	protected int m_energyRequired;

	/// <summary>
	/// Both lookups happen here, so the type strings must name an existing tier and event;
	/// m_racesStarted always begins at zero, since only the completed count is passed in and saved.
	/// </summary>
	public TierEvent( PlayerProgress playerProgress, string tierType, string tierEventType, int racesCompleted, List<GlobalSettingsData.Obstacle> obstacles )
	{
		m_playerProgress = playerProgress;
		m_gsTier = GlobalSettings.Instance.GetTierByType( tierType );
		m_gsTierEvent = m_gsTier.GetEventByType( tierEventType );
		m_racesCompleted = racesCompleted;
		m_eventObstacles = obstacles;
	}

	public string TierEventType
	{
		get { return m_gsTierEvent.Type; }
	}
	
	public string Name
	{
		get { return m_gsTierEvent.Name; }
	}
	
	/// <summary>
	/// By default, one race for each opponent listed for the event.
	/// </summary>
	public virtual int RacesCount
	{
		get { return m_gsTierEvent.Opponents.Count; }
	}

	public virtual int RacesCompleted
	{
		get { return m_racesCompleted; }
 	}
	
	public virtual int RacesStarted
	{
		get { return m_racesStarted; }
	}
	
	public string Description
	{
		get { return m_gsTierEvent.Description; }
	}

	public virtual TrackType TrackType
	{
		get { return m_gsTier.TrackType; }
	}
	
	public List<GlobalSettingsData.Obstacle> EventObstacles
	{
		get { return m_eventObstacles; }
	}
	
	public virtual void OnStartRace()
	{
		m_racesStarted++;
	}

	public virtual void CompleteRace( )
	{
		m_racesCompleted++;
		
		Debug.Log( string.Format( "Race {0} of {1} completed on event {2}/{3}", m_racesCompleted, RacesCount, m_gsTier.Type, m_gsTierEvent.Type ) );

		m_playerProgress.NotifyTierEventProgress( this );
	}

	public virtual bool IsCompleted()
	{
		// Needs exact equality and a positive count, so an event with no opponents never counts as
		// completed.
		return RacesCount > 0 && RacesCount == m_racesCompleted;
	}

	public virtual PlayerData.TierEvent GetDataToSave()
	{
		return new PlayerData.TierEvent{ RacesFinished = RacesCompleted, TierType = m_gsTier.Type, TierEventType = m_gsTierEvent.Type };
	}

	public virtual GlobalSettingsData.Opponent GetCurrentOpponent( object data )
	{
		// Fallback opponent with a random animal, the first colour option and fixed engine
		// parameters; it never returns null, so the null checks below only matter for overriding
		// versions.
		GlobalSettingsData.Opponent opponent = new GlobalSettingsDataXML.Opponent();
		opponent.RandomAnimalType = true;
		opponent.ColorOptionIndex = 0;
		GlobalSettingsDataXML.EngineParams engineParams = new GlobalSettingsDataXML.EngineParams();
		engineParams.AccParam = 0.14f;
		engineParams.SpeedParam = 22.0f;
		( (GlobalSettingsDataXML.Opponent) opponent ).EngineParamsXml = engineParams;
		return opponent;	
	}

	public virtual int GetReward( object data )
	{
		GlobalSettingsData.Opponent opponent = GetCurrentOpponent( data );
		if ( opponent == null )
		{
			throw new Exception( "No current opponent" );
		}
		
		return (int) opponent.Reward;
	}

	public virtual int GetExperience( object data )
	{
		GlobalSettingsData.Opponent opponent = GetCurrentOpponent( data );
		if ( opponent == null )
		{
			throw new Exception( "No current opponent" );
		}
		
		return (int)opponent.Experience;
	}
	
	public virtual int GetExperienceDefeat( object data )
	{
		GlobalSettingsData.Opponent opponent = GetCurrentOpponent( data );
		if ( opponent == null )
		{
			throw new Exception( "No current opponent" );
		}

		return (int)opponent.ExperienceDefeat;
	}
	
	public virtual Availability CheckAvailability( Animal animal )
	{
		if ( IsCompleted() )
		{
			return Availability.AlreadyCompleted;
		}
		
		// Every boss event for indices below Level - 1 must be done; with Level 3 the loop checks
		// indices 0 and 1, and with Level 1 it checks none.
		for ( int i = 0; i < m_gsTier.Level - 1; i++ )
		{
			TierEvent tierEvent = Player.Instance.PlayerProgress.GetTierEvent( i, "boss" );
			if ( !tierEvent.IsCompleted() )
			{
				return Availability.PreviousBossNotCompleted;
			}
		}
		
		// Fuel is checked after the progression gates, so a locked event reports the lock rather
		// than NoFuel.
		if ( Player.Instance.Energy.Value == 0 )
		{
			return Availability.NoFuel;
		}
		
		return Availability.Available;
	}
}
