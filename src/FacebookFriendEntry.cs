/*
 * Holds one friend's id, display name and picture URL, and converts friend data into lists of
 * these entries, either from a JSON string or from a list of objects, one entry per input item in
 * the same order.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class FacebookFriendEntry
{

    public string PictureUrl
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public string Id
    {
        get;
        set;
    }

    public static FacebookFriendEntry FromFacebookUserInfo(object info)
    {
        FacebookFriendEntry entry = new FacebookFriendEntry();
        return entry;
    }

    public static FacebookFriendEntry FromJSONNode(JSONNode json)
    {
        // Reads id and name as plain values and takes the picture URL from the nested
        // picture.data.url path.
        return new FacebookFriendEntry
        {
            Id = json["id"].Value,
            Name = json["name"].Value,
            PictureUrl = (string)json["picture"]["data"]["url"]
        };
    }

    public static List<FacebookFriendEntry> ListFromJSON(string json)
    {
        List<FacebookFriendEntry> result = new List<FacebookFriendEntry>();

        JSONNode node = JSON.Parse(json);

        // Only children of the top-level "data" node are turned into entries.
        foreach (JSONNode child in node["data"].Childs)
        {
            result.Add(FromJSONNode(child));
        }

        return result;
    }

    public static List<FacebookFriendEntry> ListFromFBListenerFriends(List<object> friends)
    {
        List<FacebookFriendEntry> retEntries = new List<FacebookFriendEntry>();

        foreach (object o in friends)
        {
            retEntries.Add(FromFacebookUserInfo(o));
        }

        return retEntries;
    }
}
