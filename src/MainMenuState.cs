/*
 * Main menu states; Null is an ordinary member, so a zero-initialised value is MainMenu.
 */
using UnityEngine;

public enum MainMenuState
{
	MainMenu,
	Garage,
	Shop,
	Customize,
	PettingZoo,
	Desktop,
	Null,
}
