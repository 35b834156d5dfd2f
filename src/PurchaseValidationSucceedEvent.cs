/// <summary>
/// Records a successful purchase validation, carrying only the item id under ItemId.
/// </summary>
public class PurchaseValidationSucceedEvent : BaseAnalyticsEvent
{
	public PurchaseValidationSucceedEvent (string itemId)
	{
		AddParam ("ItemId", itemId);
	}

	public override string Category 
	{ 
		get { return "PurchaseValidationSucceed"; }
	}
}
