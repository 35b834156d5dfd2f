/// <summary>
/// Records a purchase attempt with the item id, gold, gems and level; the last three keys are
/// lowercase.
/// </summary>
public class PurchaseAttemptEvent : BaseAnalyticsEvent
{
	public PurchaseAttemptEvent (string itemId, int gold, int gems, int level)
	{
		AddParam ("ItemId", itemId);
		AddParam ("gold", gold.ToString ());
		AddParam ("gems", gems.ToString ());
		AddParam ("level", level.ToString ());
	}

	public override string Category 
	{ 
		get { return "PurchaseAttempt"; }
	}
}
