/*
 * Appends lines to a UI label, or clears it, for tool log output.
 */
using UnityEngine;

public class BalanceToolLog : MonoBehaviour {
	
	public UILabel m_logLabel;

	public void AddLog(string text)
	{
		m_logLabel.text += (text + '\n');
	}
	
	public void Clear()
	{
		m_logLabel.text = string.Empty;
	}
}
