/*
 * Base event: subclasses supply Category and fill a name-to-value dictionary through AddParam.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseAnalyticsEvent
{
	public abstract string Category { get; }
	public Dictionary<string, string> Parameters { get; set; }

	public BaseAnalyticsEvent()
	{
		Parameters = new Dictionary<string, string>();
	}

	public void AddParam (string name, string value)
	{
		// Dictionary.Add throws on a repeated or null name.
		Parameters.Add (name, value);
	}

}
