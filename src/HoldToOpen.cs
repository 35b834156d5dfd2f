/*
 * Opens the box while the mouse button or touch is held. NotifyAdWatched shows the prompt,
 * subscribes to the lid's arrival event and starts the push coroutine by name; the handler then
 * stops it, unsubscribes, disables the lid and finishes opening.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HoldToOpen : BoxOpenStrategy
{
    public HoldToOpen() { }

    public override void NotifyAdWatched()
    {
        mechanicInfo.gameObject.SetActive(true);
        mechanicInfo.text = "TAP AND HOLD TO OPEN!";

        boxLid.LidReachedDestination += HandleLidReachedDestination;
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
            if (Input.GetMouseButton(0))
            {
                // Scaled by frame time, so holding pushes 7500 per second at any frame rate, about
                // 125 per frame at 60 fps.
                boxLid.ApplyForce(7500.0f * Time.deltaTime);
                AudioManager.Sounds.RRBTap.Play();
            }
            yield return null;
        }
    }
}
