/*
 * Runs a developer screen whose buttons are wired in Awake to handlers that change player data,
 * developer flags and the settings slot, then persist their changes with Player.Instance.Save.
 * Button captions are rewritten through SetButtonLabel to show the current state. The slot label
 * is set in Awake and the shadow-racing label in Start. The reset button keeps a click counter, so
 * successive presses run a fixed sequence of ever narrower resets.
 */
using UnityEngine;
using System.Collections;
using System;
using com.ootii.Messages;

/// <summary>
/// This is the controller for the debug screen where we can explicitly send data, as well as 
/// clear tutorial progress.
/// </summary>
public class DebugScreenController : MonoBehaviour
{
    /// <summary>
    /// Prefix of the settings-slot button caption; the current slot number is appended.
    /// </summary>
    private const string SettingsSlotText = "Online GlobalSettings slot: ";

    public ButtonBehavior m_resetPlayerProgress;
    public ButtonBehavior m_back;
    public ButtonBehavior m_sendRaceLog;
    public ButtonBehavior m_refillEnergyButton;
    public ButtonBehavior m_resetReceipts;
    public ButtonBehavior m_money;
    public ButtonBehavior m_shadowRacing;
    public ButtonBehavior m_settingsSlot;
	public ButtonBehavior m_unlockAnimals;
    public ButtonBehavior m_unlockTiers;
    public UILabel m_sendStatusLabel;

    /// <summary>
    /// Selects which reset stage the next click of the reset button performs; it is never reset
    /// while this screen exists.
    /// </summary>
    private int m_resetClickCount;

    public event EventHandler SendingLogComplete;

    void Awake()
    {
        m_resetPlayerProgress.Clicked += ResetPlayerProgressClicked;
        m_back.Clicked += BackClicked;
        m_sendRaceLog.Clicked += (sender) => { SendLog(); };
        m_resetReceipts.Clicked += ResetFailedReceipts;
        m_money.Clicked += HandleMoneyClicked;
        m_shadowRacing.Clicked += ShadowRacingClicked;
        m_refillEnergyButton.Clicked += HandleEnergyClicked;
        m_settingsSlot.Clicked += SettingsSlotClicked;
        SetButtonLabel(SettingsSlotText + GlobalSettingsSlot.Slot, m_settingsSlot);
        m_unlockAnimals.Clicked += (sender) => { IDKFA(); };
        m_unlockTiers.Clicked += HandleUnlockAllTiers;
    }

    private void HandleEnergyClicked(object sender)
    {
        // Adds 10 energy per click and saves at once, so the change survives a restart.
        Player.Instance.Energy.Increase(10);
        Player.Instance.Save();
    }

    private void HandleUnlockAllTiers(object sender)
    {
        // Toggles the cheat flag, so a second press locks tiers again.
        Player.Instance.Cheats.UnlockAllTiers = !Player.Instance.Cheats.UnlockAllTiers;
        Player.Instance.Save();
    }

    private void SettingsSlotClicked(object sender)
    {
        // Cycles 0 → 1 → 2 → 0; any other stored value, e.g. 5, also returns to 0.
        if (GlobalSettingsSlot.Slot == 0)
        {
            GlobalSettingsSlot.Slot = 1;
        }
        else if (GlobalSettingsSlot.Slot == 1)
        {
            GlobalSettingsSlot.Slot = 2;
        }
        else
        {
            GlobalSettingsSlot.Slot = 0;
        }

        SetButtonLabel(SettingsSlotText + GlobalSettingsSlot.Slot, m_settingsSlot);
    }

    void Start()
    {
        // Builds the caption from the persisted flag, with the same logic as ShadowRacingClicked;
        // the two must be kept in step.
        string buttonText = ShadowRacingCaption;
        if (DevSettings.ShadowRacing)
        {
            buttonText = CheckPrefix + " " + ShadowRacingCaption;
        }

        SetButtonLabel(buttonText, m_shadowRacing);
    }

    private void HandleMoneyClicked(object sender)
    {
        // Each click adds 1,000,000 money and 100,000 diamonds, so repeated clicks stack.
        m_money.transform.GetComponentInChildren<UILabel>().text = "That's the way you do it!";
        Player.Instance.Money += 1000000f;
        Player.Instance.Diamonds += 100000f;
        Player.Instance.Save();
    }

    private void ResetFailedReceipts(object sender)
    {
        Application.Quit();
    }

    private void ResetPlayerProgressClicked(object sender)
    {
        // First click wipes the player and saves. Second click resets the tutorial. Third and
        // later clicks only clear the first-race flag, and repeat that on every further press.
        // Each stage relabels the button to describe the next one.
        if (m_resetClickCount == 0)
        {
            Player.Instance.Reset();
            Player.Instance.Save();
            m_sendStatusLabel.text = "Reset!";

            m_resetPlayerProgress.GetComponentInChildren<UILabel>().text = "Reset tutorial progress";
        }
        else if (m_resetClickCount == 1)
        {
            TutorialManager.Instance.ResetTutorial();
            m_resetPlayerProgress.GetComponentInChildren<UILabel>().text = "Replay race tutorial";
        }
        else
        {
            Player.Instance.IsFistRaceCompleted = false;
            Player.Instance.Save();
        }
        m_resetClickCount++;
    }

    private void SendLog()
    {
        // The label is set before the request, so it reads "Sending log..." until the callback
        // reports the result.
        SetSendingLogStatus(false, "Sending log...");
        Log.Instance().SendLastLog(SendLogCallback);
    }

    private void SendLogCallback(bool success)
    {
        SetSendingLogStatus(false, success ? "Log sent" : "Couln't send log");
    }

    private void SetSendingLogStatus(bool showSendButton, string status)
    {
        m_sendStatusLabel.text = status;
    }

    private void BackClicked(object sender)
    {
        // The menu state is set before the scene loads, so it is already in place when MainMenu
        // starts.
        MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
        Application.LoadLevel("MainMenu");
    }

    public void SendLastRaceLog()
    {

    }

    /// <summary>
    /// Polls once per frame until the request finishes, logs any error, then restores the label to
    /// "Ready" and raises SendingLogComplete if it has subscribers.
    /// </summary>
    private IEnumerator WWWRequestCoroutine(WWW request)
    {
        while (!request.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError("Couldn't send race log: " + request.error);
        }

        m_sendStatusLabel.text = "Ready";
        if (SendingLogComplete != null)
            SendingLogComplete(this);
    }

    private void SetButtonLabel(string text, ButtonBehavior bb)
    {
        // Returns quietly when the button has no child label, leaving its caption unchanged.
        UILabel label = bb.GetComponentInChildren<UILabel>();
        if (label == null)
        {
            return;
        }
        label.text = text;
    }

    private static string ShadowRacingCaption = "Race with shadow";
    private static string CheckPrefix = "&soft;";

    private void ShadowRacingClicked(object sender)
    {
        // Flips the developer flag, then prefixes the caption with CheckPrefix while the flag is
        // on.
        DevSettings.ShadowRacing = !DevSettings.ShadowRacing;

        string buttonText = ShadowRacingCaption;
        if (DevSettings.ShadowRacing)
        {
            buttonText = CheckPrefix + " " + ShadowRacingCaption;
        }

        SetButtonLabel(buttonText, m_shadowRacing);
    }

    private void IDKFA()
    {
        Debug.Log("Unlocking all animals");
        // Adds only the animals the player does not already own, each with "v1" as both its active
        // and only available attachment. A single save runs after the loop.
        foreach (GlobalSettingsData.Animal animal in GlobalSettings.Instance.GetAnimals())
        {
            if (Player.Instance.GetAnimal(animal.Type) == null)
            {
                Animal newAnimal = Animal.CreateNew(animal.Type);
                newAnimal.ActiveAttachment = new Attachment(newAnimal.AnimalType, "v1");
                newAnimal.AvailableAttachments.Add(new Attachment(newAnimal.AnimalType, "v1"));
                Player.Instance.AddAnimal(newAnimal);
            }
        }
        Player.Instance.Save();
    }
   
}
