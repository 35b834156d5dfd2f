/*
 * Bit-flag scene ids, so one mask can name several scenes; AllRaceScenes joins the three race
 * flags.
 */
using UnityEngine;

public enum SceneType
{
	None = 0,
	Everything = -1,
	Initialization = 1 << 0,
	MainMenu = 1 << 1,
	Race = 1 << 2,
	RaceJungle = 1 << 3,
	RaceWinter = 1 << 4,
	MyPets = 1 << 5,
	Desktop = 1 << 6,
    Map = 1 << 7,
    Boss = 1 << 8,
    CashShop = 1 << 9,
    FirstRaceBossOutro = 1 << 10,
    LoadingScreen = 1 << 11,
	Ladder = 1 << 12,
	Daily = 1 << 13,
	AllRaceScenes = Race | RaceJungle | RaceWinter,
	/// <summary>
	/// Everything is -1, with all bits set, so clearing MainMenu's bit keeps every other bit.
	/// </summary>
	AllScenesExceptMenu = Everything & ~MainMenu,
}
