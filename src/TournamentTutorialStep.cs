using System;
using UnityEngine;


/// <summary>
/// Provides onboarding popup with information about Tournaments. 
/// </summary>
public class TournamentTutorialStep : BaseTutorialStep 
{
	#region Override Methods
	
	public override void Apply()
	{
		// Pretty popup with title and description
		PopupManager popupManager = PopupManager.Instance;
		SingleOptionPopup popup = popupManager.ShowPopup(PopupManager.Popup.SingleOption, true) as SingleOptionPopup;
		popup.titleText = GlobalStrings.Instance.DictOfStrings["tournament-introduction-title"][0];
		popup.descriptionText = GlobalStrings.Instance.DictOfStrings["tournament-introduction-description"][0];

		popup.ButtonClicked += HandleButtonClicked;
	}

	void HandleButtonClicked(object sender) 
	{
		WasCompleted = true;

		// Find the map controller. He is the near god of this script. 
		MapView mapView = UnityEngine.Object.FindObjectOfType<MapView>();
		MapController mapController = UnityEngine.Object.FindObjectOfType<MapController>();

		// Select the ladder pin of the first tier.
		MapPinControl pinControl = mapController.FindMapPinControl("tier1", "ladder");
		
		pinControl.GetComponent<UIWidget>().alpha = 1f;
		pinControl.GetComponent<ButtonBehavior>().SetEnabled(true);
		pinControl.m_circle.m_mesh.gameObject.SetActive(true);
		mapView.SelectTierEvent("ladder");
		mapController.SelectMapPin(pinControl);

		AnalyticsProvider.TrackEvent(new OnboardingTournament());
	}

	public override bool ConditionsMet()
	{
		if (WasCompleted)
		{
			return false;
		}

		// Condition: animal upgrade tutorial completed
		if (!TutorialManager.Instance.WasStepCompleted("animal_upgrade"))
		{
			return false;
		}

		// Condition: has to be on map
		if (!Application.loadedLevelName.Equals("Map"))
		{
			return false;
		}

		// Condition: player must play something to trigger tutorial
		if (Player.Instance.PlayerProgress.GetTotalRacesCompleted() < 1)
		{
			return false;
		}

		return true;
	}

	#endregion
	
	public override string StepId 
	{
		get { return "tournament"; }
	}

	protected override void OnScreenLocked(object sender)
	{
	}
}
