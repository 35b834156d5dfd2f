/*
 * Runs the garage screen through its view. Activation registers the back button, hides
 * notificators, shows the view and logs an analytics event when an active animal exists.
 * Deactivation unregisters the button and hides the view.
 */
using UnityEngine;

public class GarageController : MainMenuBaseController
{
	public GarageView m_view;
	
	public override void Activate()
	{
		RegisterDefaultBackButtonBehaviour();
		
		MainMenuMetaController.HideNotificators();
		
		m_view.gameObject.SetActive(true);
		m_view.Activate();
		
		if (Player.Instance.ActiveAnimal != null)
		{
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.EnterUpgrade(Player.Instance.ActiveAnimal.AnimalType, Player.Instance.ActiveAnimal.OverallRating));
		}
	}
	
	public override void Deactivate()
	{
		UnregisterBackButtonBehaviour();
		
		m_view.Deactivate();
		m_view.gameObject.SetActive(false);
	}
	
	public void SelectUpgrade(string upgradeType)
	{
		m_view.ShowUpgrade(upgradeType);
	}
	
	public void SetUpgradeSelectionEnabled(bool enabled)
	{
		m_view.UpgradeSelectionEnabled = enabled;
	}
	
	/// <summary>
	/// Unregisters here as well, so a controller destroyed while still active leaves no back button
	/// behaviour registered.
	/// </summary>
	private void OnDestroy()
	{
		UnregisterBackButtonBehaviour();
	}
}
