/*
 * Builds a tree of onboarding events whose Category is a colon-joined path from the root down.
 * Each override appends its own segment to base.Category, so the chain climbs from the class up to
 * OnboardingProgress, which returns "Onboarding". Every constructor chains to
 * OnboardingProgress(), which logs the full Category once per instance. Adding a step means
 * subclassing the right parent and appending one segment.
 */
using UnityEngine;

public class OnboardingProgress : BaseAnalyticsEvent 
{

	public OnboardingProgress()
	{
		// Category is virtual, so this call in the base constructor runs the most-derived
		// override; for SwipeAndHold it logs Onboarding:RunAway:SwipeAndHold. That works only
		// because each override joins constant strings and reads no subclass field.
		Debug.Log ("********************* " + Category + " CREATED ********************");
	}
	
	public override string Category { get { return "Onboarding"; } }
	
}

public class OnboardingIntro : OnboardingProgress 
{
	public OnboardingIntro()
	{
	}
	
	/// <summary>
	/// Direct child of the root, giving Onboarding:OnboardingIntro.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingIntro"; } }
}

public class RunAway : OnboardingProgress 
{
	public RunAway()
	{
	}
	
	public override string Category { get { return base.Category + ":RunAway"; } }
}

public class SwipeAndHold : RunAway 
{
	public SwipeAndHold()
	{
	}
	
	/// <summary>
	/// Derives from RunAway, so the path has three segments: Onboarding:RunAway:SwipeAndHold.
	/// </summary>
	public override string Category { get { return base.Category + ":SwipeAndHold"; } }
}

public class OnboardingSlingResult : RunAway 
{
	public OnboardingSlingResult(float param)
	{
		// The base constructor has already logged before this runs, and the float is formatted in
		// the current culture.
		AddParam ("Value", param.ToString ());
	}
	
	/// <summary>
	/// Gives Onboarding:RunAway:OnboardgingSlingResult.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardgingSlingResult"; } }
}

public class TapToJump : RunAway 
{
	public TapToJump()
	{
	}
	public override string Category { get { return base.Category + ":TapToJump"; } }
}

public class TapToBoost : RunAway 
{
	public TapToBoost()
	{
	}
	public override string Category { get { return base.Category + ":TapToBoost"; } }
}

public class Outro : OnboardingProgress 
{
	public Outro()
	{
	}
	
	public override string Category { get { return base.Category + ":Outro"; } }
}

public class OnboardingAnimalPurchase : OnboardingProgress 
{
	public OnboardingAnimalPurchase()
	{
	}
	
	/// <summary>
	/// Parent of the three purchase steps below, and it can also be sent on its own as
	/// Onboarding:OnboardingAnimalPurchase.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingAnimalPurchase"; } }
}

public class OnboardingAnimalPurchaseIntro : OnboardingAnimalPurchase 
{
	public OnboardingAnimalPurchaseIntro()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingAnimalPurchaseIntro"; } }
}

public class OnboardingAnimalPurchaseAttempt : OnboardingAnimalPurchase 
{
	public OnboardingAnimalPurchaseAttempt()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingAnimalPurchaseAttempt"; } }
}

public class OnboardingAnimalPurchaseConfirmation : OnboardingAnimalPurchase 
{
	public OnboardingAnimalPurchaseConfirmation()
	{
	}
	
	/// <summary>
	/// Gives Onboarding:OnboardingAnimalPurchase:OnboardingAnimalPurchaseConfirmation.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingAnimalPurchaseConfirmation"; } }
}

public class OnboardingBossFight : OnboardingProgress 
{
	public OnboardingBossFight()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingBossFight"; } }
}

public class OnboardingBossFightStart : OnboardingBossFight 
{
	public OnboardingBossFightStart()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingBossFightStart"; } }
}

public class OnboardingBossFightFrogged : OnboardingBossFight 
{
	public OnboardingBossFightFrogged()
	{
	}
	
	/// <summary>
	/// Gives Onboarding:OnboardingBossFight:OnboardingBossFightFrogged.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingBossFightFrogged"; } }
}

public class OnboardingRunForGold : OnboardingProgress 
{
	public OnboardingRunForGold()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingRunForGold"; } }
}

public class OnboardingBonusCoins : OnboardingRunForGold 
{
	public OnboardingBonusCoins()
	{
	}
	
	/// <summary>
	/// Gives Onboarding:OnboardingRunForGold:OnboardingBonusCoins.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingBonusCoins"; } }
}

public class OnboardingUpgrade : OnboardingProgress 
{
	public OnboardingUpgrade()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingUpgrade"; } }
}

public class OnboardingUpgradePurchase : OnboardingUpgrade 
{
	public OnboardingUpgradePurchase()
	{
	}
	
	public override string Category { get { return base.Category + ":OnboardingUpgradePurchase"; } }
}

public class OnboardingUpgradeSpeedup : OnboardingUpgrade 
{
	public OnboardingUpgradeSpeedup()
	{
	}
	
	/// <summary>
	/// Gives Onboarding:OnboardingUpgrade:OnboardingUpgradeSpeedup.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingUpgradeSpeedup"; } }
}

public class OnboardingFinished : OnboardingProgress 
{
	public OnboardingFinished()
	{
	}
	
	/// <summary>
	/// Direct child of the root, giving Onboarding:OnboardingFinished.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingFinished"; } }
}

public class OnboardingTournament : OnboardingProgress 
{
	public OnboardingTournament()
	{
	}
	
	/// <summary>
	/// Direct child of the root with no subclasses here, so its path has two segments.
	/// </summary>
	public override string Category { get { return base.Category + ":OnboardingTournament"; } }
}
