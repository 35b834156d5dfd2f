/*
 * Waiting popup with an optional cancel button that closes the top popup through PopupManager. The
 * button is subscribed in Awake and unsubscribed in OnDestroy, and its visibility is exposed as
 * CancelButtonVisible. The back handler is overridden with an empty body, so a back press leaves
 * the popup open.
 */
using UnityEngine;

public class WaitingPopup : PortraitPopup
{
    public ButtonBehavior m_cancelButton;

    public bool CancelButtonVisible
    {
        get
        {
            // activeSelf reflects only the button's own flag, not whether its parents are active.
            return m_cancelButton.gameObject.activeSelf;
        }
        set
        {
            m_cancelButton.gameObject.SetActive(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        RegisterEvents();
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    public void CancelButtonClicked(object sender)
    {
        Close();
    }

    void Close()
    {
        PopupManager.Instance.CloseTop();
    }

    void RegisterEvents()
    {
        m_cancelButton.Clicked += CancelButtonClicked;
    }

    void UnregisterEvents()
    {
        m_cancelButton.Clicked -= CancelButtonClicked;
    }

    protected override void HandleBackPressed(object sender)
    {
    }
}
