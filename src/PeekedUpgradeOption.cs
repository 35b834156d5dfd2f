/// <summary>
/// Records viewing an upgrade option with the animal type, upgrade name and current level as text.
/// </summary>
public class PeekedUpgradeOption : BaseAnalyticsEvent
{
	public PeekedUpgradeOption (string animalType, string name, int currentLevel)
	{
		AddParam ("AnimalType", animalType);
		AddParam ("Name", name);
		AddParam ("CurrentLevel", currentLevel.ToString ());
	}

	public override string Category { get { return "PeekedUpgradeOption"; } }
}
