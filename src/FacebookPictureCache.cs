/*
 * Keeps one scene-persistent instance that holds friends' profile pictures in memory by user id,
 * along with the friend list set after login. GetPicture answers from memory when it can and
 * otherwise fetches the picture and caches the first result. GetFriendName looks up a name in the
 * stored list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class FacebookPictureCache : MonoBehaviour
{
	/// <summary>
	/// Local cache of pictures so as to not get them from Facebook again.
	/// Keys are Facebook friend IDs and values are textures.
	/// </summary>
	private Dictionary<string, Texture> m_pictureCache = new Dictionary<string, Texture>();

	/// <summary>
	/// Callbacks that can be invoked when picture of a friend is downloaded. Keys are Facebook friend IDs.
	/// </summary>
	private Dictionary<string, EventHandler<Texture>> m_onPictureDownloadedCallbacks = new Dictionary<string, EventHandler<Texture>>();

	/// <summary>
	/// Friends that belongs to local player. Will be set after login.
	/// </summary>
	private FacebookFriendsResult m_facebookFriends;

	private static FacebookPictureCache m_instance;
	public static FacebookPictureCache Instance { get { return m_instance; } }

	private void Awake()
	{
		// The first instance becomes the singleton and survives scene loads. Any later copy is
		// destroyed at once, before it can call DontDestroyOnLoad.
		if (m_instance == null)
		{
			m_instance = this;
		}
		else
		{
			Debug.Log("Duplicated instance of FacebookPictureCache found!");
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Gets Facebook friend's profile picture
	/// </summary>
	/// <param name="userId">Facebook user ID</param>
	/// <param name="onDownloadComplete">Callback function to invoke when picture is available</param>
	public void GetPicture(string userId, EventHandler<Texture> onDownloadComplete)
	{
		// try to find in the memory cache
		if (m_pictureCache.ContainsKey(userId))
		{
			// A cached picture is returned synchronously, inside this call.
			if (onDownloadComplete != null)
			{
				onDownloadComplete.Invoke(this, m_pictureCache[userId]);
			}
			return;
		}
		// Only the first callback for an id is recorded. Every uncached call still starts its own
		// fetch and invokes its own callback.
		if (!m_onPictureDownloadedCallbacks.ContainsKey(userId))
		{
			m_onPictureDownloadedCallbacks.Add(userId, onDownloadComplete);
		}

		Facebook.instance.fetchProfileImageForUserId(userId,
			delegate (Texture2D fetchedPicture)
			{
				// save the picture to memory cache if it's not already there
				if (!m_pictureCache.ContainsKey(userId))
				{
					m_pictureCache.Add(userId, fetchedPicture);
				}
				// invoke the callback, if any
				if (onDownloadComplete != null)
				{
					onDownloadComplete.Invoke(this, fetchedPicture);
				}
			});
	}

	public void SetFriends(FacebookFriendsResult friends)
	{
		UnityEngine.Debug.Log("Friends Arrived " + friends.ToString());
		m_facebookFriends = friends;
	}

	public string GetFriendName(string id)
	{
		// Returns this fallback both when no friend list has been set and when the id is not in
		// the list.
		string result = "someone";

		FacebookFriend friend = null;
		if (m_facebookFriends != null)
		{
			friend = m_facebookFriends.data.Find(delegate(FacebookFriend t) { return t.id == id; });
		}

		if (friend != null)
		{
			result = friend.name;
		}

		return result;
	}
}
