/*
 * Appends the bad, ok and perfect obstacle counts to three labels, adding to whatever text each
 * already holds.
 */
using UnityEngine;

public class RaceStats : MonoBehaviour
{
	public UILabel m_badObstacles;
	public UILabel m_okObstacles;
	public UILabel m_perfectObstacles;

	public void DisplayStats(RaceStatistics stats)
	{
		m_badObstacles.text += stats.m_badObstacles.ToString();
		m_okObstacles.text += stats.m_okObstacles.ToString();
		m_perfectObstacles.text += stats.m_perfectObstacles.ToString();
	}
}
