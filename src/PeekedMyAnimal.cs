/// <summary>
/// Records viewing an owned animal, storing the given name under Name.
/// </summary>
public class PeekedMyAnimal : BaseAnalyticsEvent
{
	public PeekedMyAnimal (string name)
	{
		AddParam ("Name", name);
	}

	public override string Category { get { return "PeekedMyAnimal"; } }
}
