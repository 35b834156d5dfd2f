/// <summary>
/// Records an animal purchase attempt with the same three parameters as PurchaseAnimal: currency,
/// price and name.
/// </summary>
public class PurchaseAnimalAttemp : BaseAnalyticsEvent
{
	public PurchaseAnimalAttemp (CurrencyType currencyType, float price, string name)
	{
		AddParam ("CurrencyType", EnumMap.CurrencyTypeMap (currencyType));
		AddParam ("Price", price.ToString ());
		AddParam ("Name", name);
	}

	public override string Category { get { return  "PurchaseAnimalAttemp"; } }
}
