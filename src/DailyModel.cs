/*
 * Answers daily-battle questions from the tier event that Awake takes from RaceInputData.
 */
using UnityEngine;

public class DailyModel : MonoBehaviour
{
	private DailyBattleTierEvent m_event;

	public int GetReward (int day_offset)
	{
		// A negative offset returns 0 without asking the event.
		if (day_offset < 0) { return 0; }
		return m_event.GetReward (null, day_offset);
	}

	public bool WonToday ()
	{
		return m_event.IsWonToday ();
	}

	public bool WonYesterday ()
	{
		int target = 0;
		if (WonToday ()) {
			target = 1;
		}
		// A win today already counts in DaysInARow, so the streak must then exceed 1. A streak of
		// 1 with a win today means yesterday was not won.
		return (m_event.DaysInARow > target);
	}

	private void Awake ()
	{
		m_event = RaceInputData.m_tierEvent as DailyBattleTierEvent;
	}
}
