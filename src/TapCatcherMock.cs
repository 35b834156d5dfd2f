/*
 * Drives controller from mouse button 0; if the press and release fall in the same frame, only the
 * press is sent.
 */
using UnityEngine;

public class TapCatcherMock : MonoBehaviour 
{

	public TapController controller;
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			controller.OnTapDown();
		}
		else if(Input.GetMouseButtonUp(0))
		{
			controller.OnTapUp();
		}
	}
}
