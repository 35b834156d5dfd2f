/*
 * Records a multiplayer connection failure, tagged with the scene where it happened.
 */
namespace AnalyticsEvent
{
	public class MPConnectionFail : BaseAnalyticsEvent
	{
		public MPConnectionFail(string sceneName)
		{
			AddParam ("SceneName", sceneName);
		}
		
		public override string Category { get { return "MPConnectionFail"; } }
	}
}
