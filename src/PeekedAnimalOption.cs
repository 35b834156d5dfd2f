/// <summary>
/// Records viewing an animal option, storing only its animal type.
/// </summary>
public class PeekedAnimalOption : BaseAnalyticsEvent
{
	public PeekedAnimalOption (string animalType)
	{
		AddParam ("AnimalType", animalType);
	}

	public override string Category { get { return "PeekedAnimalOption"; } }
}
