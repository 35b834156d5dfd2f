/// <summary>
/// Base for purchase events that keep currency, price, gem and gold amounts and a receipt as typed
/// properties instead of parameters; subclasses still supply Category.
/// </summary>
public abstract class BaseBusinessEvent : BaseAnalyticsEvent
{
	public string Currency { get; set; }
	public float Price { get; set; }
	public float GemsAmount { get; set; }
	public float GoldAmount { get; set; }
	public PurchaseReceipt PurchaseReceipt { get; set; }

	public BaseBusinessEvent(string currency, float price, float gemsAmount, float goldAmout, PurchaseReceipt purchaseReceipt)
	{
		Currency = currency;
		Price = price;
		GemsAmount = gemsAmount;
		GoldAmount = goldAmout;
		PurchaseReceipt = purchaseReceipt;
	}
}
