/// <summary>
/// Defines the game's analytics events. Each subclass names a fixed Category and, in its
/// constructor, stores string parameters with AddParam. The ResourceEvent branch works differently:
/// it fills public fields for flow direction, currency, amount, item type and item id.
/// ResourceEventsManager merges those fields by kind and sums their amounts before sending.
/// Constant strings on some classes supply the values that callers pass in.
/// </summary>
public class RateMe : BaseAnalyticsEvent {
	public enum Actions { Close, CloseDontAsk, Rate1to4, Rate5 };

	public
	override string Category { get { return "RateMe"; } }

	public RateMe( Actions action ) {
		AddParam( "Action", action.ToString() );
	}
}

public class ResetRace : BaseAnalyticsEvent {
	public override string Category { get { return "ResetRace"; } }

	public ResetRace( int tierNumber, string eventType, float race_percent_done ) {
		AddParam( "TierNumber", tierNumber.ToString() );
		AddParam( "EventType", eventType );
		// Scales the fraction by 100 and truncates toward zero before formatting. For example,
		// 0.456 becomes 45.6 and then 45, and 0.999 becomes 99.
		AddParam( "RacePercentDone", ( (int)( race_percent_done * 100f ) ).ToString() );
	}
}

namespace AnalyticsEvent {
	/**
	* Analytics resource as defined here: http://www.gameanalytics.com/docs/design-events
	*/
	public class ResourceEvent : BaseAnalyticsEvent {
		/// <summary>
		/// These currency identifiers are stored in the currency field. DeliverySink fixes the hard
		/// value, and both energy classes fix the energy value.
		/// </summary>
		public readonly static string HARD_CURRENCY = "hard";
		public readonly static string SOFT_CURRENCY = "soft";
		public readonly static string ENERGY_CURRENCY = "energy";

		/// <summary>
		/// Source marks resources gained and Sink marks resources spent. The subclass constructors
		/// set it, never callers.
		/// </summary>
		public GameAnalyticsSDK.GA_Resource.GAResourceFlowType flowType;
		public string currency;
		public float amount;
		public string itemType;
		public string itemId;

		public override string Category { get { return "Resource"; } }

		/// <summary>
		/// Compares every field except amount, so two events differing only in amount count as the
		/// same kind. Equals is not overridden, so a HashSet still holds them as separate objects.
		/// The manager relies on this method rather than the set to merge them.
		/// </summary>
		public bool TypeEquals( ResourceEvent v ) {
			return ( flowType == v.flowType &&
				    currency == v.currency &&
				    itemType == v.itemType &&
				    itemId == v.itemId );
		}

		/// <summary>
		/// Used in the manager's debug log lines.
		/// </summary>
		public override string ToString() {
			return string.Format( "[ResourceEvent: flowType: {0}, currency: {1}, amount: {2}, itemType: {3}, itemId: {4}]", flowType, currency, amount, itemType, itemId );
		}
	}

	/**
	* reward is sent back by server [SOURCE]
	*/
	public class RewardSource : ResourceEvent {
		/// <summary>
		/// A gain whose itemId records what produced it. The currency is chosen by the caller.
		/// </summary>
		public RewardSource( float amount, string currency, string source ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource;
			this.currency = currency;
			this.amount = amount;
			itemType = "reward";
			itemId = source; // earned by winning race, whatever
		}
	}

	/**
	* currency or items being purchased [SINK]
	*/
	public class ShoppingSink : ResourceEvent {
		/// <summary>
		/// A spend tagged "purchase"; the cost is stored as the amount.
		/// </summary>
		public ShoppingSink( float cost, string currency, string itemId ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink;
			this.currency = currency;
			this.amount = cost;
			itemType = "purchase";
			this.itemId = itemId; // animalType, powerupSettings.PowerupType, first/next level for EXP...
		}
	}

	/**
	* runner delivered [SINK]
	*/
	public class DeliverySink : ResourceEvent {
		/// <summary>
		/// The currency is always hard here, so callers give only the cost and the item.
		/// </summary>
		public DeliverySink( float cost, string itemId ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink;
			currency = ResourceEvent.HARD_CURRENCY;
			this.amount = cost;
			itemType = "delivery";
			this.itemId = itemId; // animalType
		}
	}

	/**
	* IAP purchase [SOURCE]
	*/
	public class IAPSource : ResourceEvent {
		/// <summary>
		/// The itemId is always "IAP", so all purchases of one currency merge into a single event.
		/// </summary>
		public IAPSource( float amount, string currency ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource;
			this.currency = currency;
			this.amount = amount;
			itemType = "currencyPurchase";
			itemId = "IAP";
		}
	}

	/**
	* energy spent on a race [SINK]
	*/
	public class RaceEnergySink : ResourceEvent {
		/// <summary>
		/// Energy spent, grouped by the race type passed in.
		/// </summary>
		public RaceEnergySink( float amount, string raceType ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink;
			currency = ResourceEvent.ENERGY_CURRENCY;
			this.amount = amount;
			itemType = "energyForRace";
			itemId = raceType; // raceType
		}
	}

	/**
	* IAP OR ADS(REWARDED VIDEO) purchase [SOURCE]
	*/
	public class EnergySource : ResourceEvent {
		/// <summary>
		/// Energy gained, grouped by the purchase way passed in.
		/// </summary>
		public EnergySource( float amount, string purchaseWay ) {
			flowType = GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource;
			currency = ResourceEvent.ENERGY_CURRENCY;
			this.amount = amount;
			itemType = "energyPurchase";
			itemId = purchaseWay; // AD | IAP
		}
	}

	/// <summary>
	/// Records the reward's Type and Value as strings.
	/// </summary>
	public class RewardBoxGotReward : BaseAnalyticsEvent {
		public RewardBoxGotReward( GlobalSettingsData.RewardBoxReward reward ) {
			AddParam( "RewardType", reward.Type.ToString() );
			AddParam( "RewardValue", reward.Value.ToString() );
		}

		public
		override string Category { get { return "RewardBoxOpened"; } }
	}

	public class RewardBoxSkipped : BaseAnalyticsEvent {
		/// <summary>
		/// The count comes from the caller; it is sent as given.
		/// </summary>
		public RewardBoxSkipped( int skipsInARow ) {
			AddParam( "SkipsInARow", skipsInARow.ToString() );
		}

		public
		override string Category { get { return "RewardBoxSkipped"; } }
	}

	public class RewardedAd : BaseAnalyticsEvent {
		public RewardedAd( string source ) {
			AddParam( "Source", source );
		}

		public
		override string Category { get { return "RewardedAd"; } }
	}
}

namespace AnalyticsEvents {
	/// <summary>
	/// The Step parameter is always the private constant. The two public constants are substep
	/// values that callers can pass.
	/// </summary>
	public class RunForCashTutorial : BaseAnalyticsEvent {
		public static string TUTORIAL_FIRED = "Run for cash tutorial fired";
		public static string TUTORIAL_FINISHED = "Run for cash tutorial finished";
		private static string TUTORIAL_STEP = "Run for cash";

		public
		override string Category { get { return "RunForCashTutorial"; } }

		public RunForCashTutorial( string substep ) {
			AddParam( "Step", TUTORIAL_STEP );
			AddParam( "Substep", substep );
		}
	}
}

namespace AnalyticsEvent {
	public class SceneLoadingTime : BaseAnalyticsEvent {
		public
		override string Category { get { return "SceneLoadingTime"; } }

		public SceneLoadingTime( string sceneName, float time ) {
			AddParam( "SceneName", sceneName );
			AddParam( "time", time.ToString() );
		}
	}
}

/// <summary>
/// These three events carry no parameters; only their Category tells them apart.
/// </summary>
public class UpgradeHustleAttemptEvent : BaseAnalyticsEvent {
	public
	override string Category { get { return "UpgradeHustleAttempt"; } }

	public UpgradeHustleAttemptEvent() {
	}
}

public class UpgradeHustleAcceptedEvent : BaseAnalyticsEvent {
	public
	override string Category { get { return "UpgradeHustleAccepted"; } }

	public UpgradeHustleAcceptedEvent() {
	}
}

public class UpgradeHustleDismissedEvent : BaseAnalyticsEvent {
	public
	override string Category { get { return "UpgradeHustleDismissed"; } }

	public UpgradeHustleDismissedEvent() {
	}
}

namespace AnalyticsEvents {
	/// <summary>
	/// Same layout as RunForCashTutorial, with its own Step and substep constants.
	/// </summary>
	public class UpgradeTutorial : BaseAnalyticsEvent {
		public static string TUTORIAL_FIRED = "Upgrade tutorial fired";
		public static string TUTORIAL_FINISHED = "Upgrade tutorial finished";
		private static string TUTORIAL_STEP = "Upgrade";

		public
		override string Category { get { return "UpgradeTutorial"; } }

		public UpgradeTutorial( string substep ) {
			AddParam( "Step", TUTORIAL_STEP );
			AddParam( "Substep", substep );
		}
	}
}
