/*
 * Race-scene step that follows run_for_cash_map. It marks itself complete as soon as Apply runs
 * and logs the finished event. That stops the run-for-cash menu and map steps, which both check
 * this id.
 */
using System;
using UnityEngine;

public class RunForCashRaceTutorial : BaseTutorialStep
{
	public override string StepId { get { return "run_for_cash_race"; } }

	public override void Apply()
	{
		Debug.Log("RunForCashRaceTutorial.Apply()");

		// tutorialmanager will not utilise flag completion (breaks tutorial if killed in the middle)
		WasCompleted = true;
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.RunForCashTutorial(AnalyticsEvents.RunForCashTutorial.TUTORIAL_FINISHED));
	}

	public override bool ConditionsMet()
	{
		if(WasCompleted)
		{
			return false;
		}

		if(!TutorialManager.Instance.WasStepCompleted("run_for_cash_map"))
		{
			return false;
		}

		// This is a substring check over the three race level names joined together.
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
