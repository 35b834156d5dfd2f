/*
 * Two platform enums for the analytics SDK; only GAPlatform has an explicit None value of zero.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAPlatform {
		None = 0,
		iOS = 1,
		Android = 2
	}

	public enum GAPlatformSignUp {
		iOS,
		Android
	}
}
