using UnityEngine;
using System.Collections.Generic;
using System; 
 
public class NativeNotificationListener : MonoBehaviour {
	

	public   bool debug 						= true;
	
	static bool _instanceFound				    = false;	// If an instance has been found before.
	
	
	
	///-----------------------------------------------
	///  Events
	///-----------------------------------------------
	
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		
		// Keeps just one listener across scenes, using the static flag to tell whether one already
		// exists.
		NativeNotificationAgent.RetainGameObject(ref _instanceFound, gameObject);
	}
	
	
	
	
	//---------------------------------------------------------------------------
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		// Subscribing in OnEnable and removing in OnDisable stops a disabled or destroyed listener
		// from receiving the static event.
		NativeNotificationAgent.OnNotificationClicked += OnNotificationClicked;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable() {
		NativeNotificationAgent.OnNotificationClicked -= OnNotificationClicked;
	}
	





	///-----------------------------------------------
	///  Callback Delegates
	///-----------------------------------------------
	
	
	/// <summary>
	/// Raises the received notification event.
	/// </summary>
	/// <param name='notification'>
	/// Notification.
	/// </param>
	void OnNotificationClicked(Dictionary<string, string> notification) {
		
		if ( debug )	{
			Debug.Log ( GetType().ToString () + "::OnNotificationClicked fired. notification.fields -> "+notification.Count );		
			
			
			List<string>keys 	= new List<string>(notification.Keys);
			for(int i=0 ; i< keys.Count ; i++){
				string key 		= keys[i];
				// Null keys or values are skipped so the log loop does not stop partway through.
				if ( key == null	) 	continue;
				
				string value 	= notification[key];
				if ( value == null	)	continue;
				
				Debug.Log ( "notification[\""+key+"\"] -> "+value );
			}
		}
	}	
	
	
	
	
	
	
}
