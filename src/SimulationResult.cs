/// <summary>
/// Holds the engine parameters used for one simulation, the time it produced and a comment.
/// </summary>
public class SimulationResult
{
	public SimulationResult()
	{}

	public EngineParameters EngineParameters { get; set; }
	public float Time { get; set; }
	public string Comment { get; set; }
}
