/*
 * Race-scene step that follows the boss map step. It fires in a race level once boss_map and
 * run_for_cash_race are both complete. Apply marks the step done immediately and logs an analytics
 * event.
 */
using UnityEngine;
using System;

public class BossFightRaceTutorial : BaseTutorialStep
{
	public override string StepId
	{
		get { return "boss_race"; }
	}

	public override void Apply()
	{
		Debug.Log("BossFightRaceTutorial.Apply()");

		// tutorialmanager will not utilise flag completion (breaks tutorial if killed in the middle)
		WasCompleted = true;

		AnalyticsProvider.TrackEvent(new OnboardingBossFightFrogged());
	}

	public override bool ConditionsMet()
	{
		if(WasCompleted)
		{
			return false;
		}

		if(!TutorialManager.Instance.WasStepCompleted("boss_map"))
		{
			return false;
		}

		if(!(TutorialManager.Instance.WasStepCompleted("run_for_cash_race")))
		{
			return false;
		}

		// This checks containment in one joined string, so "Race", "RaceJungle" and "RaceWinter"
		// all pass.
		if(!"RaceRaceJungleRaceWinter".Contains(Application.loadedLevelName))
		{
			return false;
		}

		return true;
	}

	protected override void OnScreenLocked(object sender)
	{
	}
	
	protected override void OnScreenUnlocked(object sender)
	{
		base.OnScreenUnlocked(sender);
	}
}
