/*
 * Sends the player to the CashShop scene after a fade. Before that it tracks shop entry and saves
 * the current scene and main menu sub-state in CashShopInputData, so ReturnFromShop can restore
 * them.
 */
using UnityEngine;

public class StoreViewHelper
{
    public static void GoToCashShop()
    {
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.EnterShop(Application.loadedLevelName));
        CashShopInputData.SourceScene = Application.loadedLevelName;
        MainMenuState mainMenuState = MainMenuState.MainMenu;
        // If GetCurrentState leaves the ref value untouched, MainMenu stays as the default.
        MainMenuMetaController.GetCurrentState(ref mainMenuState);
        CashShopInputData.MainMenuState = mainMenuState;

        var instance = Fade.Instance();
        instance.FadeIn((t)=>
            {
                Application.LoadLevel("CashShop");
            }, null, null, 3f);
    }
}
