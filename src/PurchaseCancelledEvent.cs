/// <summary>
/// Records a cancelled purchase: the item id plus gem, gold and level counts, with capitalized
/// keys.
/// </summary>
public class PurchaseCancelledEvent : BaseAnalyticsEvent
{
	public PurchaseCancelledEvent (string itemId, int gems, int gold, int level)
	{
		AddParam ("ItemId", itemId);
		AddParam ("Gems", gems.ToString ());
		AddParam ("Gold", gold.ToString ());
		AddParam ("Level", level.ToString ());
	}

	public override string Category 
	{ 
		get { return "PurchaseCancelled"; }
	}
}
