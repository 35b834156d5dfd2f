/*
 * Buffers resource events in a static set, merging events of the same kind by summing their
 * amounts. On NotifyApplicationLeave, it sends each merged event through
 * AnalyticsProvider.TrackEvent and starts an empty set.
 */
using System.Collections.Generic;
using System.Linq;
using AnalyticsEvent;
using UnityEngine;

public static class ResourceEventsManager {
	static HashSet<ResourceEvent> s_eventsToSubmit = null;

	public static
	void NotifyResourceEvent( ResourceEvent analEvent ) {
		if ( s_eventsToSubmit == null ) {
			s_eventsToSubmit = new HashSet<ResourceEvent>();
		}

		if ( !s_eventsToSubmit.Any( item => item.TypeEquals( analEvent ) ) ) {
			s_eventsToSubmit.Add( analEvent );
			Debug.Log( "Resource Events: added event " + analEvent.ToString() );
		} else {
			// Adds to the first stored event of that kind. For example, two ShoppingSink calls of
			// 50 "hard" for "lion" leave one event with an amount of 100. The stored object is the
			// caller's first instance, and it is changed in place.
			s_eventsToSubmit.First( item => item.TypeEquals( analEvent ) ).amount += analEvent.amount;
		}
	}

	public static
	void NotifyApplicationLeave() {
		Debug.Log( "Resource Events: submitting events..." );
		if ( s_eventsToSubmit == null ) return;

		foreach ( ResourceEvent ev in s_eventsToSubmit ) {
			AnalyticsProvider.TrackEvent( ev );
			Debug.Log( "Resource Events: submitted " + ev.ToString() );
		}

		s_eventsToSubmit = new HashSet<ResourceEvent>();
	}
}
