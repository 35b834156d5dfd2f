/*
 * Each new press pushes the lid by a fixed 150, so opening depends on tap count, not hold time.
 * When the lid reaches its destination, the handler stops the coroutine, unsubscribes, disables
 * the lid and finishes opening.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TapToOpen : BoxOpenStrategy
{
    public TapToOpen() { }

    public override void NotifyAdWatched()
    {
        mechanicInfo.gameObject.SetActive(true);
        mechanicInfo.text = "TAP TO OPEN!";

		boxLid.LidReachedDestination += HandleLidReachedDestination;
        // Started by name so the handler can stop it by the same name.
        StartCoroutine("ManualOpenCoroutine");
    }

	void HandleLidReachedDestination (object sender)
	{
        StopCoroutine("ManualOpenCoroutine");
		boxLid.LidReachedDestination -= HandleLidReachedDestination;
        boxLid.enabled = false;
        mechanicInfo.gameObject.SetActive(false);

        FinishOpening("LidExplode");
	}

    protected override IEnumerator ManualOpenCoroutine()
    {
        while(true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                boxLid.ApplyForce(150.0f);
            }
            yield return null;
        }
    }
}
