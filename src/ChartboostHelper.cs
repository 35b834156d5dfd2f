/*
 * Hooks the ad SDK's location events so that an ad for the session-start location is shown once it
 * loads, if allowed, and input stays blocked while it is on screen. Initialize must run before any
 * handler can fire, and the shown and closed handlers pair up to toggle InputBlocker.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class ChartboostHelper : MonoBehaviourSingleton<ChartboostHelper> 
{
	private const string LocationName = "sessionStart";
	
	public void Initialize()
	{
		PsdkSingleton<PsdkLocationListnerService>.Instance.onLocationLoadedEvent += HandleOnLocationLoaded;
		PsdkSingleton<PsdkLocationListnerService>.Instance.onClosedEvent += HandleOnClosed;
		PsdkSingleton<PsdkLocationListnerService>.Instance.onShownEvent += this.HandleOnShown;
	}

	void HandleOnShown (string location)
	{
		if(location == LocationName){
			Debug.Log("chartbooss is snown, blocking input");
			InputBlocker.BlockInput(true);
		}
	}

	void HandleOnClosed (string location)
	{
		if(location == LocationName){
			Debug.Log("chartboost is closed, unblocking input");
			InputBlocker.BlockInput(false);
		}
	}


	void HandleOnLocationLoaded (string location)
	{
		Debug.Log("[Chartboost] HandleOnLocationLoaded: " + location.ToString());
		
		// Loaded events for any other location are only logged.
		if (location == LocationName && this.IsAllowedToShowAd()) 
			ShowChartboostAd ();
	}
	
	private void ShowChartboostAd()
	{	
		Debug.Log ("[Chartboost] Showing chartboost ad...");
		var mgr = PsdkSingleton<PSDKMgr>.Instance.GetLocationManagerService();
		// Without a location manager nothing is shown and no status is logged.
		if(mgr == null)
			return;
		var status = mgr.Show(LocationName);
		Debug.Log ("[Chartboost] Showing chartboost ad, status: " + status.ToString());
	}
	
	private bool IsAllowedToShowAd()
	{
		// A missing Player counts as first race completed, so the check then rests only on the
		// current scene not being one of the three race scenes.
		return (
			(Player.Instance != null ? Player.Instance.IsFistRaceCompleted : true) 
				&& Application.loadedLevelName != "Race" 
				&& Application.loadedLevelName != "RaceJungle"
				&& Application.loadedLevelName != "RaceWinter"
			);
	}
}
