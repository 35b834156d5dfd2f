/*
 * A paged popup lists friends as selectable rows made from FacebookFriendEntryView instances under
 * a grid. The friend list and the current page drive RefreshView, which destroys the old rows,
 * builds the rows for the current page and restores checkmarks from the selection. Row clicks
 * update m_selectedFriends, which is matched by Id and survives page changes. The invite button
 * hands that list to FriendsSelected subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendPicker : PopupBase 
{ 
    public UIGrid m_grid;

    public FacebookFriendEntryView m_friendEntryViewPrefab;

    public ButtonBehavior m_inviteButton;
    public ButtonBehavior m_prevButton;
    public ButtonBehavior m_nextButton;
    public ButtonBehavior m_cancelButton;

    public UILabel m_titleLabel;
    public UILabel m_actionLabel;

    /// <summary>
    /// This is the page size. RefreshView and GetMaxPages both divide the friend list by it, so it
    /// must be above zero.
    /// </summary>
    public int ENTRIES_PER_PAGE = 6;

    protected List<FacebookFriendEntry> m_friends = new List<FacebookFriendEntry>();
    /// <summary>
    /// Holds entries selected on any page. Rows are matched to it by Id, not by reference.
    /// </summary>
    protected List<FacebookFriendEntry> m_selectedFriends = new List<FacebookFriendEntry>();

    protected List<FacebookFriendEntryView> m_friendsViews = new List<FacebookFriendEntryView>();

    public event EventHandler<List<FacebookFriendEntry>> FriendsSelected;

    public string Title
    {
        get
        {
            return m_titleLabel.text;
        }
        set
        {
            m_titleLabel.text = value;
        }
    }

    public string ActionText
    {
        get
        {
            return m_actionLabel.text;
        }
        set
        {
            m_actionLabel.text = value;
        }
    }

    public List<FacebookFriendEntry> Friends
    {
        get
        {
            return m_friends;
        }
        set
        {
            // Assigning a list rebuilds the rows at once and keeps the current page number.
            m_friends = value;
            RefreshView();
        }
    }

    private int m_currentPage = 0;

    private int CurrentPage
    {
        get
        {
            return m_currentPage;
        }
        set
        {
            // Only a changed page triggers a rebuild, which is why Initialize and Show call
            // RefreshView themselves after resetting to page 0.
            if (value != m_currentPage)
            {
                m_currentPage = value;
                RefreshView();
            }
        }
    }

    protected void Start()
    {

        if (m_nextButton != null)
            m_nextButton.Clicked += OnNextButtonClicked;

        if (m_prevButton != null)
            m_prevButton.Clicked += OnPrevButtonClicked;

        m_inviteButton.Clicked += OnInviteButtonClicked;
    }

    public void Initialize(List<FacebookFriendEntry> friends)
    {
        m_friends = friends;
        CurrentPage = 0;

        RefreshView();
    }

    public void Show(List<FacebookFriendEntry> friends)
    {
        m_friends = friends;
        CurrentPage = 0;

        RefreshView();
    }

    private FacebookFriendEntryView AddFriendView(FacebookFriendEntry friend)
    {
        GameObject go = NGUITools.AddChild(m_grid.gameObject, m_friendEntryViewPrefab.gameObject);
        FacebookFriendEntryView entryView = go.GetComponent<FacebookFriendEntryView>();

        entryView.Name = friend.Name;
        entryView.Tag = friend.Id;
        entryView.Checked = false;
        // Each row starts unchecked and loading. RefreshView re-checks selected friends
        // afterwards.
        entryView.IsLoading = true;
        entryView.Clicked = OnFriendViewClicked;


        // When the entry has no picture URL, the picture is requested from the cache by friend Id
        // and arrives through the row's OnPictureLoaded.
        if (string.IsNullOrEmpty(friend.PictureUrl))
        {
            FacebookPictureCache.Instance.GetPicture(friend.Id, entryView.OnPictureLoaded);
        }
        m_friendsViews.Add(entryView);

        // Offsets the row's widget depths by the picker's own widget depth, so the rows are drawn
        // relative to the popup.
        AdjustDepth(entryView.gameObject, GetComponent<UIWidget>().depth);

        return entryView;
    }

    private void AdjustDepth(GameObject go, int depthOffset)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
            widget.depth += depthOffset;

        foreach (UIWidget children in go.GetComponentsInChildren<UIWidget>(true))
            children.depth += depthOffset;
    }

    #region ViewLogic

    //handles events from checkboxes
    private void OnFriendViewClicked(object sender, FacebookFriendEntryView.FriendEntryClickedArgs args)
    {
        //Before doing anything, remove it from the selected friends
        m_selectedFriends.RemoveAll(t => t.Id == args.Tag);

        // Removing first means a check never adds a second copy on top of an earlier selection,
        // and an uncheck simply leaves the friend out.
        if (args.Checked)
        {
            //We need to add it to checked friends. remove any occurrence of this friend from selected friends and 
            //then add it back.

            List<FacebookFriendEntry> foundSelectedFriend = m_friends.FindAll(t => t.Id == args.Tag);

            if (foundSelectedFriend == null)
                return;

            m_selectedFriends.AddRange(foundSelectedFriend);
        }
    }

    protected void OnInviteButtonClicked(object sender)
    {
        if (FriendsSelected != null)
            FriendsSelected(this, m_selectedFriends);
    }

    private void OnPrevButtonClicked(object sender)
    {
        if (m_currentPage == 0)
            return;

        CurrentPage--;
    }

    private void OnNextButtonClicked(object sender)
    {
        // GetMaxPages minus one is the last page index. With no friends that index is -1, so next
        // never advances.
        if (m_currentPage >= GetMaxPages() - 1)
            return;
        CurrentPage++;
    }

    protected virtual void RefreshView()
    {
        int startIndex = CurrentPage * ENTRIES_PER_PAGE;
        // The last page may be partial. With 13 friends, page 2 starts at 12, and 12 + 6 is not
        // below 13, so it shows 13 - 12 = 1 entry. With no friends this gives GetRange(0, 0).
        int numEntries = (startIndex + ENTRIES_PER_PAGE) < m_friends.Count ? ENTRIES_PER_PAGE : (m_friends.Count - startIndex);

        List<FacebookFriendEntry> entriesToShow = m_friends.GetRange(startIndex, numEntries);
        Clear();

        foreach (FacebookFriendEntry friend in entriesToShow)
        {
            FacebookFriendEntryView view = AddFriendView(friend);

            // Selection is looked up by Id, so a checkmark survives leaving and returning to a
            // page.
            FacebookFriendEntry actualSelected = m_selectedFriends.Find(t => t.Id == friend.Id);

            if (actualSelected != null)
            {
                view.Checked = true;
            }
            
        }

        m_grid.Reposition();

        // Buttons are first hidden at the bounds and then shown away from them, so each button
        // ends in exactly one state.
        if (m_currentPage == 0 && m_prevButton != null)
            m_prevButton.gameObject.SetActive(false);

        if (m_currentPage >= GetMaxPages() - 1 && m_nextButton != null)
            m_nextButton.gameObject.SetActive(false);

        if (m_currentPage != 0 && m_prevButton != null)
            m_prevButton.gameObject.SetActive(true);

        if (m_currentPage < GetMaxPages() - 1 && m_nextButton != null)
            m_nextButton.gameObject.SetActive(true);
    }

    private void Clear()
    {
        // DestroyImmediate removes the rows now, so the grid Reposition later in RefreshView lays
        // out only the new rows.
        foreach (FacebookFriendEntryView view in m_friendsViews)
            DestroyImmediate(view.gameObject);
        m_friendsViews.Clear();
    }

    #endregion

    private int GetMaxPages()
    {
        // Rounds up: 13 friends at 6 per page gives 2.17, so there are 3 pages.
        return (int)Mathf.Ceil((float)m_friends.Count / (float)ENTRIES_PER_PAGE);
    }
}
