/*
 * Shows a full-screen finish flag with a win or lose label and replays its FinishFlag clip from
 * the start with a sound. It relays its progress through three events raised by private methods.
 * It starts hidden and hides itself again when NotifyAnimationFinished runs. It also hosts a
 * boss-win popup that closes itself when its button is clicked.
 */
using System;
using UnityEngine;

public class RaceFinishFlag : MonoBehaviour {
    public GameObject m_win;
    public GameObject m_lose;
    public GameObject m_light;
    public SingleOptionPopup m_bossWinPopup;
    public AudioSource m_flagSound;

    public event EventHandler FlagScreenFullyCovered;
    public event EventHandler FlagScreenAnimationFinished;
    public event EventHandler FlagReadyForBossPopup;

    public Transform popupRoot {
        // The first UIPanel found on this object or its children.
        get { return GetComponentInChildren<UIPanel>().transform; }
    }

    private void Awake() {
        animation["FinishFlag"].time = 0f;
        m_bossWinPopup.ButtonClicked += HandlePopupClosed;
    }

    private void Start() {
        gameObject.SetActive(false);
    }

    private void HandlePopupClosed(object sender) {
        m_bossWinPopup.gameObject.SetActive(false);
    }

    public void Show(bool playerWon) {
        m_win.SetActive(playerWon);
        m_lose.SetActive(!playerWon);
        
        gameObject.SetActive(true);
        animation["FinishFlag"].time = 0f;
        animation.Play("FinishFlag");

        m_flagSound.Play();
    }

    public void HideOutcomeLabel() {
        m_win.SetActive(false);
        m_lose.SetActive(false);
    }

    public void DisableLight(bool value) {
        // Inverted: passing true hides the light.
        m_light.SetActive(!value);
    }

    public SingleOptionPopup ShowBossWinPopup() {
        m_bossWinPopup.gameObject.SetActive(true);
        return m_bossWinPopup;
    }

    public void Stop(bool value) {
        // Freezes the clip at its current time with speed 0; passing false resumes it at normal
        // speed.
        animation["FinishFlag"].speed = value ? 0 : 1;
    }

    private void CheckForBossPopup() {
        if (FlagReadyForBossPopup != null) {
            FlagReadyForBossPopup(this);
        }
    }

    private void NotifyFullCover() {
        if (FlagScreenFullyCovered != null) {
            FlagScreenFullyCovered(this);
        }
    }

    private void NotifyAnimationFinished() {
        // Deactivated before the event fires, so handlers see the flag already hidden.
        gameObject.SetActive(false);

        if (FlagScreenAnimationFinished != null) {
            FlagScreenAnimationFinished(this);
        }
    }
}
