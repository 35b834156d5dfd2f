/// <summary>
/// Records entering the more-apps screen; the event carries no parameters.
/// </summary>
public class EnterMoreApps : BaseAnalyticsEvent 
{
	public EnterMoreApps ()
	{

	}

	public override string Category { get { return "EnterMoreApps"; } }
}
