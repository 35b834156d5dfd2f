/*
 * Exposes the app version as a static string fetched on every read.
 */
using UnityEngine;

public class BundleVersion
{
	public BundleVersion() {}

	public static string Value
	{
		get { return BellaTroAndroidLib.Utils.GetAppVersion(); }
	}
}
