/// <summary>
/// Records a failed purchase validation, carrying only the item id under ItemId.
/// </summary>
public class PurchaseValidationFailedEvent : BaseAnalyticsEvent
{
	public PurchaseValidationFailedEvent (string itemId)
	{
		AddParam ("ItemId", itemId);
	}

	public override string Category 
	{ 
		get { return "PurchaseValidationFailed"; }
	}
}
