/// <summary>
/// Records a purchase validation event carrying only the item id.
/// </summary>
public class PurchaseValidaingEvent : BaseAnalyticsEvent
{
	public PurchaseValidaingEvent (string itemId)
	{
		AddParam ("ItemId", itemId);
	}

	public override string Category 
	{ 
		get { return "PurchaseValidaing"; }
	}
}
