/*
 * Shows a one-button free energy refill popup unless another popup is already showing. Pressing
 * its button adds 10 energy, sets FreeRefillUsed, saves the player and enables push notifications.
 */
using UnityEngine;

public class FreeRefillHelper
{
    private static EventHandler m_buttonClickedHandler;

    public static void FreeRefill()
    {
        if (PopupManager.Instance.IsPopupOnScreen)
        {
            return;
        }
        SingleOptionPopup singleOptionPopup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        singleOptionPopup.SetText(GlobalStrings.Instance.DictOfStrings["popup-freeRefill-title"][0], GlobalStrings.Instance.DictOfStrings["popup-freeRefill-text"][0]);
        singleOptionPopup.SetPortrait(PortraitPopup.Characters.agent);
        singleOptionPopup.buttonText = "OK";
        // The grant happens only on the button click, and FreeRefill itself does not read
        // FreeRefillUsed.
        singleOptionPopup.ButtonClicked += delegate
        {
            Player.Instance.Energy.Increase(10);
            Player.Instance.Energy.FreeRefillUsed = true;
            Player.Instance.Save();
            NotificationsManager.Instance.EnablePushNotifications();
        };
    }
}
