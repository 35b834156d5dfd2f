/// <summary>
/// Records a completed upgrade purchase: animal type, mapped currency, culture-formatted price,
/// upgrade name and the level as text.
/// </summary>
public class PurchaseUpgrade : BaseAnalyticsEvent
{
	public PurchaseUpgrade (string animalType, CurrencyType currencyType, float price, string name, int level)
	{
		AddParam ("AnimalType", animalType);
		AddParam ("CurrencyType", EnumMap.CurrencyTypeMap (currencyType));
		AddParam ("Price", price.ToString ());
		AddParam ("Name", name);
		AddParam ("Level", level.ToString ());
	}

	public override string Category { get { return "PurchaseUpgrade"; } }
}
