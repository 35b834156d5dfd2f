/// <summary>
/// Records the food amount when the app is entered, under the FoodOnEnter key.
/// </summary>
public class ApplicationEnter : BaseAnalyticsEvent
{
	public ApplicationEnter (int food)
	{
		AddParam ("FoodOnEnter", food.ToString ());
	}

	public override string Category { get { return "ApplicationEnter"; } }
}
