/*
 * Handles meat requests from friends. Each new request's sender is listed in the notification
 * picker, and choosing friends there deletes their requests and sends them meat. Requests are kept
 * in savedFbRequestsFromFriends.xml under the persistent data path: they are loaded on start and
 * saved on pause, on a confirmed send and on destroy, and the list is refetched on resume.
 * Answered senders leave the list when the send is confirmed, not when they are chosen.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MeatSender : MonoBehaviour {

    public NotificationFriendPicker m_friendPicker;
    /// <summary>
    /// Holds the stored meat requests. FillFriendList turns each one into a picker row keyed by
    /// sender Id.
    /// </summary>
    private List<FBAppRequest> m_requests = new List<FBAppRequest>();

    private MainMenuFacebookManager m_facebookManager;

	void Start () 
    {
        m_facebookManager = FindObjectOfType(typeof(MainMenuFacebookManager)) as MainMenuFacebookManager;
        m_facebookManager.RequestsFetched += OnRequestsFetched;

        if (m_friendPicker != null)
        {
            m_friendPicker.FriendsSelected += OnFriendsSelected;

            m_friendPicker.ActionText = GlobalStrings.Instance.DictOfStrings["notification-facebook-meatSenderAction"][0];
            m_friendPicker.Title = GlobalStrings.Instance.DictOfStrings["notification-facebook-meatSenderTitle"][0];
        }

        LoadSavedRequests();
	}

    private void LoadSavedRequests()
    {
        string filePath = Path.Combine(Application.persistentDataPath, "savedFbRequestsFromFriends.xml");
        FBRequestListXML requestList = FBRequestListXML.Load(filePath);

        if (requestList == null)
        {
            Debug.LogError("Couldn't load saved fb requests");
            return;
        }

        // The XML type's SendBackRequests list is reused for this file's requests.
        m_requests.AddRange(requestList.SendBackRequests);

        FillFriendList(m_requests);
    }

    void SaveAppRequests()
    {
        FBRequestListXML requestListXML = new FBRequestListXML();
        requestListXML.SendBackRequests.AddRange(m_requests);

        string filePath = Path.Combine(Application.persistentDataPath, "savedFbRequestsFromFriends.xml");
        FBRequestListXML.Save(requestListXML, filePath);
    }


    void OnDestroy()
    {
        SaveAppRequests();
    }

    void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause(" + pause + ")");
        if (pause)
        {
            SaveAppRequests();
        }
        else 
		{  
            if (m_facebookManager != null)
                m_facebookManager.FetchMeatRequests(OnRequestsFetched);
        }
    }

    private void OnFriendsSelected(object sender, List<FacebookFriendEntry> data)
    {
        if (m_friendPicker == null)
            return;

        if (m_facebookManager == null)
            return;


        //first remove all those requests whose owners were chosen.
        foreach (FacebookFriendEntry entry in data)
        {
            // Only the first stored request from each chosen friend is deleted on the server.
            FBAppRequest request = m_requests.Find(t => t.SenderId == entry.Id);
            if (request != null)
                m_facebookManager.DeleteRequest(request.Id, OnRequestDeleted);
        }

        // The picker is hidden before sending, and its rows stay until OnRequestSent refills the
        // list.
        m_friendPicker.Hide();
        if (data.Count > 0)
        {
            // The achievement is marked on every non-empty send, before the send is confirmed.
            SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Tame_Your_Friends);
            m_facebookManager.GiveMeat(data);
            // There is one subscription per send, and OnRequestSent removes it after the first
            // confirmation.
            m_facebookManager.RequestSent += OnRequestSent;
        }
    }

    private void OnRequestsFetched(object sender, List<FBAppRequest> requests)
    {
        //Get only the meat requests
        List<FBAppRequest> onlyMeatRequests = new List<FBAppRequest>();
        foreach (FBAppRequest request in requests)
        {
            if (request is MeatRequest)
                onlyMeatRequests.Add(request);
        }

        //filter out duplicate requests.
        //Note: We don't show any notification.
        List<FBAppRequest> newMeatRequests = new List<FBAppRequest>();
        // A fetched request is kept only if no stored request shares its sender, so a friend
        // already listed is not added again.
        newMeatRequests.AddRange(onlyMeatRequests.FindAll(t => m_requests.Find(u => u.SenderId == t.SenderId) == null));

        //send back a request to everybody that we got this request from.
        m_requests.AddRange(newMeatRequests);

        FillFriendList(m_requests);

        foreach (FBAppRequest appReq in newMeatRequests)
            m_facebookManager.DeleteRequest(appReq.Id, OnRequestDeleted);
    }

    private void FillFriendList(List<FBAppRequest> requests)
    {
        if (m_friendPicker == null)
            return;

        List<FacebookFriendEntry> entries = new List<FacebookFriendEntry>();
        foreach (FBAppRequest appRequest in requests)
        {
            entries.Add(new FacebookFriendEntry { Id = appRequest.SenderId, Name = appRequest.SenderName });
        }

        m_friendPicker.Friends = entries;
    }

    private void OnRequestSent(object sender, List<FBAppRequest> requests)
    {
        string msg = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftSentMessage"][0];
        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftSentTitle"][0];

        SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        popup.SetText(title, msg);

        // Removes stored requests from every sender who was a recipient of this send, then
        // repaints the picker and saves.
        m_requests.RemoveAll(t => requests.Find(u => u.RecipientId == t.SenderId) != null);

        FillFriendList(m_requests);
        SaveAppRequests();

        m_facebookManager.RequestSent -= OnRequestSent;

        int requestRecipientsCount = requests.Count;
        // Logged as the gift type with the recipient count. MeatReceiver logs the return type
        // instead.
        AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookRequestSent(AnalyticsEvents.FacebookRequestSent.TYPE_MEAT_GIFT, requestRecipientsCount));
    }

    private void OnRequestDeleted(object sender, string id)
    {
    }
}
