/// <summary>
/// Records an upgrade purchase attempt with the mapped currency, float price, upgrade name and
/// current upgrade level, without an animal type.
/// </summary>
public class PurchaseUpgradeAttemp : BaseAnalyticsEvent
{
	public PurchaseUpgradeAttemp (CurrencyType currencyType, float price, string name, int currentUpgradeLevel)
	{
		AddParam ("CurrencyType", EnumMap.CurrencyTypeMap (currencyType));
		AddParam ("Price", price.ToString ());
		AddParam ("Name", name);
		AddParam ("CurrentUpgradeLevel", currentUpgradeLevel.ToString ());
	}

	public override string Category { get { return "PurchaseUpgradeAttemp"; } }
}
