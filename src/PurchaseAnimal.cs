/// <summary>
/// Records an animal purchase: the mapped currency type, a culture-formatted float price and the
/// animal name.
/// </summary>
public class PurchaseAnimal : BaseAnalyticsEvent
{
	public PurchaseAnimal (CurrencyType currencyType, float price, string name)
	{
		AddParam ("CurrencyType", EnumMap.CurrencyTypeMap (currencyType));
		AddParam ("Price", price.ToString ());
		AddParam ("Name", name);
	}

	public override string Category { get { return "PurchaseAnimal"; } }
}
