/*
 * Keeps a lazily created singleton that offers an affordable upgrade through a yes/no popup when
 * the main menu is entered. On confirmation it runs a fade and then loads the MainMenu scene in
 * its garage state with that upgrade selected. The offer is made at most once until the player
 * starts an upgrade, which the singleton learns through the Player's UpgradeStarted event.
 */
using UnityEngine;

/// <summary>
/// Klasa ma za zadanie sprawdzić, czy nie zaszły jakieś warunki, w których gracz może zostać na taką okoliczność
/// skierowany.
/// 
/// Tak jakby wychodzi zza rogu.
/// </summary>
public class Guide
{
    private static Guide m_instance = null;

	private bool m_playerEventRegistered = false;
	private bool m_wasAffordableUpgradeNotified = false;

    private Guide() {}

	public static Guide Instance()
    {
        if (m_instance == null)
        {
            m_instance = new Guide();
        }

    	// Subscription is retried on every Instance call because Player.Instance may still be
    	// null; the flag keeps the handler from being added twice.
    	m_instance.RegisterEventsIfNeeded();
        return m_instance;
    }
	
	public void NotifyEnterToMainMenu()
    {
		if (m_wasAffordableUpgradeNotified)
        {
			return;
		}
		
		if (Player.Instance == null || PopupManager.Instance.IsPopupOnScreen)
        {
			return;
		}

		var affordableUpgradeId = GameUtils.GetAffordableUpgrade(Player.Instance.ActiveAnimal, Player.Instance.Money);
		
		if (affordableUpgradeId != null)
        {
			ShowAffordableUpgradeAvailability(affordableUpgradeId);
			// The flag is set only when a popup was shown, so an entry with nothing affordable
			// leaves later entries free to check again.
			m_wasAffordableUpgradeNotified = true;
		}
	}
	
	private void ShowAffordableUpgradeAvailability(string affordableUpgradeId)
    {
		var popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
		popup.UserData = affordableUpgradeId;
        popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-affordable-upgrade-title"][0];
        popup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-affordable-upgrade-text"][0];
        popup.Confirmed += HandleAffordableUpgradePopupConfirmed;
        
        popup.Cancelled += (sender) =>
        {
            AnalyticsProvider.TrackEvent(new UpgradeHustleDismissedEvent());
        };
		
		AnalyticsProvider.TrackEvent(new UpgradeHustleAttemptEvent());
	}

	private void RegisterEventsIfNeeded()
    {
		if (m_playerEventRegistered)
        {
			return;
		}
		
		if (Player.Instance == null)
        {
			return;
		}
		
		Player.Instance.UpgradeStarted += HandleUpgradeStarted;
		m_playerEventRegistered = true;
	}
	
	private void HandleUpgradeStarted(object sender, Upgrade upgrade)
    {
		m_wasAffordableUpgradeNotified = false;
	}
	
	private void HandleAffordableUpgradePopupConfirmed(object sender)
    {
        AnalyticsProvider.TrackEvent(new UpgradeHustleAcceptedEvent());

        // The scene switch happens in the fade callback, and the upgrade id comes back from the
        // UserData set on the popup when it was shown.
        Fade.Instance().FadeIn((object t) =>
				               {
									MainMenuInputData.MainMenuState = MainMenuState.Garage;
									MainMenuInputData.UpgradeType = (sender as PopupBase).UserData as string;
									SceneLoader.Instance.Load("MainMenu");
								},
								null);
	}
}
