/*
 * Holds one global static flag, ShadowRacing, settable from any code.
 */
using UnityEngine;

public class DevSettings
{
    public static bool ShadowRacing { get; set; }

	public DevSettings()
	{
	}
}
