/// <summary>
/// Records a shortfall: the currency mapped by EnumMap.CurrencyTypeMap, plus the needed and owned
/// amounts as culture-formatted floats.
/// </summary>
public class NotEnoughResources : BaseAnalyticsEvent
{
	public NotEnoughResources (CurrencyType currencyType, float moneyNeeded, float moneyOwned)
	{
		AddParam ("CurrencyType", EnumMap.CurrencyTypeMap (currencyType));
		AddParam ("MoneyNeeded", moneyNeeded.ToString ());
		AddParam ("MoneyOwned", moneyOwned.ToString ());
	}

	public override string Category { get { return  "NotEnoughResources"; } }
}
