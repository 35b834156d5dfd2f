/// <summary>
/// Records a failed purchase with the item id, the error message given, and gem, gold and level
/// counts.
/// </summary>
public class PurchaseFailedEvent : BaseAnalyticsEvent
{
	public PurchaseFailedEvent (string itemId, string errorMsg, int gems, int gold, int level)
	{
		AddParam ("ItemId", itemId);
		AddParam ("ErrorMessage", errorMsg);
		AddParam ("Gems", gems.ToString ());
		AddParam ("Gold", gold.ToString ());
		AddParam ("Level", level.ToString ());
	}

	public override string Category 
	{ 
		get { return "PurchaseFailed"; }
	}
}
