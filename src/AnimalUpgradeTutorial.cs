/*
 * A tutorial step that waits until boss_race is completed and the main menu is in its MainMenu
 * state. It then logs the fired event and highlights EvolveButton with a localized caption.
 * Unlocking the screen logs the finished event and marks the step completed, so ConditionsMet
 * stays false afterwards.
 */
using System;

public class AnimalUpgradeTutorial : BaseTutorialStep
{
	public override string StepId
	{
		get { return "animal_upgrade"; }
	}

	public override void Apply()
	{
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.UpgradeTutorial(AnalyticsEvents.UpgradeTutorial.TUTORIAL_FIRED));
		string caption = GlobalStrings.Instance.DictOfStrings["upgrade-tutorial-goToGarageCaption"][0];
		HighlightWidget("EvolveButton", caption, new UnityEngine.Vector3(0, 120), true);
	}

	public override bool ConditionsMet()
	{
		if(WasCompleted)
		{
			return false;
		}

		if(!TutorialManager.Instance.WasStepCompleted("boss_race"))
		{
			return false;
		}

		// Outside a scene that holds a MainMenuMetaController this is null, so the step keeps
		// waiting.
		var main_menu_controller = UnityEngine.Object.FindObjectOfType<MainMenuMetaController>();
		if(main_menu_controller == null)
		{
			return false;
		}

		if(main_menu_controller.MenuState != MainMenuState.MainMenu)
		{
			return false;
		}

		return true;
	}

	#region Events

	protected override void OnScreenUnlocked(object sender)
	{
		base.OnScreenUnlocked(sender);
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.UpgradeTutorial(AnalyticsEvents.UpgradeTutorial.TUTORIAL_FINISHED));

		WasCompleted = true;
	}

	#endregion

	protected override void OnScreenLocked(object sender)
	{
	}
}
