/// <summary>
/// Records leaving the shop, keyed by the scene name passed in.
/// </summary>
public class LeaveShop : BaseAnalyticsEvent
{
	public LeaveShop (string sceneName)
	{
		AddParam ("SceneName", sceneName);
	}

	public override string Category { get { return "LeaveShop"; } }
}
