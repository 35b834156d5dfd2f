/*
 * Records a Facebook login attempt, with LoginSuccessful sent as True or False.
 */
namespace AnalyticsEvents
{
	public class FacebookLoggedIn : BaseAnalyticsEvent
	{
		public FacebookLoggedIn (bool loginSuccessful)
		{
			AddParam ("LoginSuccessful", loginSuccessful.ToString ());
		}

		public override string Category { get { return "FacebookLoggenId"; } }
	}
}
