/*
 * Provides a base set of Facebook callbacks for a scene. Every method is virtual, and only login
 * has a default action, which enables Facebook on the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneFacebookManager : MonoBehaviour {

    public virtual void OnUserLoggedIn()
    {
        Player.Instance.FacebookEnabled = true;
    }

    public virtual void OnUserLoggedOut()
    {
    }

    /// <summary>
    /// The remaining handlers do nothing here, so a scene reacts to one of these events only by
    /// overriding its method.
    /// </summary>
    public virtual void OnUserFailedToLogIn(string error)
    {
        
    }

    public virtual void OnSSOLoginStatusArrived(bool loggedIn, int errorCode, int subErrorCode, string errorMessage)
    {
         
    }
    
    public virtual void OnRequestGraphResultArrived(string requestId, string result)
    {
         
    }

    public virtual void OnFriendPickerDismissed(List<string> selectedFriends)
    {
         
    }

    public virtual void OnUserProfilePictureArrived(string userId, string pictureUrl)
    {
         
    }

    public virtual void OnFailedToGetUserFriends(string err)
    {
         
    }

    public virtual void OnAppRequestSent()
    {
         
    }

    public virtual void OnAppRequestReceived(object request)
    {
         
    }
}
