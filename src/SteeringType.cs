/// <summary>
/// Sources of steering input: Human, CPU or Network.
/// </summary>
public enum SteeringType
{
	Human,
	CPU,
    Network
}
