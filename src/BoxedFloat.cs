/// <summary>
/// Wraps a float in a class so holders share one changeable value.
/// </summary>
public class BoxedFloat
{
	public BoxedFloat(float val)
	{
		Value = val;
	}
	
	public float Value { get; set; }
}
