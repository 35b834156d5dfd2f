/*
 * Tutorial step on the Map scene that points the player to the boss race. Apply turns off map
 * gestures and waits half a second. It then highlights the start button, boss pin and energy panel
 * with a caption, selects the boss pin, hides the other pins and shows the energy panel
 * introduction. The step counts as complete when the screen lock is released.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossFightMapTutorial : BaseTutorialStep
{
    #region Base Tutorial Step
    
    public override string StepId
    {
        get
        {
            return "boss_map";
        }
    }

    public override void Apply()
    {
        DisableMapNavigation();

        StartCoroutine(WaitForWidgetsToCreate(HandleWidgetsCreated));
    }

    public override bool ConditionsMet()
    {
        // Offered only on the Map scene, after run_for_cash_race is done and before boss_race is.
        if (TutorialManager.Instance.WasStepCompleted("boss_race"))
        {
            return false;
        }

        if (!TutorialManager.Instance.WasStepCompleted("run_for_cash_race"))
        {
            return false;
        }

        if (Application.loadedLevelName != "Map")
        {
            return false;
        }

        return true;
    }

    protected override void OnScreenUnlocked(object sender)
    {
        base.OnScreenUnlocked(sender);
        // Releasing the lock is what finishes this step.
        WasCompleted = true;
    }
    
    protected override void OnScreenLocked(object sender)
    {
        // do nothing
    }

    #endregion

    void SelectMapPin()
    {
        MapView map = FindObjectOfType<MapView>();
        map.SelectTierEvent("boss");
        GameObject.Find("boss1MapPin").GetComponent<MapPinControl>().SetSeleced(true);
    }

    void HideOtherMapPins()
    {
        HidePin(GameObject.Find("regullar1MapPin"));
        HidePin(GameObject.Find("ladder1MapPin"));
        HidePin(GameObject.Find("daily1MapPin"));
    }

    void HidePin(GameObject pin)
    {
        // Missing pins are skipped. Found pins lose their circle and are hidden.
        if (pin != null)
        {
            pin.GetComponent<MapPinControl>().m_circle.gameObject.SetActive(false);
            pin.gameObject.SetActive(false);
        }
    }

    void HandleWidgetsCreated(object sender)
    {
        string text = GlobalStrings.Instance.DictOfStrings["boss-tutorial-mapStartRaceCaption"][0];
        // The caption goes 100 units above StartRaceButton. allButtonsUnlock is false, and the
        // default shake lands on StartRaceButton because it is the first name.
        HighlightWidgets(new List<string> { "StartRaceButton", "boss1MapPin", "Energy Panel" }, "StartRaceButton", text, new Vector3(0.0f, 100.0f, 0.0f), false);

        SelectMapPin();
        HideOtherMapPins();

        EnergyPanel energyPanel = FindObjectOfType<EnergyPanel>();
        energyPanel.ShowIntroductionInfo();
    }

    void DisplayMapPopup()
    {
        string title = GlobalStrings.Instance.DictOfStrings["boss-tutorial-mapTitle"][0];
        string message = GlobalStrings.Instance.DictOfStrings["boss-tutorial-mapMessage"][0];
        
        SingleOptionPopup popup = (SingleOptionPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        popup.SetText(title, message);
        popup.ButtonClicked += OnPopupClosed;
    }

    void OnPopupClosed(object sender)
    {
    }

    void DisableMapNavigation()
    {
        GestureRecognizer rec = FindObjectOfType<GestureRecognizer>();
        // Deactivates the whole GestureRecognizer object, and this class never turns it back on.
        rec.gameObject.SetActive(false);
    }

    IEnumerator WaitForWidgetsToCreate(EventHandler onWaitCompleted)
    {
        // A fixed half-second delay, so the highlight's GameObject.Find lookups run only after it.
        yield return new WaitForSeconds(0.5f);
        onWaitCompleted(this);
    }
}
