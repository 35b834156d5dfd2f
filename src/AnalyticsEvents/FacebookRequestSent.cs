/*
 * Records a sent Facebook request with its type text and friend count.
 */
namespace AnalyticsEvents
{
	public class FacebookRequestSent : BaseAnalyticsEvent
	{
		public FacebookRequestSent (string type, int friendCount)
		{
			AddParam ("Type", type);
			AddParam ("FriendCount", friendCount.ToString ());
		}

		/// <summary>
		/// Predefined Type values. They are static fields rather than constants, so they can be
		/// reassigned.
		/// </summary>
		public static string TYPE_INVITATION = "Invitation";
		public static string TYPE_MEAT_REQUEST = "Meat request";
		public static string TYPE_MEAT_GIFT = "Meat gift";
		public static string TYPE_MEAT_RETURN = "Meat return";

		public override string Category { get { return "FacebookRequestSent"; } }
	}
}
