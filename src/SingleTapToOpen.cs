/*
 * Shows a tap prompt after the ad and checks once per frame for the first press. It then hides the
 * prompt and finishes opening with "LidExplode2".
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SingleTapToOpen : BoxOpenStrategy
{
    public SingleTapToOpen() { }

    public override void NotifyAdWatched()
    {
        mechanicInfo.gameObject.SetActive(true);
        mechanicInfo.text = "TAP TO OPEN!";

        StartCoroutine(ManualOpenCoroutine());
    }

    protected override IEnumerator ManualOpenCoroutine()
    {
        for(;;)
        {
            if(Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }

        mechanicInfo.gameObject.SetActive(false);
        FinishOpening("LidExplode2");
    }
}
