/*
 * Turns each Scene value into a Unity level name and loads that level through
 * Application.LoadLevel. Only the race scene does extra work: it stores the current real time in
 * RaceInputData before loading.
 */
using UnityEngine;

public class ScenesController
{
	public enum Scene
	{
		Initialization,
		MainManu,
		Desktop,
		Customize,
		Garage,
		Race,
		RaceSummary,
		Shop,
		Map,
		MyPets
	}

	public static void LoadScene(Scene scene)
	{
		// A value outside the enum matches no case, so nothing loads. Scene.MainManu loads the
		// level named "MainMenu".
		switch (scene)
		{
			case Scene.Initialization:
				Application.LoadLevel("Initialization");
				break;
			case Scene.MainManu:
				Application.LoadLevel("MainMenu");
				break;
			case Scene.Desktop:
				Application.LoadLevel("Desktop");
				break;
			case Scene.Customize:
				Application.LoadLevel("Customize");
				break;
			case Scene.Garage:
				Application.LoadLevel("Garage");
				break;
			case Scene.Race:
				// This is set before LoadLevel, so the stored time marks when the race load was
				// asked for.
				RaceInputData.m_loadingSceneBaseTime = Time.realtimeSinceStartup;
				Application.LoadLevel("Race");
				break;
			case Scene.RaceSummary:
				Application.LoadLevel("RaceSummary");
				break;
			case Scene.Shop:
				Application.LoadLevel("Shop");
				break;
			case Scene.Map:
				Application.LoadLevel("Map");
				break;
			case Scene.MyPets:
				Application.LoadLevel("MyPets");
				break;
		}
	}
}
