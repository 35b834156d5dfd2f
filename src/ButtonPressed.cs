/// <summary>
/// Records a button press with its label and the screen as mapped by EnumMap.ScreenTypeMap.
/// </summary>
public class ButtonPressed : BaseAnalyticsEvent
{
	public ButtonPressed (string label, ScreenType screen)
	{
		AddParam ("Label", label);
		AddParam ("Screen", EnumMap.ScreenTypeMap (screen));
	}

	public override string Category { 
		get { return "Button"; }
	}
}
