/*
 * Maps a game settings XML document onto the abstract GlobalSettingsData model, so that
 * XmlSerializer can read and write it through concrete nested subclasses. Each abstract property
 * is overridden and tagged with the element or attribute name used in the file. Lists typed by
 * base classes are exposed to the serializer as getter-only ListProxy properties built over the
 * base-typed list. Enum and color values pass through string proxy properties that convert with
 * EnumMap and Utils. Single sub-objects are held in XML-typed properties and returned through
 * read-only base-typed overrides. Fart presets are read into a plain list and turned into a
 * name-to-colors dictionary on first access.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// The serializer expects a GlobalSettings root element, which carries the version attribute below.
/// </summary>
[XmlRoot("GlobalSettings")]
public class GlobalSettingsDataXML : GlobalSettingsData {

	#region xml data structures
	/// <summary>
	/// asd is marked XmlIgnore, so the serializer neither writes nor reads it.
	/// </summary>
	[XmlIgnore]
	public string asd;

	/// <summary>
	/// Creates the six lists that the getter-only proxies wrap, so a freshly built object never
	/// hands a proxy a null list. Single sub-objects such as MultiplayerXml and ObstacleDataXml are
	/// not created here and stay null unless the XML holds their element. Numeric settings start at
	/// 0 until an element sets them.
	/// </summary>
	public GlobalSettingsDataXML() {
		Animals = new System.Collections.Generic.List<GlobalSettingsData.Animal>();
		Tiers = new System.Collections.Generic.List<GlobalSettingsData.Tier>();
		PlayerLevels = new System.Collections.Generic.List<GlobalSettingsData.PlayerLevel>();
		RewardBoxRewards = new System.Collections.Generic.List<GlobalSettingsData.RewardBoxReward>();
		RewardAnimalParts = new System.Collections.Generic.List<GlobalSettingsData.RewardPart>();
		RewardAttachmentParts = new System.Collections.Generic.List<GlobalSettingsData.RewardPart>();
	}

	#region global animal racing settings
	/// <summary>
	/// Read from the root element's version attribute, not from a child element.
	/// </summary>
	[XmlAttribute("version")]
	public override int Version { get; set; }

	/// <summary>
	/// Plain XmlElement properties use the property name as the element name, so renaming one of
	/// them changes the XML it expects. An element that is absent leaves the value at 0.
	/// </summary>
	[XmlElement]
	public override float InitialMoney { get; set; }

	[XmlElement]
	public override float InitialDiamonds { get; set; }

	[XmlElement]
	public override int InitialEnergy { get; set; }

	[XmlElement]
	public override float EnergyRestoreCooldown { get; set; }

	[XmlElement]
	public override int EnergyUnitCost { get; set; }

	[XmlElement]
	public override float PerfectStartMultiplier { get; set; }

	[XmlElement]
	public override float PerfectGearMultiplier { get; set; }

	[XmlElement]
	public override float GoodGearMultiplier { get; set; }

	/// <summary>
	/// Holds the raw text of the DefaultFartColor element. The color array below has the same
	/// override name but is XmlIgnore, so only this string comes from the file.
	/// </summary>
	[XmlElement("DefaultFartColor")]
	public string DefaultFartColorProxy { get; set; }

	[XmlIgnore]
	public override UnityEngine.Color[] DefaultFartColor { get; set; }

	/// <summary>
	/// Has no setter, so the serializer cannot replace the list. Instead it gets a new proxy over
	/// the current Animals list on each read of this property and works through that proxy. The
	/// second type argument names the nested Animal subclass to create for each child element.
	/// </summary>
	[XmlArray("Animals")]
	public ListProxy<GlobalSettingsData.Animal, Animal> AnimalsXml {
		get {
			return 
				new ListProxy<GlobalSettingsData.Animal, 
					GlobalSettingsDataXML.Animal>(Animals);
		}
	}

	/// <summary>
	/// Base-typed list that callers of GlobalSettingsData use. It is filled only through AnimalsXml
	/// during deserialization.
	/// </summary>
	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.Animal> Animals { get; set; }

	[XmlArray("Tiers")]
	public ListProxy<GlobalSettingsData.Tier, Tier> TiersXml {
		get {
			return
				new ListProxy<GlobalSettingsData.Tier,
					GlobalSettingsDataXML.Tier>(Tiers);
		}
	}

	[XmlArray("PlayerLevels")]
	public ListProxy<GlobalSettingsData.PlayerLevel, PlayerLevel> PlayerLevelsXml {
		get {
			return
				new ListProxy<GlobalSettingsData.PlayerLevel,
					GlobalSettingsDataXML.PlayerLevel>(PlayerLevels);
		}
	}

	/// <summary>
	/// Read-only override that returns MultiplayerXml, upcast to the base type. It is null when the
	/// file has no Multiplayer element. ObstacleSettings, SlowMoSettings, StartRaceParameters and
	/// PetSettings below follow the same pattern, each backed by its own XML-typed property.
	/// </summary>
	[XmlIgnore]
	public override GlobalSettingsData.MultiplayerData Multiplayer {
		get {
			return MultiplayerXml;
		}
	}

	[XmlElement("Multiplayer")]
	public MultiplayerData MultiplayerXml { get; set; }

	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.Tier> Tiers { get; set; }

	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.PlayerLevel> PlayerLevels { get; set; }

	[XmlIgnore]
	public override GlobalSettingsData.ObstacleData ObstacleSettings {
		get {
			return ObstacleDataXml;
		}
	}

	[XmlElement("ObstacleSettings")]
	public ObstacleData ObstacleDataXml { get; set; }

	[XmlIgnore]
	public override GlobalSettingsData.SlowMoData SlowMoSettings {
		get {
			return SlowMoDataXml;
		}
	}

	[XmlElement("SlowMoSettings")]
	public SlowMoData SlowMoDataXml { get; set; }

	[XmlIgnore]
	public override GlobalSettingsData.StartRaceParametersData StartRaceParameters {
		get {
			return StartRaceParametersXML;
		}
	}

	[XmlElement("StartRaceParameters")]
	public StartRaceParametersData StartRaceParametersXML { get; set; }

	[XmlIgnore]
	public override GlobalSettingsData.PetData PetSettings {
		get {
			return PetSettingsXML;
		}
	}

	[XmlElement("PetSettings")]
	public PetData PetSettingsXML { get; set; }

	/// <summary>
	/// Not proxied, because FartPreset has no base-class counterpart. The constructor does not
	/// create this list; it is set only when the serializer reads a FartPresets element.
	/// </summary>
	[XmlArray("FartPresets")]
	public System.Collections.Generic.List<FartPreset> FartPresetsXml { get; set; }

	[XmlElement]
	public override float RewardBoxShowRate { get; set; }

	[XmlElement]
	public override float RewardBoxTimeToThink { get; set; }

	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.RewardBoxReward> RewardBoxRewards { get; set; }

	/// <summary>
	/// RewardBoxRewards, RewardAnimalParts and RewardAttachmentParts use the same getter-only proxy
	/// pattern as AnimalsXml. Both reward-part lists share the nested RewardPart type but come from
	/// different XML arrays.
	/// </summary>
	[XmlArray("RewardBoxRewards")]
	public ListProxy<GlobalSettingsData.RewardBoxReward, RewardBoxReward> RewardBoxRewardsXml {
		get {
			return new ListProxy<GlobalSettingsData.RewardBoxReward, RewardBoxReward>(RewardBoxRewards);
		}
	}

	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.RewardPart> RewardAnimalParts { get; set; }
	
	[XmlArray("RewardAnimalParts")]
	public ListProxy<GlobalSettingsData.RewardPart, RewardPart> RewardAnimalPartsXml { 
		get {
			return new ListProxy<GlobalSettingsData.RewardPart, RewardPart>(RewardAnimalParts);
		}
	}

	[XmlIgnore]
	public override System.Collections.Generic.List<GlobalSettingsData.RewardPart> RewardAttachmentParts { get; set; }

	[XmlArray("RewardAttachmentParts")]
	public ListProxy<GlobalSettingsData.RewardPart, RewardPart> RewardAttachmentPartsXml {
		get {
			return new ListProxy<GlobalSettingsData.RewardPart, RewardPart>(RewardAttachmentParts);
		}
	}

	/// <summary>
	/// Cache for FartPressets. It stays null until the first get.
	/// </summary>
	[XmlIgnore]
	private System.Collections.Generic.Dictionary<string, UnityEngine.Color[]> m_fartPressets;
	/// <summary>
	/// Built once, on the first get, from FartPresetsXml. Later changes to FartPresetsXml are not
	/// picked up because the cached dictionary is returned from then on.
	/// </summary>
	[XmlIgnore]
	public System.Collections.Generic.Dictionary<string, UnityEngine.Color[]> FartPressets {
		get {
			if (m_fartPressets != null) {
				return m_fartPressets;
			}
			m_fartPressets = new System.Collections.Generic.Dictionary<string, UnityEngine.Color[]>();
			// Each preset name becomes one dictionary key. A second preset with the same name
			// makes Dictionary.Add throw ArgumentException, and a preset with a null name makes it
			// throw ArgumentNullException.
			foreach (FartPreset p in FartPresetsXml) {
				// The array always has three entries in color_1, color_2, color_3 order. For
				// example, a preset named "a" maps to index 0 = String2Color(Color1), 1 =
				// String2Color(Color2) and 2 = String2Color(Color3).
				m_fartPressets.Add(p.Name, new UnityEngine.Color[]
				{Utils.String2Color(p.Color1),
				 Utils.String2Color(p.Color2),
				 Utils.String2Color(p.Color3)}
				);
			}
			return m_fartPressets;
		}
	}

	/// <summary>
	/// Animal entry whose scalar values are XML attributes. Its three child lists use the same
	/// getter-only proxy pattern as the root, and each list is created in the constructor.
	/// </summary>
	public class Animal : GlobalSettingsData.Animal {
		public Animal() {
			Upgrades = new System.Collections.Generic.List<GlobalSettingsData.Upgrade>();
			Attachments = new System.Collections.Generic.List<GlobalSettingsData.Attachment>();
			ColorOptions = new System.Collections.Generic.List<GlobalSettingsData.ColorOption>();
		}

		[XmlAttribute("type")]
		public override string Type { get; set; }

		[XmlAttribute("name")]
		public override string Name { get; set; }

		[XmlAttribute("tier_index")]
		public override int TierIndex { get; set; }

		[XmlAttribute("price")]
		public override float Price { get; set; }

		[XmlAttribute("diamonds")]
		public override float Diamonds { get; set; }

		[XmlAttribute("delivery_waiting_time")]
		public override float DeliveryWaitingTime { get; set; }

		[XmlAttribute("delivery_diamonds")]
		public override float DeliveryDiamonds { get; set; }

		/// <summary>
		/// Raw fart_preset attribute. HasFartColor looks only at whether this name is non-empty,
		/// not at whether FartColor has been filled in.
		/// </summary>
		[XmlAttribute("fart_preset")]
		public string FartPreset { get; set; }

		[XmlIgnore]
		public override bool HasFartColor {
			get {
				return !String.IsNullOrEmpty(FartPreset);
			}
		}

		[XmlIgnore]
		public override UnityEngine.Color[] FartColor { get; set; }
		
		/// <summary>
		/// Optional EngineParams child element. The EngineParams override returns it, and it is
		/// null when the element is absent.
		/// </summary>
		[XmlElement("EngineParams")]
		public EngineParams EngineParamsXml { get; set; }

		[XmlIgnore]
		public override GlobalSettingsData.EngineParams EngineParams { 
			get {
				return EngineParamsXml;
			}
		}

		[XmlArray("Upgrades")]
		public ListProxy<GlobalSettingsData.Upgrade, Upgrade> UpgradesXml {
			get {
				return new ListProxy<GlobalSettingsData.Upgrade, Upgrade>(Upgrades);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Upgrade> Upgrades { get; set; }

		[XmlArray("Attachments")]
		public ListProxy<GlobalSettingsData.Attachment, Attachment> AttachmentsXml {
			get {
				return new ListProxy<GlobalSettingsData.Attachment, Attachment>(Attachments);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Attachment> Attachments { get; set; }

		[XmlArray("ColorOptions")]
		public ListProxy<GlobalSettingsData.ColorOption, ColorOption> ColorOptionsXml {
			get {
				return new ListProxy<GlobalSettingsData.ColorOption, ColorOption>(ColorOptions);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.ColorOption> ColorOptions { get; set; }
	}

	/// <summary>
	/// Setters cast to the nested XML subclasses. Assigning a base-class instance of another
	/// subclass throws InvalidCastException, while null passes through the cast unchanged.
	/// </summary>
	public class SlowMoData : GlobalSettingsData.SlowMoData {
		public SlowMoData() {}

		[XmlIgnore]
		public override GlobalSettingsData.SlowMoBonuses Bonuses { 
			get {
				return BonusesXml;
			} 
			set {
				BonusesXml = (SlowMoBonuses)value;
			}
		}

		[XmlElement("Bonuses")]
		public SlowMoBonuses BonusesXml { get; set; }
		
		[XmlIgnore]
		public override GlobalSettingsData.SlowMoScores Scores { 
			get {
				return ScoresXml;
			}
			set {
				ScoresXml = (SlowMoScores)value;
			}
		}

		[XmlElement("Scores")]
		public SlowMoScores ScoresXml { get; set; }
	}

	public class SlowMoBonuses : GlobalSettingsData.SlowMoBonuses {
		public SlowMoBonuses() {}

		[XmlElement]
		public override float PlayerToOpponentDistance { get; set; }

		[XmlElement]
		public override float PlayerSpeed { get; set; }

		[XmlElement]
		public override float PlayerUsingBoost { get; set; }
	}

	public class SlowMoScores : GlobalSettingsData.SlowMoScores {
		public SlowMoScores() {}

		[XmlElement]
		public override float LastJump { get; set; }
		
		[XmlElement]
		public override float RegularJump { get; set; }

		[XmlElement]
		public override float OvertakenOpponent { get; set; }
	}

	/// <summary>
	/// Type is a RewardType enum that XmlSerializer writes and reads by member name. The
	/// probabillity attribute name is matched literally, so the file must use that exact spelling.
	/// </summary>
	public class RewardBoxReward : GlobalSettingsData.RewardBoxReward {
		public RewardBoxReward() {}

		[XmlAttribute("type")]
		public override RewardType Type { get; set; }

		[XmlAttribute("value")]
		public override float Value { get; set; }

		[XmlAttribute("probabillity")]
		public override float Probabillity { get; set; }
	}

	/// <summary>
	/// Used for both RewardAnimalParts and RewardAttachmentParts. Each entry carries only its id
	/// attribute.
	/// </summary>
	public class RewardPart : GlobalSettingsData.RewardPart {
		public RewardPart() {}

		[XmlAttribute("id")]
		public override string id { get; set; }
	}

	/// <summary>
	/// Every value is a child element named after its property. Any element that is missing leaves
	/// that value at 0.
	/// </summary>
	public class ObstacleData : GlobalSettingsData.ObstacleData {
		public ObstacleData() {}

		[XmlElement]
		public override float SlowdownBad { get; set; }

		[XmlElement]
		public override float SlowdownGood { get; set; }

		[XmlElement]
		public override float SlowdownPerfect { get; set; }

		[XmlElement]
		public override float BoostSlowdownBad { get; set; }

		[XmlElement]
		public override float BoostSlowdownGood { get; set; }

		[XmlElement]
		public override float BoostSlowdownPerfect { get; set; }

		[XmlElement]
		public override float HeightBad { get; set; }

		[XmlElement]
		public override float HeightGood { get; set; }

		[XmlElement]
		public override float HeightPerfect { get; set; }

		[XmlElement]
		public override float HintDistanceScale { get; set; }

		[XmlElement]
		public override float Hint1UpperBound { get; set; }

		[XmlElement]
		public override float Hint2UpperBound { get; set; }

		[XmlElement]
		public override float Hint3UpperBound { get; set; }
	}

	/// <summary>
	/// Element names differ from the property names: MinimumCoins feeds MinimumCoinsDrop,
	/// MaximumCoins feeds MaximumCoinsDrop, PetWaitTimeSeconds feeds PettingWaitTime and
	/// CoinTimeoutSeconds feeds CoinTimeout.
	/// </summary>
	public class PetData : GlobalSettingsData.PetData {
		public PetData() {}

		[XmlElement("MinimumCoins")]
		public override int MinimumCoinsDrop { get; set; }

		[XmlElement("MaximumCoins")]
		public override int MaximumCoinsDrop { get; set; }

		[XmlElement("PetWaitTimeSeconds")]
		public override float PettingWaitTime { get; set; }

		[XmlElement("CoinTimeoutSeconds")]
		public override float CoinTimeout { get; set; }

		[XmlElement("MoneyPerCoin")]
		public override float MoneyPerCoin { get; set; }
	}
	
	/// <summary>
	/// An upgrade holds a nested UpgradeLevels array. Each level in turn holds an UpgradeChanges
	/// array, so the XML nests three deep under Upgrades.
	/// </summary>
	public class Upgrade : GlobalSettingsData.Upgrade {
		public Upgrade() {
			UpgradeLevels = new System.Collections.Generic.List<GlobalSettingsData.UpgradeLevel>();
		}

		[XmlAttribute("type")]
		public override string Type { get; set; }

		[XmlAttribute("name")]
		public override string Name { get; set; }

		[XmlArray("UpgradeLevels")]
		public ListProxy<GlobalSettingsData.UpgradeLevel, UpgradeLevel> UpgradeLevelsXml {
			get {
				return new ListProxy<GlobalSettingsData.UpgradeLevel, GlobalSettingsDataXML.UpgradeLevel>(UpgradeLevels);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.UpgradeLevel> UpgradeLevels { get; set; }
	}

	/// <summary>
	/// Level, experience threshold and hard cash reward are all read as int attributes, so a
	/// fractional value in the file fails to parse.
	/// </summary>
	public class PlayerLevel : GlobalSettingsData.PlayerLevel {
		public PlayerLevel() {}

		[XmlAttribute("level")]
		public override int Level { get; set; }

		[XmlAttribute("experience_treshold")]
		public override int ExperienceTreshold { get; set; }

		[XmlAttribute("hard_cash_reward")]
		public override int HardCashReward { get; set; }
	}

	public class UpgradeLevel : GlobalSettingsData.UpgradeLevel {
		public UpgradeLevel() {
			UpgradeChanges = new System.Collections.Generic.List<GlobalSettingsData.UpgradeChange>();
		}

		[XmlAttribute("level")]
		public override int Level { get; set; }

		[XmlAttribute("price")]
		public override float Price { get; set; }

		[XmlAttribute("diamonds")]
		public override float Diamonds { get; set; }

		[XmlAttribute("waiting_time")]
		public override float WaitingTime { get; set; }

		[XmlAttribute("delivery_diamonds")]
		public override float DeliveryDiamonds { get; set; }

		[XmlArray("UpgradeChanges")]
		public ListProxy<GlobalSettingsData.UpgradeChange, UpgradeChange> UpgradeChangesXml {
			get {
				return new ListProxy<GlobalSettingsData.UpgradeChange, GlobalSettingsDataXML.UpgradeChange>(UpgradeChanges);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.UpgradeChange> UpgradeChanges { get; set; }
	}
	
	/// <summary>
	/// The XML type attribute is text. TypeXml converts it to and from the EnginePropertyType enum
	/// with the two EnginePropertyMap overloads, and Type holds the enum that callers use.
	/// </summary>
	public class UpgradeChange : GlobalSettingsData.UpgradeChange {
		public UpgradeChange() {}

		[XmlAttribute("type")]
		public string TypeXml {
			get {
				return EnumMap.EnginePropertyMap(Type);
			}
			set {
				Type = EnumMap.EnginePropertyMap(value);
			}
		}

		[XmlIgnore]
		public override EnginePropertyType Type { get; set; }

		[XmlAttribute("value")]
		public override float Value { get; set; }
	}

	public class Attachment : GlobalSettingsData.Attachment {
		public Attachment() {}

		[XmlAttribute("name")]
		public override string Name { get; set; }

		[XmlAttribute("friendly_name")]
		public override string FriendlyName { get; set; }

		[XmlAttribute("soft_price")]
		public override int SoftPrice { get; set; }

		[XmlAttribute("diamond_price")]
		public override int DiamondPrice { get; set; }

		[XmlAttribute("bonus")]
		public override int Bonus { get; set; }
	}
	
	public class ColorOption : GlobalSettingsData.ColorOption {
		public ColorOption() {
			ColorChannelsLowDetails = new System.Collections.Generic.List<GlobalSettingsData.ColorChannel>();
			ColorChannelsHighDetails = new System.Collections.Generic.List<GlobalSettingsData.ColorChannel>();
		}

		/// <summary>
		/// The preview attribute round-trips through Utils.Color2String and Utils.String2Color. The
		/// serializer reads the string, while code uses PreviewColor.
		/// </summary>
		[XmlAttribute("preview")]
		public string PreviewColorXml {
			get {
				return Utils.Color2String(PreviewColor);
			}
			set {
				PreviewColor = Utils.String2Color(value);
			}
		}

		[XmlIgnore]
		public override UnityEngine.Color PreviewColor { get; set; }

		/// <summary>
		/// One ColorChannels XML array backs both the low-detail and high-detail lists. The proxy
		/// receives both lists, and each channel carries its own details attribute.
		/// </summary>
		[XmlArray("ColorChannels")]
		public ColorChannelListProxy ColorChannelsXml {
			get {
				return new ColorChannelListProxy(ColorChannelsLowDetails, ColorChannelsHighDetails);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.ColorChannel> ColorChannelsLowDetails { get; set; }
		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.ColorChannel> ColorChannelsHighDetails { get; set; }
	}

	/// <summary>
	/// Both attributes are string proxies. value converts to a UnityEngine.Color through Utils, and
	/// details converts to DetailsType through the EnumMap.DetailsType overloads.
	/// </summary>
	public class ColorChannel : GlobalSettingsData.ColorChannel {
		public ColorChannel() {}

		[XmlAttribute("value")]
		public string ValueXml {
			get {
				return Utils.Color2String(Value);
			}
			set {
				Value = Utils.String2Color(value);
			}
		}

		[XmlIgnore]
		public override UnityEngine.Color Value { get; set; }

		[XmlAttribute("details")]
		public string DetailsXml {
			get {
				return EnumMap.DetailsType(DetailsType);
			}
			set {
				DetailsType = EnumMap.DetailsType(value);
			}
		}

		[XmlIgnore]
		public override DetailsType DetailsType { get; set; }
	}
	
	/// <summary>
	/// The tier's track type is stored in the map attribute, not in a track_type attribute. Its
	/// events come from a nested Events array.
	/// </summary>
	public class Tier : GlobalSettingsData.Tier {
		public Tier() {
			Events = new System.Collections.Generic.List<GlobalSettingsData.Event>();
		}

		[XmlAttribute("name")]
		public override string Name { get; set; }

		[XmlAttribute("type")]
		public override string Type { get; set; }

		[XmlAttribute("level")]
		public override int Level { get; set; }

		[XmlIgnore]
		public override TrackType TrackType { get; set; }

		[XmlAttribute("map")]
		public string TrackTypeXml {
			get { return EnumMap.MapTrackType(TrackType); }
			set { TrackType = EnumMap.MapTrackType(value); }
		}

		[XmlArray("Events")]
		public ListProxy<GlobalSettingsData.Event, Event> EventsXml {
			get {
				return new ListProxy<GlobalSettingsData.Event, Event>(Events);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Event> Events { get; set; }
	}

	/// <summary>
	/// Obstacle type is a raw int attribute with no enum mapping in this file.
	/// </summary>
	public class Obstacle : GlobalSettingsData.Obstacle {
		public Obstacle() {}

		[XmlAttribute("type")]
		public override int Type { get; set; }

		[XmlAttribute("location")]
		public override float Location { get; set; }

		[XmlAttribute("height_scale")]
		public override float HeightScale { get; set; }
	}

	/// <summary>
	/// An event may carry an optional DailySettings element, which is null when absent, plus three
	/// proxied lists that the constructor creates.
	/// </summary>
	public class Event : GlobalSettingsData.Event {
		public Event() {
			Params = new System.Collections.Generic.List<GlobalSettingsData.Param>();
			Opponents = new System.Collections.Generic.List<GlobalSettingsData.Opponent>();
			Obstacles = new System.Collections.Generic.List<GlobalSettingsData.Obstacle>();
		}

		[XmlAttribute("type")]
		public override string Type { get; set; }

		[XmlAttribute("name")]
		public override string Name { get; set; }

		[XmlElement]
		public override string Description { get; set; }
		
		[XmlElement("DailySettings")]
		public DailySettings DailySettingsXml { get; set; }

		[XmlIgnore]
		public override GlobalSettingsData.DailySettings DailySettings {
			get {
				return DailySettingsXml;
			}
		}

		[XmlArray("Params")]
		public ListProxy<GlobalSettingsData.Param, Param> ParamsXml {
			get {
				return new ListProxy<GlobalSettingsData.Param, Param>(Params);
			}
		}

		[XmlArray("Opponents")]
		public ListProxy<GlobalSettingsData.Opponent, Opponent> OpponentsXml {
			get {
				return new ListProxy<GlobalSettingsData.Opponent, Opponent>(Opponents);
			}
		}

		[XmlArray("Obstacles")]
		public ListProxy<GlobalSettingsData.Obstacle, Obstacle> ObstaclesXml {
			get {
				return new ListProxy<GlobalSettingsData.Obstacle, Obstacle>(Obstacles);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Param> Params { get; set; }

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Opponent> Opponents { get; set; }

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.Obstacle> Obstacles { get; set; }
	}

	public class Param : GlobalSettingsData.Param {
		public Param() {}

		[XmlAttribute("type")]
		public override string Type { get; set; }

		[XmlAttribute("value")]
		public override string Value { get; set; }
	}
	
	/// <summary>
	/// Energy and cooldown come from attributes whose names differ from the properties; for
	/// example, race_lost_cooldown sets CooldownMinutes.
	/// </summary>
	public class DailySettings : GlobalSettingsData.DailySettings {
		public DailySettings() {
			DailyRewards = new System.Collections.Generic.List<GlobalSettingsData.DailyReward>();
		}

		[XmlAttribute("races_per_day")]
		public override int RacesPerDay { get; set; }

		[XmlAttribute("race_lost_cooldown")]
		public override int CooldownMinutes { get; set; }

		[XmlAttribute("energy")]
		public override int Energy { get; set; }

		[XmlAttribute("experience")]
		public override float Experience { get; set; }

		[XmlAttribute("experience_defeat")]
		public override float ExperienceDefeat { get; set; }

		[XmlIgnore]
		public override float[] OpponentJumpProbability { get; set; }

		[XmlAttribute("opponent_engine_multiplier")]
		public override float OpponentEngineMultiplier { get; set; }

		/// <summary>
		/// When writing, a null array becomes an empty attribute value rather than an omitted
		/// attribute. When reading, the setter runs only if the attribute is present, so a missing
		/// attribute leaves OpponentJumpProbability null.
		/// </summary>
		[XmlAttribute("opponent_jump_probability")]
		public string JumpProbabilityXml {
			get {
				if (OpponentJumpProbability == null) return string.Empty;
				return Utils.FloatArrayToString(OpponentJumpProbability);
			}
			set {
				OpponentJumpProbability = Utils.ParseFloatArray(value);
			}
		}

		[XmlArray("DailyRewards")]
		public ListProxy<GlobalSettingsData.DailyReward, DailyReward> DailyRewardsXml {
			get {
				return new ListProxy<GlobalSettingsData.DailyReward, DailyReward>(DailyRewards);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.DailyReward> DailyRewards { get; set; }
	}

	public class DailyReward : GlobalSettingsData.DailyReward {
		public DailyReward() {}

		[XmlAttribute("soft")]
		public override int Soft { get; set; }

		[XmlAttribute("hard")]
		public override int Hard { get; set; }
	}

	/// <summary>
	/// An opponent has its own optional EngineParams and Ai elements, and either is null when its
	/// element is absent. The random_* flags sit alongside the fixed animal_type and
	/// color_option_index values.
	/// </summary>
	public class Opponent : GlobalSettingsData.Opponent {
		public Opponent() {}

		[XmlAttribute("reward")]
		public override float Reward { get; set; }

		[XmlAttribute("exp")]
		public override float Experience { get; set; }

		[XmlAttribute("exp_defeat")]
		public override float ExperienceDefeat { get; set; }

		[XmlAttribute("energy_cost")]
		public override int EnergyCost { get; set; }

		[XmlAttribute("animal_type")]
		public override string AnimalType { get; set; }

		[XmlAttribute("animal_name")]
		public override string AnimalName { get; set; }

		[XmlAttribute("random_animal_type")]
		public override bool RandomAnimalType { get; set; }

		[XmlAttribute("color_option_index")]
		public override int ColorOptionIndex { get; set; }

		[XmlAttribute("random_color_option_index")]
		public override bool RandomColorOptionIndex { get; set; }
		
		[XmlElement("EngineParams")]
		public EngineParams EngineParamsXml { get; set; }

		[XmlIgnore]
		public override GlobalSettingsData.EngineParams EngineParams {
			get {
				return EngineParamsXml;
			}
		}

		[XmlElement("Ai")]
		public Ai AiXml { get; set; }

		[XmlIgnore]
		public override GlobalSettingsData.Ai Ai {
			get {
				return AiXml;
			}
		}
	}
	
	/// <summary>
	/// The parameterless constructor runs before the attributes are applied, so a missing
	/// nerf_factor keeps 1.0 while every other missing attribute stays 0.
	/// </summary>
	public class EngineParams : GlobalSettingsData.EngineParams {
		public EngineParams() {
			NerfFactor = 1.0f;
		}

		/// <summary>
		/// Builds engine values from an EngineParameters instance: AParam goes to AccParam and
		/// VParam goes to SpeedParam. StartSpeed and Gearbox are not copied and stay 0.
		/// </summary>
		public EngineParams(EngineParameters engineParameters) {
			NerfFactor = engineParameters.NerfFactor;
			AccParam = engineParameters.AParam;
			SpeedParam = engineParameters.VParam;
			BoostAccBonus = engineParameters.BoostAccBonus;
			BoostSpeedBonus = engineParameters.BoostSpeedBonus;
			BoostTime = engineParameters.BoostTime;
		}

		[XmlAttribute("nerf_factor")]
		public override float NerfFactor { get; set; }

		[XmlAttribute("acc_param")]
		public override float AccParam { get; set; }

		[XmlAttribute("speed_param")]
		public override float SpeedParam { get; set; }

		[XmlAttribute("start_speed")]
		public override float StartSpeed { get; set; }

		[XmlAttribute("gearbox")]
		public override float Gearbox { get; set; }

		[XmlAttribute("boost_time")]
		public override float BoostTime { get; set; }

		[XmlAttribute("boost_acc_bonus")]
		public override float BoostAccBonus { get; set; }

		[XmlAttribute("boost_speed_bonus")]
		public override float BoostSpeedBonus { get; set; }
	}
	
	/// <summary>
	/// Multiplayer experience values are ints here, so fractional values in the file fail to parse.
	/// The jump_probability attribute uses the same string-to-float-array proxy as DailySettings.
	/// </summary>
	public class MultiplayerData : GlobalSettingsData.MultiplayerData {
		public MultiplayerData() {}
		
		[XmlAttribute("energy_cost")]
		public override int EnergyCost { get; set; }
		
		[XmlAttribute("experience")]
		public override int Experience { get; set; }

		[XmlAttribute("experience_defeat")]
		public override int ExperienceDefeat { get; set; }

		[XmlIgnore]
		public override float[] JumpProbability { get; set; }

		[XmlAttribute("jump_probability")]
		public string JumpProbabilityXml {
			get {
				if (JumpProbability == null) return string.Empty;
				return Utils.FloatArrayToString(JumpProbability);
			}
			set {
				JumpProbability = Utils.ParseFloatArray(value);
			}
		}
	}

	/// <summary>
	/// gear_probability is stored as one attribute string and parsed into GearProbability through
	/// Utils.ParseFloatArray. A null array is written back as an empty string.
	/// </summary>
	public class Ai : GlobalSettingsData.Ai {
		public Ai() {}

		[XmlIgnore]
		public override float[] GearProbability { get; set; }
		
		[XmlAttribute("gear_probability")]
		public string GearProbabilityXml {
			get {
				if (GearProbability == null) return string.Empty;
				return Utils.FloatArrayToString(GearProbability);
			}
			set {
				GearProbability = Utils.ParseFloatArray(value);
			}
		}
	}

	/// <summary>
	/// Each bonus is a flat set of attributes, read in list order from the StartRaceBonuses array.
	/// </summary>
	public class StartRaceBonus : GlobalSettingsData.StartRaceBonus {
		public StartRaceBonus() {}

		[XmlAttribute("fail_min")]
		public override float FailMin { get; set; }

		[XmlAttribute("fail_max")]
		public override float FailMax { get; set; }

		[XmlAttribute("start_speed")]
		public override float StartSpeed { get; set; }

		[XmlAttribute("end_speed")]
		public override float EndSpeed { get; set; }

		[XmlAttribute("distance")]
		public override float Distance { get; set; }

		[XmlAttribute("notification")]
		public override string Notification { get; set; }
	}

	/// <summary>
	/// The constructor creates the bonus list so that StartRaceBonusesXml always has a list to
	/// wrap.
	/// </summary>
	public class StartRaceParametersData : GlobalSettingsData.StartRaceParametersData {
		public StartRaceParametersData() {
			StartRaceBonuses = new System.Collections.Generic.List<GlobalSettingsData.StartRaceBonus>();
		}

		[XmlArray("StartRaceBonuses")]
		public ListProxy<GlobalSettingsData.StartRaceBonus, StartRaceBonus> StartRaceBonusesXml {
			get {
				return new ListProxy<GlobalSettingsData.StartRaceBonus, GlobalSettingsDataXML.StartRaceBonus>(StartRaceBonuses);
			}
		}

		[XmlIgnore]
		public override System.Collections.Generic.List<GlobalSettingsData.StartRaceBonus> StartRaceBonuses { get; set; }
	}

	/// <summary>
	/// Has no GlobalSettingsData counterpart. It exists only to carry the four string attributes of
	/// each FartPresets entry until FartPressets turns them into colors.
	/// </summary>
	public class FartPreset {

		public FartPreset() { }
		
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("color_1")]
		public string Color1 { get; set; }

		[XmlAttribute("color_2")]
		public string Color2 { get; set; }

		[XmlAttribute("color_3")]
		public string Color3 { get; set; }
	}

	#endregion
	#endregion
}
