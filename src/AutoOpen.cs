/*
 * Resumes the paused box-opening clip as soon as an ad has been watched.
 */
using System.Collections;
using UnityEngine;

public class AutoOpen : BoxOpenStrategy {
    public override void NotifyAdWatched() {
        FinishOpening("BoxOpen");
    }

    protected override IEnumerator ManualOpenCoroutine() {
        return null;
    }
}
