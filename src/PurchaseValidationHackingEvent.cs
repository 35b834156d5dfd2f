/// <summary>
/// Records a validation flagged as hacking, carrying only the item id.
/// </summary>
public class PurchaseValidationHackingEvent : BaseAnalyticsEvent
{
	public PurchaseValidationHackingEvent (string itemId)
	{
		AddParam ("ItemId", itemId);
	}

	public override string Category 
	{ 
		get { return "PurchaseValidationHacking"; }
	}
}
