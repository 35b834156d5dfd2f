/*
 * Adds a notification badge and a collapsible panel to the paged friend picker. Every RefreshView
 * also updates the badge: any friends make the state Active and show the total count, while none
 * make it Inactive and close the panel. Clicking the badge while Active opens or closes the panel
 * and closes the linked picker's panel. A select-all toggle puts every friend into the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NotificationFriendPicker : FriendPicker
{
    public enum NotificatorState { Inactive, Active };

    public GameObject m_notificationsPanel;
    public UILabel m_notificationCounterLabel;
    public UILabel m_moreFriendsLabel;
    public UISprite m_notificationIndicator;
    public UISprite m_notificationActive;
    public UISprite m_notificationInactive;

    public UISprite m_checkSprite;
    public ButtonBehavior m_selectOthersButton;

    /// <summary>
    /// Another picker whose panel is closed whenever this badge toggles the panel.
    /// </summary>
    public NotificationFriendPicker m_other;

    private ButtonBehavior m_notificationsButton;
    private TweenPosition m_positionTween;
    private NotificatorState m_state;

    public NotificatorState State
    {
        get
        {
            return m_state;
        }
        set
        {
            m_state = value;
            if (m_state == NotificatorState.Active)
            {
                ShowNotificator();
            }
            else if (m_state == NotificatorState.Inactive)
            {
                HideNotificator();
            }
        }
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        if (m_friends.Count > ENTRIES_PER_PAGE)
        {
            m_selectOthersButton.gameObject.SetActive(true);
            // Counts the friends past the first page: 9 friends at 6 per page shows "and 3 more".
            m_moreFriendsLabel.text = "and " + (m_friends.Count - ENTRIES_PER_PAGE) + " more";
        }
        else
        {
            m_selectOthersButton.gameObject.SetActive(false);
        }

        if (m_friends.Count > 0)
        {
            // The State setter already shows or hides the badge. The panel itself is closed only
            // when the list is empty.
            State = NotificatorState.Active;
            ShowNotificator();
        }
        else
        {
            State = NotificatorState.Inactive;
            m_notificationsPanel.SetActive(false);
            HideNotificator();
        }
    }

    void Start()
    {
        // Unity calls this Start instead of the base one, so base.Start must run here to wire the
        // invite, prev and next buttons.
        base.Start();

        m_notificationsButton = GetComponent<ButtonBehavior>();
        m_positionTween = GetComponent<TweenPosition>();

        m_notificationsButton.Clicked += OnNotificationsButtonClicked;
        m_selectOthersButton.Clicked += OnSelectOthersButtonClicked;
    }

    private void ShowNotificator()
    {
        m_notificationActive.gameObject.SetActive(true);
        m_notificationInactive.gameObject.SetActive(false);
        m_notificationIndicator.gameObject.SetActive(true);
        // The counter shows all friends, not only those on the current page.
        m_notificationCounterLabel.text = m_friends.Count.ToString();
    }

    private void HideNotificator()
    {
        m_notificationActive.gameObject.SetActive(false);
        m_notificationInactive.gameObject.SetActive(false);
        m_notificationIndicator.gameObject.SetActive(false);
    }

    private void OnNotificationsButtonClicked(object sender)
    {
        switch (m_state)
        {
            case NotificatorState.Active:
                ToggleNotificationsPanel();
                if (m_other != null)
                    m_other.HideNotificationPanel();
                break;
            case NotificatorState.Inactive:
                // An inactive badge ignores clicks.
                break;
        }
    }

    public void Hide()
    {
        m_notificationActive.gameObject.SetActive(false);
        m_notificationsPanel.SetActive(false);
        m_notificationIndicator.gameObject.SetActive(false);
    }

    public void HideNotificationPanel()
    {
        m_notificationsPanel.SetActive(false);
    }

    public void Show()
    {
        if (State == NotificatorState.Active)
        {
            m_notificationActive.gameObject.SetActive(true);
            m_notificationIndicator.gameObject.SetActive(true);
        }
    }

    public void SlideIn()
    {
        // Both slides wait one frame before playing the tween. SlideOut also closes the panel
        // first and plays the tween in reverse.
        StartCoroutine(SlideInNextFrame());
    }

    public void SlideOut()
    {
        StartCoroutine(SlideOutNextFrame());
    }

    IEnumerator SlideOutNextFrame()
    {
        yield return null;

        HideNotificationPanel();

        if (m_positionTween != null)
            m_positionTween.Play(false);
    }

    IEnumerator SlideInNextFrame()
    {
        yield return null;

        if (m_positionTween != null)
            m_positionTween.Play(true);
    }

    public void ToggleNotificationsPanel()
    {
        m_notificationsPanel.SetActive(!m_notificationsPanel.activeInHierarchy);
        // Repositions the grid only when the toggle left the panel visible.
        if (m_notificationsPanel.activeInHierarchy)
            m_grid.Reposition();
    }

    public void UnselectFriend(string id)
    {
        m_selectedFriends.RemoveAll(t => t.Id == id);
    }

    void OnSelectOthersButtonClicked(object sender)
    {
        // The check sprite's visibility is the select-all state itself: showing it selects every
        // friend, and hiding it clears the selection.
        m_checkSprite.gameObject.SetActive(!m_checkSprite.gameObject.activeInHierarchy);

        bool selectAllFriends = m_checkSprite.gameObject.activeInHierarchy;
        m_selectedFriends.Clear();

        if (selectAllFriends)
        {
            m_selectedFriends.AddRange(m_friends);
        }

        // Rebuilding the rows repaints their checkmarks from the new selection.
        RefreshView();
    }

    /// <summary>
    /// Both popup hooks are left empty, so they do nothing for this picker.
    /// </summary>
    protected override void OnShow()
    {
    }

    protected override void HandleBackPressed(object sender)
    {
    }
}
