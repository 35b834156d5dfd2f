/*
 * Follows the same show, subscribe, push and finish flow as the hold mechanic. The lid gets a
 * steady push while the button is held and one extra fixed push on the frame it is released;
 * reaching the destination stops the coroutine and finishes opening.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MacIdea : BoxOpenStrategy
{
    public MacIdea() { }

    public override void NotifyAdWatched()
    {
        mechanicInfo.gameObject.SetActive(true);
        mechanicInfo.text = "TAP TO OPEN!";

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
            // Checked first so the release frame gets the fixed 125 push; on that frame the held
            // branch would not fire anyway.
            if (Input.GetMouseButtonUp(0))
            {
                boxLid.ApplyForce(125.0f);
            }
            else if (Input.GetMouseButton(0))
            {
                boxLid.ApplyForce(7200.0f * Time.deltaTime);
                // Starts the tap sound only once it has stopped, so a long hold plays it back to
                // back instead of restarting it every frame.
                if(!AudioManager.Sounds.RRBTap.isPlaying)
                {
                    AudioManager.Sounds.RRBTap.Play();
                }
            }
            yield return null;
        }
    }
}
