/// <summary>
/// Records viewing a color option: the animal type and the option number as text.
/// </summary>
public class PeekedColorOption : BaseAnalyticsEvent
{
	public PeekedColorOption (string animalType, int colorOption)
	{
		AddParam ("AnimalType", animalType);
		AddParam ("ColorOption", colorOption.ToString ());
	}

	public override string Category { get { return "PeekedColorOption"; } }
}
