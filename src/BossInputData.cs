/// <summary>
/// Shares one static boss state: intro, player won, player lost, or none.
/// </summary>
public class BossInputData
{
	public enum State
	{
		playerWon,
		playerLost,
		intro,
		none
	}
	
	public static State m_state;
}
