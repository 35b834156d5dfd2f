/*
 * Maps the balance XML document, with root element BalanceTool, onto nested settings classes with
 * XmlSerializer. It then offers lookups over the parsed data: obstacle slowdown factors by
 * accuracy, per-obstacle accuracies for both racers, and the start bonus for a start time. Load
 * builds instances, and each nested class mirrors one element and its attributes. EngineParameters
 * converts itself into the global engine type the race engines take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("BalanceTool")]
public class BalanceData
{
	public class ObstacleSettings {
		[XmlElement] public float SlowdownBad {get; set;}
		[XmlElement] public float SlowdownGood {get; set;}
		[XmlElement] public float SlowdownPerfect {get; set;}

		[XmlElement] public float BoostSlowdownBad {get; set;}
		[XmlElement] public float BoostSlowdownGood {get; set;}
		[XmlElement] public float BoostSlowdownPerfect {get; set;}

		/// <summary>
		/// Maps accuracy 0, 1 and 2 to the perfect, good and bad factors, using the boost variants
		/// while boosting; any other value gives 0. Callers multiply current speed by this result,
		/// so with SlowdownGood 0.8 a speed of 10 becomes 8, and an unknown accuracy gives a target
		/// speed of 0.
		/// </summary>
		public float GetPenalty(bool isUsingBoost, int accuracy)
		{
			switch (accuracy)
			{
				case 0:
					return (isUsingBoost ? BoostSlowdownPerfect : SlowdownPerfect);
				case 1:
					return (isUsingBoost ? BoostSlowdownGood : SlowdownGood);
				case 2:
					return (isUsingBoost ? BoostSlowdownBad : SlowdownBad);
				default:
					return 0f;
			}
		}
	}
	
	public class Obstacle {
		[XmlAttribute("location")] public float Location {get; set;}
		/// <summary>
		/// Holds two comma-separated integers, player first and then opponent, for example "1, 2".
		/// </summary>
		[XmlAttribute("accuracy")] public string Accuracy {get; set;}
		
		/// <summary>
		/// Parses on every read: for "1, 2" this is 1 and OpponentAccuracy is 2. A null Accuracy
		/// throws NullReferenceException and a non-integer part throws FormatException.
		/// OpponentAccuracy throws IndexOutOfRangeException when there is no comma.
		/// </summary>
		public int PlayerAccuracy
		{
			get {
				return Int32.Parse(Accuracy.Split(',')[0].Trim());
			}
		}
		public int OpponentAccuracy
		{
			get {
				return Int32.Parse(Accuracy.Split(',')[1].Trim());
			}
		}
	}
	
	[XmlElement("Player1")] public Animal Player1 {get; set;}
	[XmlElement("Player2")] public Animal Player2 {get; set;}
	
	[XmlElement("TrackLength")] public float TrackLength {get; set;}
	
	[XmlArray("Obstacles")] public List<Obstacle> Obstacles {get; set;}
	[XmlArray("StartRaceBonuses")] public List<StartRaceBonus> StartRaceBonuses {get; set;}
	
	[XmlElement("ObstacleSettings")] public ObstacleSettings ObstacleSettingsData {get; set;}

	[XmlElement("DNA")]         public EngineParameters SimulationDna {get; set;}
	[XmlElement("Increment")]   public EngineParameters SimulationDnaRatio {get; set;}
	[XmlElement("LimitsMin")]   public EngineParameters SimulationLimitsMin {get; set;}
	[XmlElement("LimitsMax")]   public EngineParameters SimulationLimitsMax {get; set;}
	
	[XmlElement("Steer")]       public Steer SimulationSteer {get; set;}
	[XmlElement("Settings")]    public Settings SimulationSettings {get; set;}

	
	/// <summary>
	/// Any deserialization exception is logged and swallowed, so a malformed document yields null
	/// instead of throwing. Elements missing from the XML leave their properties at default: null
	/// for objects, 0 for numbers.
	/// </summary>
	public static BalanceData Load(string textData)
	{
		StringReader reader = new StringReader(textData);
		XmlSerializer serializer = new XmlSerializer(typeof(BalanceData));
		
		BalanceData balanceData = null;
		
		try 
		{
		 	balanceData = (BalanceData)serializer.Deserialize(reader);
		}
		catch (Exception e)
		{
			Debug.LogError("Cos sie zjebalosie podczas ladowania xml " + e.ToString());
		}
		
		return balanceData;
	}
	
	/// <summary>
	/// Attribute-based form of the engine settings, used for each player and for the DNA, Increment
	/// and limit entries. GetAsEngineParameters copies the five values onto a new global
	/// EngineParameters built with argument 1f.
	/// </summary>
	public class EngineParameters {
		[XmlAttribute("acc_param")]         public float AccParam {get; set;}
		[XmlAttribute("speed_param")]       public float SpeedParam {get; set;}
		[XmlAttribute("boost_time")]        public float BoostTime {get; set;}
		[XmlAttribute("boost_acc_bonus")]   public float BoostAccBonus {get; set;}
		[XmlAttribute("boost_speed_bonus")] public float BoostSpeedBonus {get; set;}
		
		public global::EngineParameters GetAsEngineParameters()
		{
			return new global::EngineParameters(1f) {
				AParam = AccParam,
				VParam = SpeedParam,
				BoostTime = BoostTime,
				BoostAccBonus = BoostAccBonus,
				BoostSpeedBonus = BoostSpeedBonus
			};
		}
	}
	
	public class Steer {
		[XmlAttribute("start_time")]        public float StartTime {get; set;}
		[XmlAttribute("boost_location")]    public float BoostLocation {get; set;}
	}
	
	public class Settings {
		[XmlAttribute("worst_time")] 		public float WorstTime {get; set;}
		[XmlAttribute("time_decrement")]    public float TimeDecrement {get; set;}
		[XmlAttribute("number_of_decrements")]  public int NumberOfDecrements {get; set;}
	}

	public class Animal {
		[XmlElement] public EngineParameters EngineParameters {get; set;}
		[XmlElement] public Steer Steer {get; set;}
	}

	public class StartRaceBonus {
		[XmlAttribute("fail_min")]     public float FailMin {get; set;}
		[XmlAttribute("fail_max")]     public float FailMax {get; set;}
		[XmlAttribute("start_speed")]  public float StartSpeed {get; set;}
		[XmlAttribute("end_speed")]    public float EndSpeed {get; set;}
		[XmlAttribute("distance")]     public float Distance {get; set;}
	}
	
	/// <summary>
	/// Returns the first bonus whose inclusive range FailMin..FailMax contains startTime, so with
	/// overlapping ranges list order decides: for ranges 0-0.2 and 0.2-0.5, a start time of 0.2
	/// picks the first. A null list or no match logs an error and returns null.
	/// </summary>
	public StartRaceBonus GetStartRaceBonus(float startTime) 
	{
		if (StartRaceBonuses != null)
		{
			foreach (var bonus in StartRaceBonuses)
			{
				if (startTime >= bonus.FailMin && startTime <= bonus.FailMax)
					return bonus;
			}
		}
		
		Debug.LogError(String.Format("Parametr 'start_time = {0}' nie wpada w zaden zakres z StartRaceBonus", startTime.ToString("0.00")));
		return null;
	}
}
