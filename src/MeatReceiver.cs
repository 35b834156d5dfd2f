/*
 * Handles meat gifts received from friends. Each new gift grants one energy, and its sender joins
 * a list of friends owed a gift back, shown in the notification picker. Choosing friends there
 * sends them meat, and once the send is confirmed the answered senders leave the list. The list is
 * loaded from savedFbRequests.xml under the persistent data path on start, and saved on pause, on
 * a confirmed send and on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MeatReceiver : MonoBehaviour {

    public NotificationFriendPicker m_friendPicker;

    private MainMenuFacebookManager m_facebookManager;
    /// <summary>
    /// Holds pending gifts whose senders are owed a gift back. This list is persisted to disk and
    /// mirrored into the picker by FillFriendList.
    /// </summary>
    private List<FBAppRequest> m_sendBackRequests = new List<FBAppRequest>();

	void Start ()
    {
        // A MainMenuFacebookManager must exist in the scene, because its event is subscribed right
        // away.
        m_facebookManager = FindObjectOfType(typeof(MainMenuFacebookManager)) as MainMenuFacebookManager;
        m_facebookManager.RequestsFetched += OnRequestsFetched;

        if (m_friendPicker != null)
        {
            m_friendPicker.FriendsSelected += OnFriendsSelected;
            m_friendPicker.ActionText = GlobalStrings.Instance.DictOfStrings["notification-facebook-meatReceiverAction"][0];
            m_friendPicker.Title = GlobalStrings.Instance.DictOfStrings["notification-facebook-meatReceiverAction"][0];
        }

        LoadSavedRequests();
	}

    private void LoadSavedRequests()
    {
        string filePath = Path.Combine(Application.persistentDataPath, "savedFbRequests.xml");
        FBRequestListXML requestList = FBRequestListXML.Load(filePath);

        if (requestList == null)
        {
            Debug.LogError("Couldn't load saved fb requests");
            return;
        }

        // Restored requests are appended without deduplication and then shown in the picker.
        m_sendBackRequests.AddRange(requestList.SendBackRequests);

        FillFriendList(m_sendBackRequests);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveAppRequests();
        }
        else
        {
            // On resume the requests are fetched again and delivered to OnRequestsFetched.
            if (m_facebookManager != null)
                m_facebookManager.FetchMeatRequests(OnRequestsFetched);
        }
    }

    private void OnFriendsSelected(object sender, List<FacebookFriendEntry> data)
    {
        if (m_friendPicker == null)
            return;

        //Lest first get the FacebookFriendEntry's from the selected ids.
        List<FacebookFriendEntry> allFriends = m_friendPicker.Friends;
        List<FacebookFriendEntry> selectedFriendsList = new List<FacebookFriendEntry>();

        foreach (FacebookFriendEntry entry in data)
        {
            // Matches the selected entries back to the picker's own list by Id.
            List<FacebookFriendEntry> foundSelectedFriend = allFriends.FindAll(t => entry.Id == t.Id);
            selectedFriendsList.AddRange(foundSelectedFriend);
        }

        if (data.Count > 0)
        {
            m_facebookManager.GiveMeat(data);
            // This is subscribed once per send, and OnRequestSent unsubscribes itself after one
            // confirmation.
            m_facebookManager.RequestSent += OnRequestSent;
        }

        
        foreach (FacebookFriendEntry entry in selectedFriendsList)
        {
            // Friends returns the picker's own list, so this removes rows from it directly.
            // Reassigning it after the loop rebuilds the view, and UnselectFriend drops the friend
            // from the selection.
            allFriends.RemoveAll(t => { return entry.Id == t.Id; });
            m_friendPicker.UnselectFriend(entry.Id);
        }
        m_friendPicker.Friends = allFriends;
        m_friendPicker.Hide();

    }

    private void OnRequestsFetched(object sender, List<FBAppRequest> requests)
    {
        //Get only the gift requests
        List<FBAppRequest> onlyGiftRequests = new List<FBAppRequest>();
        foreach (FBAppRequest request in requests)
        {
            if (request is MeatGift)
                onlyGiftRequests.Add(request);
        }

        //filter out duplicate requests.
        //Note: We don't show any notification.
        List<FBAppRequest> newGiftRequests = new List<FBAppRequest>();
        // A gift counts as new only if no stored request has the same sender. With stored sender A
        // and fetched gifts from A and B, only B's gift is kept.
        newGiftRequests.AddRange(onlyGiftRequests.FindAll(t => m_sendBackRequests.Find(u => u.SenderId == t.SenderId) == null));

        foreach (FBAppRequest appReq in newGiftRequests)
        {
            if (appReq != null)
            {
                SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.To_Heart_Through_Stomach);
                // Each new gift adds one energy and saves the player right away.
                Player.Instance.Energy.Increase(1);
                Player.Instance.Save();
                ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.EnergySource(1, "socialForEnergy"));
            }
        }

        //send back a request to everybody that we got this request from.
        m_sendBackRequests.AddRange(newGiftRequests);

        FillFriendList(m_sendBackRequests);


        foreach (FBAppRequest appReq in newGiftRequests)
            m_facebookManager.DeleteRequest(appReq.Id, OnRequestDeleted);
    }

    private void FillFriendList(List<FBAppRequest> requests)
    {
        if (m_friendPicker == null)
            return;

        List<FacebookFriendEntry> entries = new List<FacebookFriendEntry>();
        foreach (FBAppRequest appRequest in requests)
        {
            // Rows are built without a picture URL, so FriendPicker fetches each picture from the
            // cache by sender Id.
            entries.Add(new FacebookFriendEntry { Id = appRequest.SenderId, Name = appRequest.SenderName});
        }

        m_friendPicker.Friends = entries;
    }

    private void OnRequestSent(object sender, List<FBAppRequest> requests)
    {
        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftSentTitle"][0];
        string desc = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftSentMessage"][0];

        SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        popup.SetText(title, desc);

        // Drops every stored request whose sender received one of the sent requests.
        m_sendBackRequests.RemoveAll(t => requests.Find(u => u.RecipientId == t.SenderId) != null);

        FillFriendList(m_sendBackRequests);
        SaveAppRequests();

        m_facebookManager.RequestSent -= OnRequestSent;

        int requestRecipientsCount = requests.Count;
        AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookRequestSent(AnalyticsEvents.FacebookRequestSent.TYPE_MEAT_RETURN, requestRecipientsCount));
    }

    private void OnRequestDeleted(object sender, string id)
    {
    }

    private void SaveAppRequests()
    {
        FBRequestListXML requestListXML = new FBRequestListXML();
        requestListXML.SendBackRequests.AddRange(m_sendBackRequests);

        string filePath = Path.Combine(Application.persistentDataPath, "savedFbRequests.xml");
        FBRequestListXML.Save(requestListXML, filePath);
    }

    void OnDestroy()
    {
        SaveAppRequests();
    }
}
