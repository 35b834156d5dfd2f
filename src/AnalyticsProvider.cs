/*
 * Builds a list of analytics back ends from the assigned prefabs and sends each tracked event to
 * every one of them. Awake instantiates each prefab, adds the copy to a static list, and passes
 * device name, model and type to each back end in that list. TrackEvent is static, so any code can
 * call it once a provider has woken.
 */
using System.Collections.Generic;
using UnityEngine;


public class AnalyticsProvider : MonoBehaviour
{
	/// <summary>
	/// Static, so back ends added by every provider instance build up in one shared list.
	/// </summary>
	private static List<IAnalytics> m_analytics = new List<IAnalytics>();
	
	public IAnalytics[] m_analyticsPrefabs;
	
	private void Awake()
	{
		if (m_analyticsPrefabs.Length == 0)
		{
			return;
		}
		
		foreach(IAnalytics analytics in m_analyticsPrefabs)
		{
			IAnalytics newAnalytics = (IAnalytics)Instantiate(analytics);
			if (newAnalytics == null)
			{
				Debug.LogError("Couldn't instantiate analytics prefab");
			}
			else
			{
				m_analytics.Add(newAnalytics);
			}
		}
		
		foreach (IAnalytics analytics in m_analytics)
		{
			analytics.SetUserData(SystemInfo.deviceName, SystemInfo.deviceModel, SystemInfo.deviceType.ToString());
		}
	}
	
	public static void TrackEvent(BaseAnalyticsEvent analyticsEvent)
	{
		Debug.Log("Event logged: " + analyticsEvent.GetType().Name);

		foreach (IAnalytics analytics in m_analytics)
		{
			analytics.TrackEvent(analyticsEvent);
		}
	}
}
