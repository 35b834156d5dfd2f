/*
 * First onboarding step on the map. Apply disables map gestures, shows the energy panel and waits
 * half a second for the widgets to lay out. It then highlights the start button, the first regular
 * pin and the energy panel, selects that pin and hides the boss, ladder and daily pins. The step
 * fires on the Map level until run_for_cash_race is done and marks itself complete when the screen
 * unlocks.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public class RunForCashMapTutorial : BaseTutorialStep 
{
	public override string StepId { get { return "run_for_cash_map"; } }

	public override void Apply()
	{		
		// disable all widget interactions until the tutorial is played.
		DisableMapNavigation();
		// before the lower panels are properly animated, we need to show energy panel.
		EnergyPanel energyPanel = UnityEngine.Object.FindObjectOfType<EnergyPanel>();
		energyPanel.Show(null);

		StartCoroutine(WaitForWidgetsToCreate(HandleWidgetsCreated));
	}

	public override bool ConditionsMet()
	{
		// This is keyed on the race step rather than on its own flag, so the step repeats on each
		// map visit until that race is played.
		if(TutorialManager.Instance.WasStepCompleted("run_for_cash_race"))
		{
			return false;
		}

		if(!Application.loadedLevelName.Equals("Map"))
		{
			return false;
		}		

		return true;
	}
	
	protected override void OnScreenUnlocked(object sender)
	{
		WasCompleted = true;
	}

	protected override void OnScreenLocked(object sender)
	{
	}

	#region Private

	private void SelectMapPin()
	{
		MapView mapView = UnityEngine.Object.FindObjectOfType<MapView>();
		mapView.SelectTierEvent("regullar");
		
		// Unlike HidePin, this lookup has no null check, so the pin must exist in the scene.
		GameObject.Find("regullar1MapPin").GetComponent<MapPinControl>().SetSeleced(true);
	}

	private void HideOtherMapPins()
	{
		HidePin(GameObject.Find("boss1MapPin"));
		HidePin(GameObject.Find("ladder1MapPin"));
		HidePin(GameObject.Find("daily1MapPin"));
	}
	
	private void HidePin(GameObject pin)
	{
		// Missing pins are skipped, so a map without one of these modes still works.
		if(pin != null)
		{
			pin.GetComponent<MapPinControl>().m_circle.gameObject.SetActive(false);					
			pin.gameObject.SetActive(false);
		}
	}

	private void HandleWidgetsCreated(object sender)
	{
		string caption = GlobalStrings.Instance.DictOfStrings["run-tutorial-mapStartRaceCaption"][0];
		HighlightWidgets(new List<string>{"StartRaceButton", "regullar1MapPin", "Energy Panel"}, "StartRaceButton", caption, new Vector3(0, 100), false, true);
		SelectMapPin();
		HideOtherMapPins();
		
		// finally, after the tutorial is done. 
		// Pretend that game has just started, and we're browsing the map
		EnergyPanel energyPanel = UnityEngine.Object.FindObjectOfType<EnergyPanel>();
		energyPanel.ShowIntroductionInfo();
	}

	private void DisplayMapPopup()
	{
		string title = GlobalStrings.Instance.DictOfStrings["run-tutorial-mapTitle"][0];
		string message = GlobalStrings.Instance.DictOfStrings["run-tutorial-mapMessage"][0];
		SingleOptionPopup popup = PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true) as SingleOptionPopup;
		popup.SetText(title, message);
		popup.ButtonClicked += OnPopupClosed;
	}

	private void OnPopupClosed(object sender)
	{
	}

	/// <summary>
	/// Deactivating the recognizer's GameObject blocks map gestures. Nothing in this class turns it
	/// back on.
	/// </summary>
	private void DisableMapNavigation()
	{
		GestureRecognizer gestureRecognizer = UnityEngine.Object.FindObjectOfType<GestureRecognizer>();
		gestureRecognizer.gameObject.SetActive(false);
	}

	IEnumerator WaitForWidgetsToCreate(EventHandler onWaitCompleted)
	{
		// need to wait for a frame or two to get widget correct positions
		yield return new WaitForSeconds(.5f);
		
		// The callback receives this step as its sender.
		onWaitCompleted(this);		
	}

	#endregion

}
