/*
 * Game screens; a zero-initialised value is Undefined.
 */
using UnityEngine;

public enum ScreenType
{
	Undefined,
	SplashScreen,
	Desktop,
	MainMenu,
	Map,
	Race,
	Shop,
	Upgrade,
	Customize,
	MyPets
}
