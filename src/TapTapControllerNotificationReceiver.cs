/*
 * Base for objects told whether a tap came early, inside the timing window or late, along with a
 * score.
 */
using UnityEngine;

public abstract class TapTapControllerNotificationReceiver : MonoBehaviour 
{
	#region Public Types
	public enum NotificationType
    {
        TooEarly,
        InSpot,
        TooLate
    }
	#endregion

	#region Public interface
	public abstract void Notify(NotificationType type, float score);
	#endregion
}
