/*
 * On Awake, appends the opponent's engine parameters, the player's active animal stats and both
 * sides' race statistics from RaceSummaryInputData to the assigned label groups.
 */
using UnityEngine;

public class DebugSummaryView : MonoBehaviour
{
	public OpponentEngineLabels m_opponentEngineLabels;
	public OpponentEngineLabels m_playerEngineLabels;
	public RaceStats m_playerStats;
	public RaceStats m_opponentStats;

	private void Awake()
	{
		m_opponentEngineLabels.DisplayStats(RaceSummaryInputData.m_opponentEngine.m_engineParameters);
		m_playerEngineLabels.DisplayStats(Player.Instance.ActiveAnimal);
		
		m_playerStats.DisplayStats(RaceSummaryInputData.m_playerStatistics);
		m_opponentStats.DisplayStats(RaceSummaryInputData.m_opponentStatistics);
	}
}
