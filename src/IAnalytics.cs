/*
 * Abstract MonoBehaviour base for analytics backends, which receive device data and events.
 */
using UnityEngine;

public abstract class IAnalytics : MonoBehaviour {
	public abstract void SetUserData( string deviceName, string deviceModel, string deviceType );
	public abstract void TrackEvent( BaseAnalyticsEvent analyticsEvent );
}
