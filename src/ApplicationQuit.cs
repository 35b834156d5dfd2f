/// <summary>
/// Records food on quitting; the tracker sends -1 when no player energy exists.
/// </summary>
public class ApplicationQuit : BaseAnalyticsEvent
{
	public ApplicationQuit (int food)
	{
		AddParam ("FoodOnQuit", food.ToString ());
	}
	
	public override string Category { get { return "ApplicationQuit"; } }
}
