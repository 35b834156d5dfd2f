/*
 * Main-menu step that runs until run_for_cash_race is done. Apply highlights the NextButton one
 * frame later, and the step marks itself complete when the screen unlocks.
 */
using System;
using UnityEngine;

public class RunForCashMenuTutorial : BaseTutorialStep
{
	public override string StepId { get { return "run_for_cash_menu"; } }

	public override void Apply()
	{
		// add a little delay as the previous tutorial step has a close animation
		string caption = GlobalStrings.Instance.DictOfStrings["run-tutorial-goToMapCaption"][0];
		// The caption is read now, but the highlight is deferred to the next frame through
		// NextFrameTask, with null as the task argument.
		NextFrameTask.Instance().SetNextFrameTask(
			(object t) => 
				{
					HighlightWidget("NextButton", caption, new UnityEngine.Vector3(0, 120), true);
				},
			null										
		);		
	}

	public override bool ConditionsMet()
	{
		if(TutorialManager.Instance.WasStepCompleted("run_for_cash_race"))
		{
			return false;
		}

		// This is null when no menu controller is in the scene, so the step cannot fire elsewhere.
		MainMenuMetaController main_menu_controller = UnityEngine.Object.FindObjectOfType<MainMenuMetaController>();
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
	
	#region Event Handling
	
	protected override void OnScreenUnlocked(object sender)
	{
		base.OnScreenUnlocked(sender);
		
		WasCompleted = true;
	}
	
	#endregion

	protected override void OnScreenLocked(object sender)
	{
	}
}
