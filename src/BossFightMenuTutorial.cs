/*
 * Onboarding step for the main menu. It fires after run_for_cash_race is done and before boss_race
 * is done. Apply shows an intro popup and logs an analytics event, and closing the popup
 * highlights the NextButton widget. The step marks itself completed only when the base class
 * reports that the screen has unlocked.
 */
using System;

public class BossFightMenuTutorial : BaseTutorialStep
{
	public override string StepId
	{
		get { return "boss_menu"; }
	}

	public override void Apply()
	{

		DisplayBossIntroPopup();
		AnalyticsProvider.TrackEvent(new AnalyticsEvents.BossRaceTutorial(AnalyticsEvents.BossRaceTutorial.TUTORIAL_FIRED));
	}

	public override bool ConditionsMet()
	{
		// Once the boss race is done the player is past this point, so the menu step never fires
		// again.
		if(TutorialManager.Instance.WasStepCompleted("boss_race"))
		{
			return false;
		}

		if(!(TutorialManager.Instance.WasStepCompleted("run_for_cash_race")))
		{
			return false;
		}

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
		AnalyticsProvider.TrackEvent(new OnboardingBossFight());


		// Completion is set only here, so quitting before the highlighted screen unlocks lets the
		// step fire again on a later check.
		WasCompleted = true;
	}

	#endregion

	protected override void OnScreenLocked(object sender)
	{
	}

	#region Private

	private void DisplayBossIntroPopup()
	{
		string title = GlobalStrings.Instance.DictOfStrings["boss-tutorial-introTitle"][0];
		string message = GlobalStrings.Instance.DictOfStrings["boss-tutorial-introMessage"][0];
		SingleOptionPopup popup = PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true) as SingleOptionPopup;
		popup.SetText(title, message);
		popup.ButtonClicked += OnBossIntroClosed;
	}

	private void OnBossIntroClosed(object sender)
	{
		string caption = GlobalStrings.Instance.DictOfStrings["boss-tutorial-goToMapCaption"][0];
		HighlightWidget("NextButton", caption, new UnityEngine.Vector3(0, 120), true);
	}

	#endregion

}
