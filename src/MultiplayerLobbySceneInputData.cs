/// <summary>
/// Declares an empty class that holds no data and has no behavior.
/// </summary>
public class MultiplayerLobbySceneInputData
{
}
