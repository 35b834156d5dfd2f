/*
 * Records entering the shop, keyed by the scene name passed in.
 */
namespace AnalyticsEvent
{
	public class EnterShop : BaseAnalyticsEvent
	{
		public EnterShop (string sceneName)
		{
			AddParam ("SceneName", sceneName);
		}

		public override string Category { get { return "EnterShop"; } }
	}	
}
