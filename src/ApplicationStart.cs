/// <summary>
/// Records the food amount at app start under the FoodOnStart key.
/// </summary>
public class ApplicationStart : BaseAnalyticsEvent
{
	public ApplicationStart (int food)
	{
		AddParam ("FoodOnStart", food.ToString ());
	}

	public override string Category { get { return "ApplicationStart"; } }
}
