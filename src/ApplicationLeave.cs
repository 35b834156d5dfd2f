/// <summary>
/// Records food on leaving the app; the quit path in the tracker passes -1 when no player energy
/// exists.
/// </summary>
public class ApplicationLeave : BaseAnalyticsEvent
{
	public ApplicationLeave (int food)
	{
		AddParam ("FoodOnLeave", food.ToString ());
	}
	
	public override string Category { get { return "ApplicationLeave"; } }
}
