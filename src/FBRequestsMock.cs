/*
 * Returns the text of the "fbRequests" TextAsset from Resources.
 */
using UnityEngine;

public class FBRequestsMock 
{
	public static string GetRequests()
	{
	    TextAsset textAsset = Resources.Load("fbRequests", typeof(TextAsset)) as TextAsset;
	    return textAsset.text;
	}
}
