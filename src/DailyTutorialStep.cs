using System;
using UnityEngine;


/// <summary>
/// Provides onboarding popup with information about Daily tournaments. 
/// </summary>
public class DailyTutorialStep : BaseTutorialStep 
{
	#region Override Methods
	
	public override void Apply()
	{
		// Pretty popup with title and description
		PopupManager popupManager = PopupManager.Instance;
		SingleOptionPopup popup = popupManager.ShowPopup(PopupManager.Popup.SingleOption, true) as SingleOptionPopup;
		popup.titleText = GlobalStrings.Instance.DictOfStrings["daily-introduction-title"][0];
		popup.descriptionText = GlobalStrings.Instance.DictOfStrings["daily-introduction-description"][0];

		popup.ButtonClicked += HandleButtonClicked;
	}

	void HandleButtonClicked(object sender) 
	{
		WasCompleted = true;

		// Find the map controller. He is the near god of this script. 
		MapView mapView = UnityEngine.Object.FindObjectOfType<MapView>();
		MapController mapController = UnityEngine.Object.FindObjectOfType<MapController>();

		// Select the daily pin of the first tier.
		MapPinControl pinControl = mapController.FindMapPinControl("tier1", "daily");
		
		pinControl.GetComponent<UIWidget>().alpha = 1f;
		pinControl.GetComponent<ButtonBehavior>().SetEnabled(true);
		pinControl.m_circle.m_mesh.gameObject.SetActive(true);
		mapView.SelectTierEvent("daily");
		mapController.SelectMapPin(pinControl);

		AnalyticsProvider.TrackEvent(new OnboardingFinished());

	}

	public override bool ConditionsMet()
	{
		if (WasCompleted)
		{
			return false;
		}

		// Condition: tournament tutorial completed
		if (!TutorialManager.Instance.WasStepCompleted("tournament"))
		{
			return false;
		}

		// Condition: has to be on map
		if (!Application.loadedLevelName.Equals("Map"))
		{
			return false;
		}


		// Condition: player must play more than one race to spawn this tutorial
		if (Player.Instance.PlayerProgress.GetTotalRacesCompleted() < 2)
		{
			return false;
		}
		SocialManager.Instance.MarkAchievementComplete( SocialManager.EAchievementType.License_To_Win );
		
		return true;
	}

	#endregion
	
		public override string StepId {
		get { return "daily";}
	}

	protected override void OnScreenLocked(object sender)
	{
	}
}
