using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prime31;
using UnityEngine;

/// <summary>
/// Functions as a junction between all FB stuff and other code.
/// </summary>

public class MainMenuFacebookManager : MonoBehaviour
{
    enum RequestState
    {
        RequestMeat,
        GiveMeat
    }

    public event EventHandler<List<FBAppRequest>> RequestsFetched;

    public event EventHandler<List<FBAppRequest>> RequestSent;

    public bool PollForRequests = false;

    RequestState m_requestState;

    //
    // Graph request stuff
    //

    int m_graphRequestIdx = 0;

    Dictionary<string, EventHandler<List<FBAppRequest>>> m_graphMeatRequestHandlers = new Dictionary<string, EventHandler<List<FBAppRequest>>>();

    Dictionary<string, EventHandler<string>> m_graphRequestDeleteHandlers = new Dictionary<string, EventHandler<string>>();

    Queue<List<FBAppRequest>> m_requestsSent = new Queue<List<FBAppRequest>>();

    //
    // Facebook login handlers
    //

    EventHandler<bool> m_onLoginStatusArrived;

    EventHandler m_onUserLoggedIn;

    EventHandler m_onUserLoginFailed;

    EventHandler m_onUserFriendsArrived;

    EventHandler m_onFailedToGetUserFriends;

    //
    // Unity life
    //

    void Start()
    {

    }

    void OnDisable()
    {
        FacebookManager.sessionOpenedEvent -= OnUserLoggedIn;
        FacebookManager.loginFailedEvent -= OnUserFailedToLogIn;
        Player.Instance.FacebookLoginBonusAwarded -= OnFacebookLoginBonusAwarded;

        if(PollForRequests)
        {
            StopCoroutine("KeepPollingForRequests");
        }
    }

    void OnEnable()
    {
        FacebookManager.sessionOpenedEvent += OnUserLoggedIn;
        FacebookManager.loginFailedEvent += OnUserFailedToLogIn;
        Player.Instance.FacebookLoginBonusAwarded += OnFacebookLoginBonusAwarded;

        if(PollForRequests)
        {
            StartCoroutine("KeepPollingForRequests");
        }
    }

    void OnFacebookLoginBonusAwarded(object sender, int amount)
    {
        Debug.Log("MainMenuFacebookManager.OnFacebookLoginBonusAwarded()");

        SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        
        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-firstLoginTitle"][0];
        string message = string.Format(GlobalStrings.Instance.DictOfStrings["popup-facebook-firstLoginMessage"][0], amount.ToString());

        popup.SetText(title, message);
    }

    #region Requesting

    // Used when there aren't friends
    public void RequestMeat()
    {
        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatRequestTitle"][0];
        string message = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatRequestMessage"][0];

        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"title", title},
            {"message", message},
            {"data", "request"},
            {"frictionless", "1" }
        };

        FacebookCombo.showDialog("apprequests", parameters);

        Action<string> onDialogCompleted = null;
        onDialogCompleted = (string obj) =>
        {
            Debug.Log("Request Meat dialog completed with " + obj);

            FacebookManager.dialogCompletedWithUrlEvent -= onDialogCompleted;

            List<FBAppRequest> requests = FBAppRequest.ListFromURLResponse<MeatRequest>(obj);
            m_requestsSent.Enqueue(requests);

            OnAppRequestSent();
        };
        FacebookManager.dialogCompletedWithUrlEvent += onDialogCompleted;
    }

    IEnumerator KeepPollingForRequests()
    {
        while (true)
        {
            if (FacebookCombo.isSessionValid())
            {
                FetchMeatRequests(OnRequestsFetched);
            }

            yield return new WaitForSeconds(10.0f);
        }
    }

    void OnRequestsFetched(object sender, List<FBAppRequest> requests)
    {
        if(RequestsFetched != null)
        {
            RequestsFetched(this, requests);
        }
    }

    public void OnAppRequestReceived(object appRequest)
    {
    }
    #endregion

    #region Sending

    public void RequestMeat(List<FacebookFriendEntry> friends)
    {
        if(friends.Count == 0)
        {
            return;
        }
        
        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatRequestTitle"][0];
        string message = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatRequestMessage"][0];

        List<FBAppRequest> requests = new List<FBAppRequest>();

        var friendsString = string.Empty;
        friends.ForEach(f =>
        {
            friendsString = friendsString + f.Id + ", ";

            var request = new MeatRequest
            {
                Id = f.Id,
                RecipientName = f.Name,
                RecipientId = f.Id,
                Message = message
            };
            
            requests.Add(request);
        });

        // remove extra
        friendsString = friendsString.Substring(0, friendsString.Length - 2);

        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"title", title},
            {"message", message},
            {"to", friendsString},
            {"data", "request"},
            {"frictionless", "1" }
        };

        FacebookCombo.showDialog("apprequests", parameters);

        EnqueueWhenDialogCompleted(requests);
    }

    public void GiveMeat(List<FacebookFriendEntry> friends)
    {
        if(friends.Count == 0)
        {
            return;
        }

        string title = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftTitle"][0];
        string message = GlobalStrings.Instance.DictOfStrings["popup-facebook-meatGiftMessage"][0];

        Dictionary<string, string> giftData = new Dictionary<string, string>();
        giftData.Add("type", "gift");

        List<FBAppRequest> requests = new List<FBAppRequest>();
        
        var friendsString = string.Empty;
        friends.ForEach(f =>
        {
            friendsString = friendsString + f.Id + ", ";

            var request = new MeatGift
            {
                Id = f.Id,
                RecipientId = f.Id,
                RecipientName = f.Name,
                Message = message
            };
            
            requests.Add(request);
        });

        // remove extra
        friendsString = friendsString.Substring(0, friendsString.Length - 2);
        
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "title", title },
            { "message", message },
            { "to",  friendsString},
            { "data", "gift" },
            { "frictionless", "1" }
        };
        
        FacebookCombo.showDialog("apprequests", parameters);

        EnqueueWhenDialogCompleted(requests);
    }

    // Once the dialog completes, queues the requests it sent and reports them sent.
    private void EnqueueWhenDialogCompleted(List<FBAppRequest> requests)
    {
        Action<string> onDialogCompleted = null;
        onDialogCompleted = (string obj) =>
        {
            // Add the requst to the queue
            m_requestsSent.Enqueue(requests);

            FacebookManager.dialogCompletedWithUrlEvent -= onDialogCompleted;

            OnAppRequestSent();
        };
        FacebookManager.dialogCompletedWithUrlEvent += onDialogCompleted;
    }

    /// <summary>
    /// This method is necessary because we need to wait until the sent request has completed to alert the player
    /// that their request has been sent.  This process is as follows:
    /// 
    /// 1) The sent request is added to a queue upon sending
    /// 2) We wait until the FB framework tells us that the request has completed
    /// 3) We pop off the request from the queue and send it to the game so the user can be notified
    /// </summary>
    public void OnAppRequestSent()
    {
        if(m_requestsSent.Count > 0)
        {
            var request = m_requestsSent.Dequeue();

            if(RequestSent != null && request != null && request.Count > 0)
            {
                RequestSent(this, request);
            }
        }
    }
    #endregion

    #region Collecting
    private List<FBAppRequest> MergeRequests(List<FBAppRequest> requests)
    {
        // If we have a request sent my multiple people then Facebook sends it back multiple times (assinging a different ID each time).  This is
        // undesired behavior for our game.  The best way to deal with this behavior is to merge the similar requests into one.
        // This was primarily added to un-break how gift requests worked (if you sent multiple people a request, they'd later be presented with multiple rows to collect)

        List<FBAppRequest> toDelete = new List<FBAppRequest>();

        // For each request, find all requests sent by the same person with similar data
        foreach(var request in requests)
        {
            if (toDelete.Contains(request))
            {
                continue;
            }

            foreach(var req in requests)
            {
                if (req == request)
                    continue;

                if (req.Data == request.Data && req.SenderId == request.SenderId)
                {
                    toDelete.Add(req);
                }
            }
        }

        // Actually delete the others
        foreach(var reqToCollect in toDelete)
        {
            DeleteRequest(reqToCollect.Id, null);
        }

        requests.RemoveAll(t => toDelete.Contains(t));

        return requests;
    }

    public void FetchMeatRequests(EventHandler<List<FBAppRequest>> OnRequestsFetched)
    {
        if(!FacebookCombo.isSessionValid())
        {
            return;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("access_token", Facebook.instance.accessToken);

        Facebook.instance.graphRequest("me/apprequests", HTTPVerb.GET, parameters, delegate(string error, object result)
        {
            if (result == null)
            {
                // For some reason this error pops up fairly frequently within the graphRequest() command
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.Log("me/apprequests error: " + error);
                }

                return;
            }

            Debug.Log("Graph requests fetched: " + result.ToString());

            List<FBAppRequest> requests = FBAppRequest.ListFromGraphResponse(result);

            //
            // This is necessary because FB sends DUPLICATE APP Requests to us for one app request sent to multiple users.
            //
            requests = MergeRequests(requests);

            if (OnRequestsFetched != null)
            {
                OnRequestsFetched(this, requests);
            }
        });
    }

    public void DeleteRequest(string appRequestId, EventHandler<string> OnRequestDeleted)
    {
        Debug.Log("Deleting request " + appRequestId);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("access_token", Facebook.instance.accessToken);

        Facebook.instance.graphRequest(appRequestId, HTTPVerb.DELETE, parameters, delegate(string error, object result)
        {
            if (!string.IsNullOrEmpty(error))
            {
                Debug.Log("Request delete error: " + error);
                return;
            }

            Debug.Log("Request deleted");

            if (OnRequestDeleted != null)
            {
                OnRequestDeleted(this, appRequestId);
            }
        });
    }
    #endregion

    #region FB Login
    public void CheckLoginState(EventHandler<bool> onLoginStateArrived)
    {
        // Check to see if we're already logged in
        bool isLoggedIn = FacebookCombo.isSessionValid();

        if(onLoginStateArrived != null)
        {
            onLoginStateArrived(this, isLoggedIn);
        }
    }

    public void Login(EventHandler onUserLoggedIn, EventHandler onUserLoginFailed, EventHandler onUserFriendsArrived, EventHandler onFailedToGetUserFriends)
    {
        FacebookCombo.loginWithReadPermissions(new string[] { "user_friends" });

        m_onUserLoggedIn = onUserLoggedIn;
        m_onUserLoginFailed = onUserLoginFailed;
        m_onUserFriendsArrived = onUserFriendsArrived;
        m_onFailedToGetUserFriends = onFailedToGetUserFriends;
    }

    public void OnUserFailedToLogIn(P31Error error)
    {
        if (m_onUserLoginFailed != null)
        {
            m_onUserLoginFailed(this);
        }
    }

    public void OnFailedToGetUserFriends(string err)
    {
        if (m_onFailedToGetUserFriends != null)
        {
            m_onFailedToGetUserFriends(this);
        }
    }

    public void OnUserLoggedIn()
    {
        AnalyticsProvider.TrackEvent(new AnalyticsEvents.FacebookLoggedIn(true));
        Player.Instance.FacebookEnabled = true;
        
        // The player has logged into facebook.
        // Pull down friend picture after a successful login
        Facebook.instance.getFriends(delegate(string error, FacebookFriendsResult friends)
        {
            if(string.IsNullOrEmpty(error))
            {
                FacebookPictureCache.Instance.SetFriends(friends);

                if (m_onUserFriendsArrived != null)
                {
                    m_onUserFriendsArrived(this);
                }
            }
            else
            {
                Debug.LogError("Couldn't get user's friends: " + error);
                OnFailedToGetUserFriends(error);
            }
        });

        if (m_onUserLoggedIn != null)
        {
            m_onUserLoggedIn(this);
        }
    }
    #endregion FB Login
}
